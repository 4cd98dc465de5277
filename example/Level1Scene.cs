// The scene of level 1, laid out in code as the Unity scene would hold it, with blank placeholders
// for all art. The example plays it; the tests build the same scene and change only what a case needs.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Level1Scene
{
	public GameObject camera, guiManager, goButton, toggle, level;
	public MainScript main;
	public GUIManagerScript gui;

	public Level1Scene()
	{
		Host.clear();
		camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		SoundManager sound = camera.AddComponent<SoundManager>();
		foreach (FieldInfo clip in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
		{
			clip.SetValue(sound, new AudioClip { name = clip.Name });
		}

		guiManager = new GameObject("GUIManager");
		gui = guiManager.AddComponent<GUIManagerScript>();
		gui.faderObject = sprite(make("Fader", guiManager, 0, 0));
		gui.faderObject.AddComponent<FadeEffectScript>();
		gui.levelCompleteScreen = make("LevelCompleteScreen", guiManager, 0, 0);
		gui.levelCompleteScreen.SetActive(false);

		goButton = sprite(make("GoButton", null, -25, -17));
		box(goButton, 4, 2);
		goButton.AddComponent<GoBtnScript>();

		GameObject grids = make("Grids", null, 0, 0);
		foreach (string slot in new[] { "Grid3", "Grid1", "Grid2" })
		{
			make(slot, grids, 0, 0);
		}

		GameObject particles = make("StarParticles", null, 0, 0), bubbles = make("Bubbles", null, 0, 0);
		for (int i = 0; i < 3; i++)
		{
			make("Particle", particles, 0, 0).AddComponent<ParticleSystem>();
			GameObject bubble = make("Bubble", bubbles, 0, 0);
			bubble.transform.position = new Vector3(0, 0, 5);
			bubble.AddComponent<ParticleSystem>();
			bubble.AddComponent<BubbleParticleScript>();
		}
		particles.SetActive(false);
		bubbles.SetActive(false);

		toggle = make("SoundToggle", null, 25, 15);
		box(toggle, 4, 2);
		ToggleBtnScript toggleScript = toggle.AddComponent<ToggleBtnScript>();
		toggleScript.OnButton = make("On", toggle, 25, 15);
		toggleScript.OffButton = make("Off", toggle, 25, 15);

		main = camera.AddComponent<MainScript>();
		main.GUIManager = guiManager;
		main.playButton = goButton;
		main.gridParent = grids;
		main.particlesObject = particles;
		main.bubblesObject = bubbles;

		// The level prefab: boat -> S1 -> S2 -> S3 -> gas station, a star on S1, a switch under S2,
		// and S4 and a second star out of reach.
		level = make("Level1", null, 0, 0);
		level.SetActive(false);
		piece("Boat", level, 21, 0, "Power", -1.5f, 0).AddComponent<ConnectionDetectionScript>();
		GameObject shapes = make("MainObjects", level, 0, 0, "MainObjects");
		shape("S1", shapes, 18, 0, -1.5f, 0, 0, 1.5f);
		shape("S2", shapes, 15, 0, -1.5f, 0, 0, -1.5f);
		shape("S3", shapes, 12, 0, -1.5f, 0, 0, -1.5f);
		shape("S4", shapes, 9, -3);
		GameObject stars = make("Stars", level, 0, 0, "Stars");
		foreach (GameObject star in new[] { piece("Star1", stars, 18, 3, "Untagged"), piece("Star2", stars, -5, 6, "Untagged") })
		{
			star.AddComponent<Animator>();
			star.AddComponent<StarScript>();
		}
		piece("Switch1", make("Switches", level, 0, 0, "Switches"), 15, -3, "Switch1", 0, 1.5f).AddComponent<SwitchScript>();
		GameObject laser = sprite(make("Laser", make("Lasers", level, 0, 0, "Switch1_Objects"), 0, -8));
		box(laser, 10, 1).isTrigger = true;
		laser.AddComponent<LaserScript>();
		GameObject rocks = make("StaticObjects", level, 0, 0, "StaticObjects");
		box(sprite(make("Rock", rocks, -15, -5)), 2, 2);
		piece("GasStation", level, 9, 0, "TargetObject").AddComponent<TargetScript>();
		make("Text", make("Instructions", level, 0, 12, "Instructions"), 0, 12).AddComponent<TextMesh>();
		sprite(make("InstructionsLine", level, 0, 10, "InstructionsLine"));

		gui.levelsArray = new[] { level };
	}

	public static GameObject make(string name, GameObject parent, float x, float y, string tag = "Untagged")
	{
		GameObject o = new GameObject(name) { tag = tag };
		o.transform.parent = parent ? parent.transform : null;
		o.transform.position = new Vector3(x, y, 0);
		return o;
	}

	static GameObject sprite(GameObject o)
	{
		o.AddComponent<SpriteRenderer>();
		return o;
	}

	public static BoxCollider box(GameObject o, float width, float height)
	{
		BoxCollider b = o.AddComponent<BoxCollider>();
		b.size = new Vector3(width, height, 10);
		return b;
	}

	// A linkable piece: its sprite and box, a lit "Connected" sprite as child 0, and "Connectors"
	// boxes at the given (x, y) offsets, reaching into the box of a piece 3 units away.
	public static GameObject piece(string name, GameObject parent, float x, float y, string tag, params float[] offsets)
	{
		GameObject o = sprite(make(name, parent, x, y, tag));
		box(o, 2, 2);
		sprite(make("Connected", o, x, y, "Connected")).renderer.enabled = false;
		GameObject connectors = make("Connectors", o, x, y, "Connectors");
		for (int i = 0; i < offsets.Length; i += 2)
		{
			box(make("Connector", connectors, x + offsets[i], y + offsets[i + 1], "Connector"), 1.5f, 1.5f);
		}
		return o;
	}

	// A shape is a root whose child 0 carries ObjectScript.
	public static GameObject shape(string name, GameObject parent, float x, float y, params float[] offsets)
	{
		GameObject root = make(name, parent, x, y);
		piece("Shape", root, x, y, "Untagged", offsets).AddComponent<ObjectScript>();
		return root;
	}

	public static GameObject find(GameObject root, string name)
	{
		if (root.name == name)
		{
			return root;
		}
		foreach (Transform child in root.transform)
		{
			GameObject found = find(child.gameObject, name);
			if (found)
			{
				return found;
			}
		}
		return null;
	}

	// An object of the level being played.
	public GameObject find(string name)
	{
		return find(main.getScene(), name);
	}

	// Lit: the piece's "Connected" sprite is on and its own sprite off.
	public bool lit(string name)
	{
		GameObject connected = find(find(name), "Connected");
		return connected.renderer.enabled && !connected.transform.parent.gameObject.renderer.enabled;
	}

	public void play(Func<bool> until)
	{
		for (int i = 0; i < 1000 && !until(); i++)
		{
			Host.frame();
		}
	}

	public void playUntilBoatIsStill()
	{
		play(() => main.mainObject && !main.isBoatMoving);
	}
}
