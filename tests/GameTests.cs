// One short test a job of the game (see ../shared/JOBS.md), played on the example's level-1 scene
// with the stand-in's frames and mouse, then the rules that the jobs rest on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test builds a new Level1Scene, which empties Host's object list, while Host, Time, Console
/// and the PlayerPrefs file are shared statics, so the assembly runs tests one at a time.
/// </summary>
public class GameTests
{
	/// <summary>
	/// xUnit makes a new instance per test, so count() sees only this test's output.
	/// </summary>
	StringWriter output = new StringWriter();

	/// <summary>
	/// The sound state is saved before the scene exists, so a script reading it at Start sees it;
	/// console output is captured for count().
	/// </summary>
	Level1Scene start(int soundState)
	{
		PlayerPrefs.SetInt("Sound_State_GameName", soundState);
		Console.SetOut(output);
		return new Level1Scene();
	}

	static ObjectScript shape(GameObject level, string name)
	{
		return Level1Scene.find(level, name).transform.GetChild(0).GetComponent<ObjectScript>();
	}

	static void recheck(Level1Scene s, bool touchDown)
	{
		s.main.mainObject.GetComponent<ConnectionDetectionScript>().checkForConnection(touchDown);
	}

	/// <summary>
	/// Two frames: the second sees the release, so GetMouseButtonUp is true there.
	/// </summary>
	static void click(float x, float y)
	{
		Host.mouse(x, y, true);
		Host.frame();
		Host.mouse(x, y, false);
		Host.frame();
	}

	int count(string line)
	{
		return output.ToString().Split('\n').Count(l => l.Trim() == line);
	}

	[Fact]
	public void levelStartGathersTheLevelsGroupsAndParksThePlayButton()
	{
		Level1Scene s = start(1);
		Host.frame();
		MainScript main = s.main;
		Assert.Equal("Level1", main.getScene().name);
		Assert.True(main.getScene().activeSelf);
		Assert.Equal(new[] { "S1", "S2", "S3", "S4" }, main.objectsArray.Select(o => o.name));
		Assert.Equal(new[] { 0, 1, 2, 3 }, main.objectsArray.Select(o => o.transform.GetChild(0).GetComponent<ObjectScript>().id));
		Assert.Equal(new[] { "Star1", "Star2" }, main.starsArray.Select(o => o.name));
		Assert.Equal("Rock", main.staticObjectsArray.Single().name);
		Assert.Equal("Switch1", main.switchesArray.Single().name);
		Assert.Null(main.powersArray);
		// After the first frame the Go button is parked at y -30, below its scene place at -17.
		Assert.Equal(-30, s.goButton.transform.position.y);
		Assert.Equal(1, count("music: gamePlayMusic"));
	}

	[Fact]
	public void cameraOrdersGridSlotsByNumberAndInstantiatesEffects()
	{
		Level1Scene s = start(1);
		Host.frame();
		// Sorted by number, though made in the order Grid3, Grid1, Grid2.
		Assert.Equal(new[] { "Grid1", "Grid2", "Grid3" }, s.main.gridsArray.Select(g => g.name));
		Assert.Equal(3, Host.find("StarParticles").transform.childCount);
		Assert.NotNull(Host.find("Bubbles"));
	}

	[Fact]
	public void boatSlidesInFromX60ThenRunsANormalLinkCheck()
	{
		Level1Scene s = start(1);
		// Set on the prefab before the first frame; the played copy carries the flag, and the link
		// check must clear it.
		Level1Scene.find(s.level, "Star2").GetComponent<StarScript>().starSelected = true;
		Host.frame();
		Host.frame();
		Assert.Equal("Boat", s.main.mainObject.name);
		// After two frames the boat is at x 59, far from its prefab place at 21, and S1 is not yet
		// lit.
		Assert.Equal(59, s.main.mainObject.transform.position.x);
		Assert.False(s.lit("S1"));
		s.playUntilBoatIsStill();
		Assert.Equal(21, s.main.mainObject.transform.position.x);
		Assert.True(s.lit("S1"));
		Assert.False(s.find("Star2").GetComponent<StarScript>().starSelected);
	}

	[Fact]
	public void linkCheckLightsOnlyWhatIsLinkedToTheBoat()
	{
		Level1Scene s = start(1);
		s.playUntilBoatIsStill();
		// For example, the boat's connector at x 19.5 spans 18.75..20.25 and overlaps S1's box
		// 17..19; S4's box, 8..10 by -4..-2, meets no connector, and Star2 at (-5, 6) is far from
		// all.
		Assert.All(new[] { "S1", "S2", "S3", "Star1", "Switch1", "GasStation" }, n => Assert.True(s.lit(n), n));
		Assert.False(s.lit("S4"));
		Assert.False(s.lit("Star2"));
	}

	[Fact]
	public void heldShapeIsNeitherLitNorWalkedThrough()
	{
		Level1Scene s = start(1);
		// Held on the prefab, so the copy starts held: S1, before S2 in the chain, still lights,
		// while everything beyond S2 stays dark.
		shape(s.level, "S2").isCurrentObject = true;
		s.playUntilBoatIsStill();
		Assert.True(s.lit("S1"));
		Assert.All(new[] { "S2", "S3", "Switch1", "GasStation" }, n => Assert.False(s.lit(n), n));
	}

	[Fact]
	public void secondSourceUnderPowersLightsItsOwnLinks()
	{
		Level1Scene s = start(1);
		// A Battery at (12, -3) whose connector at (10.5, -3), spanning 9.75..11.25, overlaps S4's
		// box 8..10.
		Level1Scene.piece("Battery", Level1Scene.make("Powers", s.level, 0, 0, "Powers"), 12, -3, "Battery", -1.5f, 0).AddComponent<ConnectionDetectionScript>();
		s.playUntilBoatIsStill();
		Assert.True(s.lit("Battery"));
		Assert.True(s.lit("S4"));
	}

	[Fact]
	public void secondBoatSlidesToItsOwnPlaceAndJoinsTheFirstBoatsNetwork()
	{
		Level1Scene s = start(1);
		// Boat2's box, 11..13 by -4..-2, is met by S3's lower connector at (12, -1.5), spanning
		// -2.25..-0.75 in y, and its own connector reaches S4 like the Battery's.
		Level1Scene.piece("Boat2", Level1Scene.make("Powers", s.level, 0, 0, "Powers"), 12, -3, "Power", -1.5f, 0).AddComponent<ConnectionDetectionScript>();
		s.play(() => s.main.mainObject && s.find("Boat2").transform.position.x == 12);
		Assert.Equal(12, s.find("Boat2").transform.position.x);
		s.find("Boat").GetComponent<ConnectionDetectionScript>().checkForConnection(false);
		Assert.All(new[] { "S1", "S2", "S3", "S4", "Boat2", "GasStation" }, n => Assert.True(s.lit(n), n));
	}

	[Fact]
	public void levelWithoutSwitchesStillLinks()
	{
		Level1Scene s = start(1);
		GameObject switches = Level1Scene.find(s.level, "Switches");
		// Detached before the first frame so the copy has no Switches group, and made inactive so
		// the loose switch runs no script.
		switches.transform.parent = null;
		switches.SetActive(false);
		s.playUntilBoatIsStill();
		Assert.Null(s.main.switchesArray);
		Assert.True(s.lit("GasStation"));
	}

	[Fact]
	public void touchDownPassKeepsStarSelectedAndNormalPassResetsIt()
	{
		Level1Scene s = start(1);
		s.playUntilBoatIsStill();
		StarScript star = s.find("Star1").GetComponent<StarScript>();
		// getScene() is the played copy, unlike s.level, the prefab, so this flag acts after the
		// start.
		shape(s.main.getScene(), "S1").isCurrentObject = true;
		recheck(s, true);
		Assert.False(s.lit("Star1"));
		Assert.True(star.starSelected);
		recheck(s, false);
		Assert.False(star.starSelected);
	}

	[Fact]
	public void goButtonRisesWhileTheGasStationIsLitAndFallsWhenItIsNot()
	{
		Level1Scene s = start(1);
		s.playUntilBoatIsStill();
		// Within the next 20 frames it reaches -17 and stops there.
		Assert.Equal(-29, s.goButton.transform.position.y);
		for (int i = 0; i < 20; i++)
		{
			Host.frame();
		}
		Assert.Equal(-17, s.goButton.transform.position.y);
		shape(s.main.getScene(), "S3").isCurrentObject = true;
		recheck(s, false);
		// Once unlit it drops at once to -18, then one unit a frame (-19 after the next) down to
		// -30.
		Assert.Equal(-18, s.goButton.transform.position.y);
		Host.frame();
		Assert.Equal(-19, s.goButton.transform.position.y);
		s.play(() => false);
		Assert.Equal(-30, s.goButton.transform.position.y);
	}

	[Fact]
	public void litSwitchHidesItsLasersAndUnlitShowsThem()
	{
		Level1Scene s = start(1);
		s.playUntilBoatIsStill();
		GameObject laser = s.find("Laser");
		Assert.Equal(new[] { laser }, s.find("Switch1").GetComponent<SwitchScript>().laserArray);
		// Lit puts the laser at z -2.5, unlit at -3.5; its 10-deep box still spans z 0 either way
		// (-7.5..2.5 or -8.5..1.5).
		Assert.Equal(-2.5f, laser.transform.position.z);
		Assert.False(laser.renderer.enabled);
		shape(s.main.getScene(), "S2").isCurrentObject = true;
		recheck(s, false);
		Assert.Equal(-3.5f, laser.transform.position.z);
		Assert.True(laser.renderer.enabled);
	}

	[Fact]
	public void laserFlagsWhatIsInItsBeamUntilSomethingLeaves()
	{
		Level1Scene s = start(1);
		s.playUntilBoatIsStill();
		LaserScript laser = s.find("Laser").GetComponent<LaserScript>();
		// The laser box spans x -5..5 and y -8.5..-7.5; a 1 by 1 box at (0, -8) overlaps it, yet
		// one tagged Grid leaves the flag off, while an untagged rock sets it.
		GameObject grid = Level1Scene.make("Slot", null, 0, -8, "Grid");
		Level1Scene.box(grid, 1, 1);
		Host.frame();
		Assert.False(laser.hasCollidingObject);
		GameObject rock = Level1Scene.make("Rock", null, 0, -8);
		Level1Scene.box(rock, 1, 1);
		Host.frame();
		Assert.True(laser.hasCollidingObject);
		// At y 20 the rock's box no longer overlaps, so that frame sends OnTriggerExit.
		rock.transform.position = new Vector3(0, 20, 0);
		Host.frame();
		Assert.False(laser.hasCollidingObject);
	}

	[Fact]
	public void switchStaysLitUnlessABlockedLaserLacksABatteryLinkedShape()
	{
		Level1Scene s = start(1);
		s.playUntilBoatIsStill();
		SwitchScript switchScript = s.find("Switch1").GetComponent<SwitchScript>();
		Assert.True(switchScript.hasAnyConnectedObject(null));
		// A rock in the beam alone leaves the switch lit while the shapes are linked; the check
		// fails only after S1 is held through a recheck.
		Level1Scene.box(Level1Scene.make("Rock", null, 0, -8), 1, 1);
		Host.frame();
		Assert.True(switchScript.hasAnyConnectedObject(null));
		Assert.True(s.lit("Switch1"));
		ObjectScript s1 = shape(s.main.getScene(), "S1");
		s1.isCurrentObject = true;
		recheck(s, false);
		s1.isCurrentObject = false;
		Assert.False(switchScript.hasAnyConnectedObject(null));
		Assert.False(s.lit("Switch1"));
	}

	[Fact]
	public void starAnimatesWhenLitSoundsOnFirstSelectionAndRestsWhenUnlit()
	{
		Level1Scene s = start(1);
		s.playUntilBoatIsStill();
		GameObject star = s.find("Star1");
		Assert.True(s.lit("Star1"));
		Assert.True(star.GetComponent<Animator>().enabled);
		recheck(s, true);
		Assert.Equal(1, count("sound: starSelected"));
		star.transform.localScale = new Vector3(2, 2, 2);
		shape(s.main.getScene(), "S1").isCurrentObject = true;
		recheck(s, false);
		Assert.False(star.GetComponent<Animator>().enabled);
		Assert.Equal(1, star.transform.localScale.x);
	}

	[Fact]
	public void starParticlesHideTheLitChildAfterTheDelayAndHideStarSounds()
	{
		Level1Scene s = start(1);
		s.playUntilBoatIsStill();
		StarScript star = s.find("Star1").GetComponent<StarScript>();
		Renderer litChild = star.transform.GetChild(0).gameObject.renderer;
		float started = Time.time;
		// At 1/60 s a frame, 25 frames are about 0.42 s, short of the 0.5 s delay; the lit child
		// goes off within 3 more frames.
		star.playParticles(0.5f);
		for (int i = 0; i < 25; i++)
		{
			Host.frame();
		}
		Assert.True(litChild.enabled);
		s.play(() => !litChild.enabled);
		Assert.InRange(Time.time - started, 0.5f, 0.55f);
		Level1Scene.find(s.main.getScene(), "Star2").GetComponent<StarScript>().hideStar();
		Assert.False(s.find("Star2").transform.GetChild(0).gameObject.renderer.enabled);
		Assert.Equal(2, count("sound: starSelected"));
	}

	[Fact]
	public void levelOneHintsFollowThePressesAndTheGoButton()
	{
		Level1Scene s = start(1);
		s.playUntilBoatIsStill();
		TextMesh text = s.find("Text").GetComponent<TextMesh>();
		GameObject line = s.find("InstructionsLine");
		Assert.Equal("Connect boat to gas station.", text.text);
		Assert.False(line.activeSelf);
		// A full press and release keeps the first hint; holding the button down shows the second
		// hint and the line.
		click(0, 0);
		Assert.Equal("Connect boat to gas station.", text.text);
		Host.mouse(0, 0, true);
		Host.frame();
		Assert.Equal("Use shapes to connect them.\nWhich can be moved by touch.", text.text);
		Assert.True(line.activeSelf);
		Host.mouse(0, 0, false);
		s.play(() => text.text == "Now tap on Go.");
		Assert.Equal(-17, s.goButton.transform.position.y);
		Assert.False(line.activeSelf);
	}

	[Fact]
	public void otherLevelsShowNoHints()
	{
		Level1Scene s = start(1);
		GameObject level2 = Level1Scene.make("Level2", null, 0, 0);
		// An empty Level2 first and the level 1 prefab second, with level number 2, so Start
		// copies index 1, which keeps the name Level1.
		s.gui.levelsArray = new[] { level2, s.level };
		s.gui.currentLevelNum = 2;
		s.playUntilBoatIsStill();
		Assert.Equal("Level1", s.main.getScene().name);
		s.play(() => s.goButton.transform.position.y >= -17);
		click(0, 0);
		click(0, 0);
		Assert.Null(s.find("Text").GetComponent<TextMesh>().text);
		Assert.True(s.find("InstructionsLine").activeSelf);
	}

	[Fact]
	public void tappingGoCountsStarsSailsTheBoatAndShowsLevelComplete()
	{
		Level1Scene s = start(1);
		// Star2 moved to (12, -3), where S3's lower connector box, 11.25..12.75 by -2.25..-0.75,
		// meets Star2's 2 by 2 box, so both stars count.
		Level1Scene.find(s.level, "Star2").transform.position = new Vector3(12, -3, 0);
		s.playUntilBoatIsStill();
		s.play(() => s.goButton.transform.position.y >= -17);
		output.GetStringBuilder().Clear();
		click(-25, -17);
		Assert.Equal(2, s.main.getStars());
		Assert.Equal(1, count("sound: goBtnClick"));
		Assert.Equal(1, count("music: levelCompleteMusic"));
		Host.frame();
		// Children of the first active StarParticles; the scene's own group was made inactive, so
		// Host.find skips it.
		GameObject[] particles = { Host.find("StarParticles").transform.GetChild(0).gameObject, Host.find("StarParticles").transform.GetChild(1).gameObject };
		Assert.True(particles[0].GetComponent<ParticleSystem>().isPlaying);
		Assert.False(particles[1].GetComponent<ParticleSystem>().isPlaying);
		Assert.False(s.find("Star1").transform.GetChild(0).gameObject.renderer.enabled);
		s.play(() => s.gui.levelCompleteScreen.activeSelf);
		Assert.True(s.gui.levelCompleteScreen.activeSelf);
		Assert.InRange(s.main.mainObject.transform.position.x, -99, 20);
		Assert.True(s.goButton.transform.position.y < -17);
		Assert.True(s.gui.faderObject.GetComponent<SpriteRenderer>().color.a > 0);
		s.play(() => particles[1].GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal(s.find("Star2").transform.position.x, particles[1].transform.position.x);
		Assert.False(s.find("Star2").transform.GetChild(0).gameObject.renderer.enabled);
	}

	[Fact]
	public void boatMissingTheGasStationEndsPastX100AndANewLevelStartsFromNoStars()
	{
		Level1Scene s = start(1);
		s.playUntilBoatIsStill();
		// At y 20 the gas station is out of reach of S3's connector, so the boat runs on to
		// exactly x -100.
		s.find("GasStation").transform.position = new Vector3(9, 20, 0);
		s.main.addScore(5);
		s.main.levelComplete();
		s.play(() => s.gui.levelCompleteScreen.activeSelf);
		Assert.Equal(-100, s.main.mainObject.transform.position.x);
		s.main.moveParticlesAtInitialPosition();
		Assert.Equal(500, Host.find("Particle").transform.position.y);
		// Five come from addScore and one from the stars; loadInitialData then resets both to 0.
		Assert.Equal(6, s.main.getStars() + s.main.getScore());
		s.main.loadInitialData(s.main.getScene());
		Assert.Equal(0, s.main.getStars() + s.main.getScore());
	}

	[Fact]
	public void musicLoopsWithoutRestartEffectsPlayOverItAndSoundOffSilencesAll()
	{
		Level1Scene s = start(1);
		Host.frame();
		SoundManager sound = s.camera.GetComponent<SoundManager>();
		AudioSource source = s.camera.GetComponent<AudioSource>();
		sound.playGameMusic();
		sound.playGoBtnClickSound();
		// gamePlayMusic is printed once, though both Start and this call ask for it, so a playing
		// loop is not restarted.
		Assert.Equal(1, count("music: gamePlayMusic"));
		Assert.Equal(1, count("sound: goBtnClick"));
		Assert.True(source.loop && source.isPlaying && source.clip.name == "gamePlayMusic");
		sound.toggleSound(false);
		Assert.False(source.isPlaying);
		sound.playGoBtnClickSound();
		sound.playLevelCompleteMusic();
		Assert.Equal(1, count("sound: goBtnClick"));
		Assert.Equal(0, count("music: levelCompleteMusic"));
		sound.toggleSound(true);
		Assert.Equal(2, count("music: mainMenuMusic"));
	}

	[Fact]
	public void soundToggleReadsFlipsAndSavesItsState()
	{
		// Removes the stub's PlayerPrefs file so the sound state falls back to GetInt's default of
		// 1.
		File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in", "PlayerPrefs.txt"));
		Console.SetOut(output);
		Level1Scene s = new Level1Scene();
		Host.frame();
		Assert.True(s.toggle.transform.GetChild(0).gameObject.activeSelf);
		Assert.True(s.camera.GetComponent<AudioSource>().isPlaying);
		click(25, 15);
		Assert.Equal(0, PlayerPrefs.GetInt("Sound_State_GameName", 1));
		Assert.True(s.toggle.transform.GetChild(1).gameObject.activeSelf);
		Assert.False(s.camera.GetComponent<AudioSource>().isPlaying);
		s = new Level1Scene();
		Host.frame();
		Assert.False(s.toggle.transform.GetChild(0).gameObject.activeSelf);
		Assert.False(s.camera.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void bubblesJumpWithinTheirRangesAndRestartEveryLifetime()
	{
		Level1Scene s = start(1);
		Host.frame();
		Host.frame();
		GameObject bubble = Host.find("Bubble");
		BubbleParticleScript script = bubble.GetComponent<BubbleParticleScript>();
		Vector3 first = bubble.transform.position;
		Assert.InRange(first.x, script.minXPos, script.maxXPos);
		Assert.InRange(first.y, script.minYPos, script.maxYPos);
		Assert.Equal(5, first.z);
		Assert.True(bubble.GetComponent<ParticleSystem>().isPlaying);
		for (int jump = 1; jump <= 2; jump++)
		{
			Vector3 before = bubble.transform.position;
			s.play(() => bubble.transform.position.x != before.x);
			// Each jump lands within 0.1 s after a whole multiple of BubbleLifeTime, and z stays
			// at the scene's 5.
			Assert.InRange(Time.time, jump * script.BubbleLifeTime, jump * script.BubbleLifeTime + 0.1f);
			Assert.Equal(5, bubble.transform.position.z);
		}
	}
}
