using UnityEngine;

public class FadeEffectScript : MonoBehaviour
{
    //Public variables
    public float fadeSpeed = 1.5f;

    //Private variables
    private bool isSceneEnding;

    void Start()
    {
        gameObject.GetComponent<SpriteRenderer>().color = Color.clear;
    }

    void Update()
    {
        // Each frame moves the fader's colour a step further towards black.
        if (isSceneEnding)
        {
            SpriteRenderer fader = gameObject.GetComponent<SpriteRenderer>();
            fader.color = Color.Lerp(fader.color, Color.black, fadeSpeed * Time.deltaTime);
        }
    }

    public void EndScene()
    {
        isSceneEnding = true;
    }
}
