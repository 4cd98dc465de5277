// Plays level 1 as a person would and prints only what the objects hold: frames until the boat is
// still, a press and release of the mouse, a tap on Go, frames until the level-complete screen
// shows, then a click on the sound toggle.
using System;
using System.Linq;
using UnityEngine;

Level1Scene scene = new Level1Scene();
MainScript main = scene.main;
// Waits for main.mainObject to be set and the boat to stop, giving up after 1000 frames; the first
// frame runs every Awake and Start, which copies the level prefab.
scene.playUntilBoatIsStill();

// Prints none for a group the level lacks, such as powers, which stays null with no Powers object.
string names(GameObject[] group) => group == null ? "none" : string.Join(", ", group.Select(o => o.name));
Console.WriteLine($"level {scene.gui.getCurrentLevelNum()}: shapes {names(main.objectsArray)} (ids {string.Join(", ", main.objectsArray.Select(o => o.transform.GetChild(0).GetComponent<ObjectScript>().id))}); stars {names(main.starsArray)}; static {names(main.staticObjectsArray)}; powers {names(main.powersArray)}; switches {names(main.switchesArray)}");
// Host.find searches the whole scene but skips inactive objects, such as everything under the
// level prefab.
Console.WriteLine($"grid slots: {names(main.gridsArray)}; star particles: {Host.find("Particle").transform.parent.childCount}; bubble at {Host.find("Bubble").transform.position}, playing {Host.find("Bubble").GetComponent<ParticleSystem>().isPlaying}");
Console.WriteLine($"boat {main.mainObject.name} still at {main.mainObject.transform.position}");
Console.WriteLine("lit: " + string.Join(", ", new[] { "S1", "S2", "S3", "S4", "Star1", "Star2", "Switch1", "GasStation" }.Select(n => n + (scene.lit(n) ? " yes" : " no"))));
Console.WriteLine($"laser z {scene.find("Laser").transform.position.z}, Star1 animating {scene.find("Star1").GetComponent<Animator>().enabled}");
void hints() => Console.WriteLine($"hint \"{scene.find("Text").GetComponent<TextMesh>().text}\", line shown {scene.find("InstructionsLine").activeSelf}, Go button y {scene.goButton.transform.position.y}");
hints();

// (0, 0) lies in no box, so this press and release reach only scripts that read Input in Update.
Host.mouse(0, 0, true);
Host.frame();
Host.mouse(0, 0, false);
Host.frame();
Console.WriteLine("pressed and released the mouse; now pressing on the Go button");
// Held where the Go button ends up: its 4 by 2 box at x -25 holds the pointer once the button's y
// is between -18 and -16.
Host.mouse(-25, -17, true);
Host.frame();
hints();
scene.play(() => scene.goButton.transform.position.y >= -17);
Host.frame();
hints();

Console.WriteLine("tapping Go");
// GetMouseButtonUp is true on the next frame, when GoBtnScript, under the pointer, calls
// levelComplete.
Host.mouse(-25, -17, false);
Host.frame();
scene.play(() => scene.gui.levelCompleteScreen.activeSelf);
Console.WriteLine($"level complete screen shown {scene.gui.levelCompleteScreen.activeSelf}; stars {main.getStars()}; Star1 lit sprite {scene.find("Star1").transform.GetChild(0).gameObject.renderer.enabled}, particle playing {Host.find("Particle").GetComponent<ParticleSystem>().isPlaying}");
Console.WriteLine($"boat x {main.mainObject.transform.position.x}; Go button y {scene.goButton.transform.position.y}; fader {scene.gui.faderObject.GetComponent<SpriteRenderer>().color}");
// Waits for the boat to reach x -100, or for the 1000-frame limit.
scene.play(() => main.mainObject.transform.position.x <= -100);
Host.frame();
Console.WriteLine($"boat x {main.mainObject.transform.position.x}; fader {scene.gui.faderObject.GetComponent<SpriteRenderer>().color}");

Host.mouse(25, 15, true);
Host.frame();
Host.mouse(25, 15, false);
Host.frame();
// Child 0 is On, made before Off; the saved value falls back to 1 when the key is missing.
Console.WriteLine($"clicked the sound toggle: On shown {scene.toggle.transform.GetChild(0).gameObject.activeSelf}, saved {PlayerPrefs.GetInt("Sound_State_GameName", 1)}");
