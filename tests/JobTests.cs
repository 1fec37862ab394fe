/*
 * Tests play the game through a text-command host (send, key, load, wait, down, move, up, print)
 * and check both the scene objects, found by name, and the console text, such as "Sound: ..." and
 * "Loaded level N" lines. Each test instance sends Console output to its own StringWriter and then
 * starts the host. Play runs commands in order and returns only what they printed. Until repeats
 * commands until a condition holds. Test parallelization is turned off because Console.SetOut
 * changes output for the whole process and the host's state is static.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each thing the game offers, played through the example host with a player's commands.
public class JobTests {
	/// <summary>
	/// xUnit builds a new instance for each test, so this buffer holds one test's output, starting
	/// from host start-up.
	/// </summary>
	StringWriter output = new StringWriter();

	/// <summary>
	/// Output is redirected before Host.Start so that anything start-up prints lands in this test's
	/// buffer.
	/// </summary>
	public JobTests() {
		Console.SetOut(output);
		Host.Start();
	}

	// plays the commands and returns what they printed
	string Play(params string[] commands) {
		// The length is taken before the commands run, so Substring returns only their text; if 40
		// characters were already buffered and the commands print 12, just those 12 come back.
		int from = output.GetStringBuilder().Length;
		foreach (var c in commands) Host.Run(c);
		return output.ToString().Substring(from);
	}

	void Until(Func<bool> done, params string[] commands) {
		// The condition is checked before each round and the loop stops after 1200 rounds even if
		// it never holds; with the default "wait 0.02" that is at most 24 seconds of game time,
		// and the assertions after the call catch a timeout.
		for (int i = 0; i < 1200 && !done(); i++) Play(commands.Length > 0 ? commands : new[] { "wait 0.02" });
	}

	/// <summary>
	/// Looks up the first object with this name and returns its component of type T.
	/// </summary>
	static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
	/// <summary>
	/// Presses at x 200, drags right to 600, holds for 0.1 s, releases, then lets 0.5 s pass.
	/// </summary>
	static readonly string[] drag = { "down 200 300", "move 600 300", "wait 0.1", "up", "wait 0.5" };
	/// <summary>
	/// Sweeps the pointer from y 400 down to y 100; it has no press or release, so callers send
	/// "down" first.
	/// </summary>
	static readonly string[] stroke = { "move 400 400", "wait 0.15", "move 400 100", "wait 0.15" };

	[Fact]
	public void MenuPausesAndResumesAfterPlay_QuitsBefore() {
		var menu = Get<Menu>("UI");
		Play("send UI PlayGame");
		Assert.False(menu.menuParent.activeSelf || menu.titleText.gameObject.activeSelf);
		Assert.Equal("Back", menu.playText.text);
		Play("key Cancel");
		Assert.True(menu.IsGamePaused() && menu.titleText.gameObject.activeSelf);
		Play("key Cancel");
		Assert.False(menu.IsGamePaused());
		// Cancel during play paused the game, so no "Quit" has been printed yet; after loading
		// scene 0, Cancel prints it.
		Assert.DoesNotContain("Quit", output.ToString());
		Assert.Contains("Quit", Play("load 0", "key Cancel"));
	}

	[Fact]
	public void MenuCreditsEffectsAndLink() {
		var menu = Get<Menu>("UI");
		Play("wait 0.1", "send UI ShowCredits", "wait 2");
		Assert.True(menu.credits.activeSelf && !menu.menuParent.activeSelf);
		// The last argument is a precision of two decimal places, so the credits must fade the
		// screen fully in.
		Assert.Equal(1, menu.ScreenFade.alpha, 2);
		Play("key Cancel", "wait 4");
		Assert.True(!menu.credits.activeSelf && menu.menuParent.activeSelf);
		Assert.Equal(0, menu.ScreenFade.alpha, 2);
		Play("send UI ToggleEffects");
		Assert.False(menu.fxCheck.enabled || Get<FX>("Main Camera").noise.enabled || Get<FX>("Main Camera").vignette.enabled);
		Assert.Contains("Open URL: http://example.org", Play("send UI GoToUrl http://example.org"));
	}

	[Fact]
	public void GameMasterAndEffectsLiveOnThroughALevelChange() {
		// Effects are switched off before the scene ends; after 3.9 s level 2 is not yet loaded
		// and the screen is almost fully faded.
		Assert.DoesNotContain("Loaded level 2", Play("load 1", "wait 0.1", "send UI ToggleEffects", "send Worm CompleteScene", "wait 3.9"));
		var master = GameMaster.Instance;
		Assert.True(Get<Menu>("UI").ScreenFade.alpha > .9f);
		// The next level's copy of GameMaster removes itself, so the first instance, its 0.25
		// volume and the effects setting carry over.
		Assert.Contains("destroy due to re-instantiate", Play("wait 0.2"));
		Assert.Same(master, GameMaster.Instance);
		Assert.Single(Engine.objects, g => g.GetComponent<GameMaster>() != null);
		Assert.Equal(.25f, master.ambience.volume);
		Assert.False(Get<Menu>("UI").menuParent.activeSelf);
		Assert.False(Get<FX>("Main Camera").noise.enabled || Get<FX>("Main Camera").vignette.enabled);
	}

	[Fact]
	public void InstructionsStayHiddenOnceSeen() {
		// Deleting the prefs file means no seen flag from an earlier test or run can hide Info at
		// the start.
		File.Delete(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
		Play("load 1", "wait 0.1");
		Assert.NotNull(GameObject.Find("Info"));
		Play("send Info InfoSeen", "load 1", "wait 0.1");
		Assert.Null(GameObject.Find("Info"));
	}

	[Fact]
	public void IntroPlaysAfterPlayThenLoadsLevel1() {
		Play("wait 1");
		Assert.DoesNotContain("intro 1", output.ToString());
		var fader = Get<Image>("Fader");
		// Timeline: intro 1 sounds within 7 s and the fader is mid-fade, intro 2 plays by 13 s,
		// and level 1 loads by 21 s.
		Play("send UI PlayGame", "wait 7");
		Assert.Contains("Sound: intro 1", output.ToString());
		Assert.InRange(fader.alpha, .1f, .9f);
		Play("wait 6");
		Assert.False(fader.gameObject.activeSelf);
		Assert.Contains("Sound: intro 2", output.ToString());
		Assert.Contains("Loaded level 1", Play("wait 8"));
	}

	[Fact]
	public void WormCrawlsLeftToLevel2() {
		Play("load 1", "send UI PlayGame");
		var worm = Get<WormInput>("Worm");
		// While the drag is held, the squish is full and the body is stretched; after release the
		// worm moves left past x -30.
		Play("down 200 300", "move 600 300", "wait 0.1");
		Assert.Equal(1, worm.squishAmount, 2);
		Assert.True(worm.wormBody.transform.localScale.y > 1);
		Play("up", "wait 0.1");
		Assert.True(worm.transform.position.x < -30 && worm.diggingEffect.isPlaying && iTween.Count(worm.wormHead) > 0);
		Assert.NotEqual(1f, GameMaster.Instance.ambience.volume);
		// Five more full drags carry the worm to the level's end; CompleteScene is then checked as
		// a shortcut to the same load.
		for (int i = 0; i < 5; i++) Play(drag);
		Assert.Contains("Loaded level 2", Play("wait 4"));
		Assert.Contains("Loaded level 2", Play("load 1", "wait 0.1", "send Worm CompleteScene", "wait 4.1"));
	}

	[Fact]
	public void ShovelMissesAMovingWormAndKillsAStillOne() {
		// There are two drags without the final half-second wait, 1 s apart, and then the player
		// stays idle for 8.5 s.
		Play("load 1", "send UI PlayGame", drag[0], drag[1], drag[2], drag[3], "wait 1", drag[0], drag[1], drag[2], drag[3], "wait 8.5");
		var shovel = GameObject.Find("Shovel").transform;
		Assert.Contains("Sound: shovel down", Play("wait 0.6"));
		// The shovel lands 4 units right of the worm, missing it, and then rises back to y 14.
		Assert.Equal(GameObject.Find("Worm").transform.position.x + 4, shovel.position.x, 2);
		Assert.Contains("Sound: shovel up", Play("wait 3"));
		Assert.Equal(14, shovel.position.y, 2);
		Assert.DoesNotContain("Worm killed", output.ToString());
		// Staying still for another 8 s lets the shovel hit the worm, and level 1 reloads 4 s
		// later.
		Play("wait 8");
		Assert.Contains("Sound: worm kill", output.ToString());
		Assert.Contains("OUCH!", output.ToString());
		Assert.Contains("Worm killed", output.ToString());
		Assert.True(Get<ParticleSystem>("BloodEffect").isPlaying);
		Assert.Contains("Loaded level 1", Play("wait 4"));
	}

	[Fact]
	public void CarrotsShrinkAndTheCameraFollows() {
		Play("load 1", "send UI PlayGame");
		var carrot = Get<EatCarrot>("Carrot1");
		var worm = GameObject.Find("Worm").transform;
		Play(drag);
		Play(drag[0], drag[1], drag[2], drag[3]);
		// Polls until the worm passes x -33, so the carrot is part-eaten, not whole or gone.
		Until(() => worm.position.x < -33);
		Assert.InRange(carrot.eatenPart.localScale.x, .01f, .99f);
		Assert.True(carrot.eatEffect.isPlaying);
		Assert.True(GameObject.Find("Main Camera").transform.position.x < -30);
	}

	[Fact]
	public void ShovelDigsOnlyOverTheDigPoint() {
		Play("load 2", "send UI PlayGame", "wait 0.1");
		var shovel = GameObject.Find("Shovel").transform;
		var site = Get<DigCarrot>("DigSite1");
		// A press right after the level loads lifts the shovel without starting any dirt effect.
		Play("down 400 300", "wait 0.7");
		Assert.Contains("Sound: shovel up", output.ToString());
		Assert.False(site.dirtEffect.isPlaying);
		for (int i = 0; i < 2; i++) {
			// Waits until the shovel rests over site i with a single tween left: x 0 for DigSite1,
			// then x 10 for DigSite2.
			Until(() => Math.Abs(shovel.position.x - 10 * i) < .2f && iTween.Count(shovel.gameObject) == 1);
			Play("down 400 300", "wait 3");
			site = Get<DigCarrot>("DigSite" + (i + 1));
			Assert.True(site.dirtEffect.isPlaying);
			Assert.Equal(1.2f, site.carrot.transform.position.z, 2);
			Play("send DigSite" + (i + 1) + " OnMouseDown", "wait 3.5");
			Assert.True(site.collected);
		}
		Assert.Equal(10, GameObject.Find("ShovelRig").transform.position.x, 2);
		Assert.Contains("Loaded level 3", Play("wait 1"));
	}

	[Fact]
	public void ShredderShredsACarrotThenTakesTheNext() {
		// Holding the button at y 100 lets each stroke shred the current carrot.
		Play("load 3", "send UI PlayGame", "down 400 100");
		var shredder = Get<CarrotShredder>("Shredder");
		var carrot = Get<SkinnedMeshRenderer>("Carrot1");
		for (int i = 0; i < 20; i++) Play(stroke);
		// After 20 strokes, blend shape 0 is between 10 and 99, so the carrot is partly shredded.
		Assert.InRange(carrot.blendShapeWeights[0], 10, 99);
		Assert.True(shredder.carrotPile.transform.localPosition.y > 0);
		Until(() => shredder.currentCarrot.name == "Carrot2", stroke);
		Assert.Equal(1, Get<Renderer>("Screen").material.color.a);
		Play("wait 2.1");
		Assert.Same(shredder.carrotParent.transform, shredder.currentCarrot.transform.parent);
		// 2.1 s after Carrot2 arrives, it sits under carrotParent and Carrot1 has moved past x 5.
		Assert.True(carrot.transform.position.x > 5);
	}

	[Fact]
	public void BossCarrotEndsTheShredder() {
		Play("load 3", "send UI PlayGame", "down 400 100");
		var screen = Get<Renderer>("Screen");
		var farmer = GameObject.Find("Farmer");
		// Strokes continue through the boss carrot until level 4 loads.
		Until(() => output.ToString().Contains("Loaded level 4"), stroke);
		Assert.True(screen.material.color.a < 1 && !farmer.activeSelf);
		Assert.Contains("Sound: blood splash", output.ToString());
		Assert.Contains("Sound: worm scream", output.ToString());
		Assert.Contains("Loaded level 4", output.ToString());
	}

	[Fact]
	public void OutroFadesAndShowsTheEnd() {
		Play("load 4", "send UI PlayGame", "wait 0.1");
		// Volume is set to 0.25 first, so reaching 1 proves the outro raised it.
		GameMaster.Instance.ambience.volume = .25f;
		var end = Get<Text>("EndText");
		Assert.Equal(0, end.alpha);
		Assert.Contains("Sound: outro", Play("wait 1"));
		Assert.True(GameMaster.Instance.ambience.volume >= 1);
		Play("wait 10");
		Assert.Equal(0, Get<Image>("Fader").alpha, 2);
		Play("wait 15");
		Assert.Equal(1, Get<Image>("Fader").alpha, 2);
		Assert.Equal(1, end.alpha, 2);
	}

	[Fact]
	public void DecorationsPanWiggleAndShake() {
		Play("wait 1");
		// One second in, the wiggler is tilted to -10 degrees; by 20.1 s the camera has panned to
		// y -2.
		Assert.Equal(-10, GameObject.Find("Wiggler").transform.localEulerAngles.x, 1);
		Play("wait 19.1");
		Assert.Equal(-2, GameObject.Find("Main Camera").transform.position.y, 2);
		Play("load 3", "wait 0.5");
		var shaker = GameObject.Find("Shaker");
		Assert.NotEqual(Vector3.zero, shaker.transform.position);
		// After StopShaking, the shaker stays at the same position for the next half second.
		Play("send Shaker StopShaking");
		var at = shaker.transform.position;
		Play("wait 0.5");
		Assert.Equal(at, shaker.transform.position);
	}

	[Fact]
	public void WormTestThrowsTheBodyAndHingesTheFallingTail() {
		Play("load 5", "wait 0.1");
		var hinge = Get<HingeJoint2D>("Tail");
		Assert.True(hinge.enabled);
		// Space throws the body upward and frees the tail; 2 s later the hinge is back on, and
		// Cancel quits this scene.
		Play("key Space", "wait 0.05");
		Assert.True(Get<Rigidbody2D>("Body").velocity.y > 0);
		Assert.False(hinge.enabled);
		Play("wait 2");
		Assert.True(hinge.enabled);
		Assert.Contains("Quit", Play("key Cancel"));
	}

	[Fact]
	public void HostSaysSoOnAWrongCommandOrObject() {
		// Of the four commands, the test expects an error for the unknown command, for the missing
		// object and for the empty line, but not for the wait.
		var lines = Play("bogus", "print Nobody", "", "wait 0.1").Split('\n');
		Assert.Equal(3, Array.FindAll(lines, l => l.StartsWith("Error: ")).Length);
	}
}
