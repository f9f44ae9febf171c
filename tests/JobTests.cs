/*
 * Runs the game headless, one scripted run per test, and checks each job by text commands plus
 * reading scene objects, PlayerPrefs and the text written to the console. The constructor resets
 * the assembly statics, captures the console and starts the host, so every test opens on the
 * loading scene. Host.Run takes commands such as "frames n", "click Type.Method arg", "hit",
 * "enter", "leave", "press", "release", "escape" and "toggle". The helpers wrap common sequences:
 * Play gets from boot into a level, and Die loses one or more times in a row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one world per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of JOBS.md, then the rules the jobs rest on, each driving the game as the start does.
public class JobTests {
	// Statics that start as a value or as null are put back as a new run has them; Host.Start makes the engine's world again.
	static readonly List<(FieldInfo, object)> fresh = new[] { typeof(Home).Assembly, typeof(Host).Assembly }
		.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null)))
		.Where(p => p.Item2 == null || p.Item2 is string || p.Item2.GetType().IsValueType).ToList();
	/// <summary>
	/// Everything the game prints (music, sounds, ads, URLs, dialogs) lands here, and the tests
	/// assert on it as text.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public JobTests () {
		// Must run before Host.Start so singletons and counters left by an earlier test cannot
		// leak into this one.
		foreach (var (field, value) in fresh) field.SetValue(null, value);
		// Redirected before Start so lines printed during start-up, such as the Facebook init, are
		// captured too.
		Console.SetOut(output);
		Host.Start();
	}

	/// <summary>
	/// Rebuilt on each read, so it always holds everything printed since the constructor ran.
	/// </summary>
	string Said { get { return output.ToString(); } }
	static CharacterControl Player { get { return GameplayController.Instance.thePlayer; } }
	static Transform Map { get { return GameplayController.Instance.mapController.mapTransform; } }
	static GameObject Find (string name) { return GameObject.Find(name); }
	static string Text (string name) { return Find(name).GetComponent<Text>().text; }
	static void Run (params string[] commands) { foreach (string c in commands) Host.Run(c); }
	/// <summary>
	/// 250 frames clears the loading screen, which the first test shows ends between frame 235 and
	/// 245. The extra 2 frames let the game scene load after the click.
	/// </summary>
	static void Play (int level) { Run("frames 250", "click Button.Play " + level, "frames 2"); }

	/// <summary>
	/// The first hit kills the player, and each loop pass restarts and kills again, so Die(n) gives
	/// n + 1 deaths; Die(3) is the fourth death.
	/// </summary>
	static void Die (int restarts) {
		Run("hit Non-StandableSurface");
		for (int i = 0; i < restarts; i++) Run("click GameplayController.Restart", "frames 2", "hit Non-StandableSurface");
	}

	[Fact]
	public void LoadingWaitsFourSecondsThenOpensHome () {
		// At 235 frames the loading scene is still up; 10 more frames, 245 in all, must have
		// switched to home.
		Run("frames 235");
		Assert.Equal("LoadingScene", Engine.scene);
		Run("frames 10");
		Assert.Equal("HomeScene", Engine.scene);
	}

	[Fact]
	public void PromotionShowsOncePerRunAndTappingItOpensItsLink () {
		Run("frames 250");
		Texture2D image = PelneVia.pelneVia.FullSceenImage;
		Assert.NotNull(Find("FullScreen"));
		Run("click Button.Back", "frames 2");
		// Split giving 3 pieces means "Music: HomeMusic" was printed twice, once on reaching home
		// and once more after the back click.
		Assert.Equal(3, Said.Split("Music: HomeMusic").Length);
		Assert.Null(Find("FullScreen"));
		Run("click Home.ClickImageFull");
		Assert.Contains("Open URL: " + PelneVia.pelneVia.dataInfo.appUrl, Said);
		// Checked with == and not Assert.Null, because the local still holds its reference. Only
		// the engine object equality operator can report it as gone.
		Assert.True(image == null);
		Run("click Home.ExitOK");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void BackKeyClosesTheTopLayerThenQuits () {
		// Escape closes the topmost layer first: the more-apps list, then the full-screen
		// promotion. Only the third escape quits.
		Run("frames 250", "click Home.MoreAppShow", "escape");
		Assert.Null(Find("MoreApp"));
		Assert.NotNull(Find("FullScreen"));
		Run("escape");
		Assert.Null(Find("FullScreen"));
		Assert.False(Engine.quit);
		Run("escape");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void MoreAppsListsThePromotedAppsUntilHidden () {
		Run("frames 250", "click Home.MoreAppShow");
		Assert.Contains("Music paused", Said);
		Transform panel = Find("MoreApp").transform;
		Assert.Equal(2, panel.childCount);
		Item first = panel.GetChild(0).GetComponent<Item>();
		Assert.Equal("Bouncing Bricks...", first.Title.text);
		// The description is cut to its first 60 characters with "..." appended.
		Assert.Equal(PelneVia.pelneVia.moreApps[0].description.Substring(0, 60) + "...", first.Description.text);
		Assert.Equal("Tiny Racer", panel.GetChild(1).GetComponent<Item>().Title.text);
		// Counts the children whose names start with "Star" in each of the two items: 4 for the
		// first, 1 for the second.
		Assert.Equal(new[] { 4, 1 }, new[] { 0, 1 }.Select(i => Enumerable.Range(0, panel.GetChild(i).childCount).Count(c => panel.GetChild(i).GetChild(c).gameObject.name.StartsWith("Star"))));
		// 40 frames is long enough for the thumbnail to load and its Loading mark to be removed.
		Run("frames 40");
		Assert.NotNull(first.image.sprite);
		Assert.Null(Find("Loading"));
		Run("click Item.ItemClick");
		Assert.Contains("Open URL: https://apps.example/bricks", Said);
		Run("click Home.MoreAppHide");
		Assert.Contains("Music resumed", Said);
		Assert.Null(Find("MoreApp"));
		// Hiding the list must destroy its items, seen through the overloaded == as above, and
		// return home to the full-screen state.
		Assert.True(first == null);
		Assert.Equal(Home.HomeState.FULLSCREEN, Find("Home").GetComponent<Home>().State);
	}

	[Fact]
	public void ThumbnailThatFailsToLoadKeepsTheLoadingMark () {
		PelneVia.pelneVia.moreApps[0].thumbnailUrl = "file:///missing/thumbnail.png";
		Run("frames 250", "click Home.MoreAppShow", "frames 40");
		// With the thumbnail unreachable, the first item's second child is still the Loading mark
		// after 40 frames.
		Assert.Equal("Loading", Find("MoreApp").transform.GetChild(0).GetChild(1).gameObject.name);
	}

	[Fact]
	public void LevelSelectOpensTheSavedLevelsAndPlaysTheChosenOne () {
		PlayerPrefs.SetInt("keylv", 3);
		Run("frames 250");
		Assert.Contains("Music: HomeMusic", Said);
		Transform third = Find("Level3").transform, fourth = Find("Level4").transform;
		// With keylv 3, level 3 shows child 0 and hides child 1, and level 4 is the reverse, so
		// levels above the saved one look different.
		Assert.True(third.GetChild(0).gameObject.activeSelf && !third.GetChild(1).gameObject.activeSelf);
		Assert.True(!fourth.GetChild(0).gameObject.activeSelf && fourth.GetChild(1).gameObject.activeSelf);
		Run("click Button.Play 3", "frames 2");
		Assert.Equal("GameScene", Engine.scene);
		Assert.Contains("Analytics: screen GameScene3", Said);
	}

	[Fact]
	public void PlayingScrollsTheLevelsMapUntilThePlayerDies () {
		Play(1);
		Assert.Contains("Music: GameMusic", Said);
		Assert.Contains("Ad: banner shown", Said);
		// Player starts at y = 1, compared to one decimal place.
		Assert.Equal(1, Player.transform.position.y, 1);
		Assert.Same(GameplayController.Instance.mapController.transform, Map.parent);
		ParallaxMoving layer = GameplayController.Instance.mapController.parallaxes[0];
		float x = Map.localPosition.x, layerX = layer.transform.position.x;
		Run("frames 30");
		// Over 30 frames the map moves 1.5 left, 0.05 per frame, checked to 3 decimals.
		Assert.Equal(x - 1.5f, Map.localPosition.x, 3);
		Assert.True(layer.transform.position.x < layerX);
		Run("hit Non-StandableSurface");
		x = Map.localPosition.x;
		Run("frames 10");
		// After death the map must stay put.
		Assert.Equal(x, Map.localPosition.x);
		Run("click GameplayController.Restart", "frames 2", "escape");
		Assert.Equal("HomeScene", Engine.scene);
		// Leaving to home resets the attempt counter to 0.
		Assert.Equal(0, GameplayController.AttempCount);
	}

	[Fact]
	public void TouchOnAStandableSurfaceJumpsAndHoldingAddsSpeed () {
		Play(1);
		Run("hit StandableSurface", "press");
		Assert.Equal(1, Player.JumpCount);
		Assert.Contains("Sound: Jump", Said);
		// During a jump the body collider is a trigger. It must turn solid again by 120 frames
		// after release.
		Assert.True(Player.BodyCollider.isTrigger);
		float speed = Player.rigidbody2D.velocity.y;
		Run("frames 2");
		// Holding the touch for 2 frames must raise the upward velocity.
		Assert.True(Player.rigidbody2D.velocity.y > speed);
		Run("release", "frames 120");
		Assert.False(Player.BodyCollider.isTrigger);
	}

	[Fact]
	public void BoostEndsAtTopSurfaceTheReleaseOrTheHeightLimit () {
		Play(1);
		Run("hit StandableSurface", "press", "frames 2");
		Assert.True(Player.isGettingForce);
		Run("hit TopSurface");
		Assert.False(Player.isGettingForce);
		// A press released at once ends the boost straight away.
		Run("release", "hit StandableSurface", "press", "release");
		Assert.False(Player.isGettingForce);
		// Held for 40 frames, the boost ends on its own at the height limit.
		Run("hit StandableSurface", "press", "frames 40");
		Assert.False(Player.isGettingForce);
	}

	[Fact]
	public void TouchInTheAirFiresOnLandingOnlyWhileHeld () {
		Play(1);
		// A touch pressed and released in the air is dropped, so landing does not jump.
		Run("press", "release", "hit StandableSurface");
		Assert.Equal(0, Player.JumpCount);
		// After leaving the ground, a touch still held on landing does jump.
		Run("leave StandableSurface", "press", "hit StandableSurface");
		Assert.Equal(1, Player.JumpCount);
		// Entering InfiniteJump alone jumps nothing.
		Run("enter InfiniteJump", "frames 3");
		Assert.Equal(1, Player.JumpCount);
	}

	[Fact]
	public void PickupsGiveJumpsAndTheKeyOpensItsGate () {
		Play(1);
		// Two taps after DoubleJump give only one jump, and the pickup is removed.
		Run("enter DoubleJump", "press", "release", "press", "release");
		Assert.Equal(1, Player.JumpCount);
		Assert.Null(Find("DoubleJump"));
		// After InfiniteJump both taps jump, taking the count from 1 to 3.
		Run("enter InfiniteJump", "press", "release", "press", "release");
		Assert.Equal(3, Player.JumpCount);
		// Back on the ground, two taps add only one jump, giving 4.
		Run("hit StandableSurface", "press", "release", "press", "release");
		Assert.Equal(4, Player.JumpCount);
		GameObject gate = Find("VerticalGate");
		Run("enter TheKey");
		// The key disables the gate's collider at once. The gate shrinks to zero by 20 frames and
		// is destroyed by 65.
		Assert.False(gate.collider2D.enabled);
		Run("frames 20");
		Assert.Equal(Vector3.zero, gate.transform.localScale);
		Assert.False(gate == null);
		Run("frames 45");
		Assert.True(gate == null);
	}

	[Fact]
	public void ReachingTheGoalWinsAndUnlocksTheNextLevel () {
		Play(1);
		Run("hit StandableSurface", "press", "release", "hit Goal");
		Assert.Contains("Sound: Win", Said);
		// Winning level 1 raises keylv from 1 to 2. The rate prompt comes before the end menu.
		Assert.Equal(2, PlayerPrefs.GetInt("keylv"));
		Assert.NotNull(Find("RatePrompt"));
		Assert.Null(Find("GameEndMenu"));
		Run("click GameplayController.HideRateRequest");
		Assert.Null(Find("RatePrompt"));
		Assert.Equal(new[] { "COMPLETED!", "ATTEMPT #1", "1 JUMPS" }, new[] { Text("Percentage"), Text("Attempt"), Text("Jumps") });
		Assert.NotNull(Find("Next"));
		Run("click GameplayController.ShowRate");
		Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=" + VGLib.vgLib.RateURL, Said);
		Run("click GameplayController.NextLevel", "frames 2");
		Assert.Contains("Analytics: screen GameScene2", Said);
	}

	[Fact]
	public void WinUnlocksOnlyFromTheHighestOpenLevelAndNeverPast12 () {
		PlayerPrefs.SetInt("keylv", 5);
		Play(3);
		Run("hit Goal");
		// Winning level 3 while keylv is 5 leaves it at 5. Winning 12 at keylv 12 leaves 12, and
		// Next queues 12 again.
		Assert.Equal(5, PlayerPrefs.GetInt("keylv"));
		PlayerPrefs.SetInt("keylv", 12);
		Run("escape", "click Button.Play 12", "frames 2", "hit Goal");
		Assert.Equal(12, PlayerPrefs.GetInt("keylv"));
		Run("click GameplayController.NextLevel");
		Assert.Equal(12, GameplayController.QueuedLevel);
	}

	[Fact]
	public void HittingADeadlySurfaceLosesAndRestartReplaysTheLevel () {
		Play(1);
		Run("frames 28", "hit Non-StandableSurface");
		Assert.True(Player.isDeath);
		// Death removes the body collider, destroys the head collider and sets the body spinning.
		Assert.Null(Player.GetComponent<Collider2D>());
		Assert.True(Player.HeadCollider == null);
		Assert.NotEqual(0, Player.rigidbody2D.angularVelocity);
		Assert.Contains("Sound: Lose", Said);
		Assert.Equal(new[] { "1%", "ATTEMPT #1", "0 JUMPS" }, new[] { Text("Percentage"), Text("Attempt"), Text("Jumps") });
		Assert.NotNull(Find("Restart"));
		Run("click GameplayController.Restart", "frames 2", "hit VerticalGate");
		Assert.Equal("ATTEMPT #2", Text("Attempt"));
		// Two deaths, the second by hitting VerticalGate after restart, give DeathCount 2 and
		// ATTEMPT #2.
		Assert.Equal(2, PlayerPrefs.GetInt("DeathCount"));
	}

	[Fact]
	public void FailureShowsTheShareCoveredBelow100 () {
		Play(1);
		// Placing the map at x = -45 yields 45%. At -150 the share is held at 99%, below 100.
		Map.localPosition = new Vector3(-45, 0, 0);
		Run("hit Non-StandableSurface");
		Assert.Equal("45%", Text("Percentage"));
		Run("click GameplayController.Restart", "frames 2");
		Map.localPosition = new Vector3(-150, 0, 0);
		Run("hit Non-StandableSurface");
		Assert.Equal("99%", Text("Percentage"));
	}

	[Fact]
	public void EveryFifthRestartShowsAnInterstitial () {
		// Set before Play, so the value is in place from the start of the level.
		VGLib.vgLib.dataInfo.number_level_passed_to_rate.rate_condition = "100";
		Play(1);
		// Five restarts with a death after each show no interstitial. The sixth restart's death
		// shows one.
		Die(5);
		Assert.DoesNotContain("interstitial", Said);
		Run("click GameplayController.Restart", "frames 2", "hit Non-StandableSurface");
		Assert.Contains("Ad: interstitial shown", Said);
	}

	[Fact]
	public void InvitingAFriendUnlocksTheNextLevel () {
		Play(1);
		Die(3);
		// On the fourth death at the highest open level, the invite prompt replaces the end menu.
		Assert.Equal("Unlock level 2 by inviting your friends to play Mr Jump?", Text("Message"));
		Assert.Null(Find("GameEndMenu"));
		Run("click GameplayController.ShowInviteWindow");
		Assert.NotNull(Find("InviteWindow"));
		// Opening the invite window hides the banner.
		Assert.Contains("Ad: banner hidden", Said);
		Run("click GameplayController.HideInviteWindow");
		Assert.Null(Find("InviteWindow"));
		Run("click GameplayController.ShowInvite");
		Assert.NotNull(Find("GameEndMenu"));
		Assert.Contains("Facebook dialog: sign in", Said);
		Run("frames 2");
		Assert.Contains("Facebook dialog: invite", Said);
		// A completed invite raises keylv to 2 and returns home.
		Assert.Equal(2, PlayerPrefs.GetInt("keylv"));
		Assert.Equal("HomeScene", Engine.scene);
	}

	[Fact]
	public void InvitePromptComesOnlyOnTheNthAttemptAtTheHighestOpenLevel () {
		PlayerPrefs.SetInt("keylv", 12);
		Play(12);
		Die(3);
		// No prompt on level 12, the last one, on a level below the highest open one, or while
		// UnlockByInvite is 1.
		Assert.Null(Find("InvitePrompt"));
		PlayerPrefs.SetInt("keylv", 2);
		Run("escape", "click Button.Play 1", "frames 2");
		Die(3);
		Assert.Null(Find("InvitePrompt"));
		Run("escape", "click Button.Play 2", "frames 2");
		PlayerPrefs.SetInt("UnlockByInvite", 1);
		Die(3);
		Assert.Null(Find("InvitePrompt"));
		PlayerPrefs.SetInt("UnlockByInvite", 0);
		Die(1);
		Assert.Null(Find("InvitePrompt"));
		// After UnlockByInvite is cleared, the prompt needs the two further deaths of Die(2). Once
		// DontShowAgain is ticked, later deaths show the end menu instead.
		Die(2);
		Assert.NotNull(Find("InvitePrompt"));
		Run("toggle DontShowAgain", "click GameplayController.HideInviteRequest");
		Assert.NotNull(Find("GameEndMenu"));
		Die(3);
		Assert.Null(Find("InvitePrompt"));
	}

	[Fact]
	public void InviteThatReachesNobodyUnlocksNothing () {
		SPFacebook.PickNoFriend = true;
		Play(1);
		Die(3);
		Run("click GameplayController.ShowInvite", "frames 3");
		Assert.Contains("Facebook dialog: invite", Said);
		// Default 1 because keylv may never have been written. Nothing is unlocked and the game
		// scene stays.
		Assert.Equal(1, PlayerPrefs.GetInt("keylv", 1));
		Assert.Equal("GameScene", Engine.scene);
	}

	[Fact]
	public void EndMenuSharesTheProgressOnFacebookAndTwitter () {
		Play(2);
		Map.localPosition = new Vector3(-45, 0, 0);
		Run("hit Non-StandableSurface");
		GameplayController.Instance.PostToFacebook();
		Run("click GameplayController.PostToFacebook");
		Assert.Contains("Facebook dialog: sign in", Said);
		Assert.Contains("Facebook post: I just did 45% of the level 2 |", Said);
		Run("click GameplayController.PostToTwitter");
		Assert.Contains("Tweet: I just did 45% of the level 2! ", Said);
		Run("click FacebookHandler.LogoutFB", "click FacebookHandler.LoginFB");
		// Only one post appears across the direct call, the click, and the sign-out and sign-in.
		Assert.Equal(2, Said.Split("Facebook post").Length);
	}

	[Fact]
	public void RefusedSignInPostsNothingAndSaysSo () {
		SPFacebook.RefuseSignIn = true;
		Play(1);
		Run("hit Non-StandableSurface", "click GameplayController.PostToFacebook", "frames 2");
		Assert.DoesNotContain("Facebook post", Said);
		// A refused sign-in posts nothing and writes the failure to DebugText.
		Assert.Equal("Failed to log in", Text("DebugText"));
	}

	[Fact]
	public void FacebookStartsOncePerRunSignsInAndOutAndStopsTimeForItsDialogs () {
		Play(1);
		Run("click GameplayController.Restart", "frames 2");
		// A split into 2 pieces means one init line, even after a restart reloads the scene.
		Assert.Equal(2, Said.Split("Facebook: init").Length);
		FacebookHandler.Instance.LoginFB();
		// The sign-in dialog stops time at 0. One frame later time runs at 1 again.
		Assert.Equal(0, Time.timeScale);
		Run("frames 1");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("user Login -> true", Text("DebugText"));
		Run("click FacebookHandler.LogoutFB");
		Assert.False(SPFacebook.instance.IsLoggedIn || FacebookHandler.IsAuntificated);
	}

	[Fact]
	public void SessionFoundAtStartCountsAsSignedIn () {
		SPFacebook.SessionAtStart = true;
		Play(1);
		Run("frames 2");
		Assert.True(FacebookHandler.IsAuntificated);
	}

	[Fact]
	public void CloudDriftsLeftAndWrapsRound () {
		Run("frames 250");
		RectTransform cloud = Find("Cloud").GetComponent<RectTransform>();
		float x = cloud.anchoredPosition.x;
		Run("frames 3");
		// The cloud drifts 2 units left over 3 frames.
		Assert.Equal(x - 2, cloud.anchoredPosition.x, 3);
		cloud.anchoredPosition = new Vector2(-559.9f, 0);
		Run("frames 1");
		// One frame past -559.9 it wraps round to 560.
		Assert.Equal(560, cloud.anchoredPosition.x);
	}
}
