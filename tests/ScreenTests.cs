/*
 * Exercises the in-game screens through the Play harness: pause with its sound and give-up
 * buttons, the delayed pause, the result screens after game over, clear and endless runs, scene
 * fades with their touch cover, saved progress across a restart, and the UI root scale. InControl
 * and Cleared advance a Play from Play.Enter to a known state, either player control or a finished
 * clear driven by Steer. The screen-size test restores the default size in finally so later tests
 * are unaffected.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Pause, the result screen, scene fades, saved data and the screen fit.</summary>
public class ScreenTests
{
	/// <summary>
	/// The 5-second wait covers the run's start sequence, and Until allows two more seconds for
	/// control before the test fails.
	/// </summary>
	static Play InControl(int unlocked)
	{
		Play play = Play.Enter(unlocked);
		play.Do("wait 5");
		Assert.True(play.Until(() => play.Game.GetPlayeCtrl(), 2f));
		return play;
	}

	[Fact]
	public void PauseStopsTimeAndItsButtonsResumeToggleSoundAndGiveUp()
	{
		Play play = InControl(2);
		Assert.Empty(play.Show("Pause"));
		play.Do("press pause");
		// A second tap within the cooldown toggles nothing: one press sound, and the button lifts.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(play.Do("press pause"), "menu_push"));
		Assert.Equal("b_pause_1", Host.Find("pause").GetComponent<UISprite>().spriteName);
		play.Do("wait 0.5");
		Assert.Equal(0f, Time.timeScale);
		// The distance does not change over a second of waiting, so the player halts while
		// timeScale is 0.
		float distance = play.Get<PlayerObj>("Player").GetCurrentDistance();
		play.Do("wait 1");
		Assert.Equal(distance, play.Get<PlayerObj>("Player").GetCurrentDistance());
		Assert.Equal(new[] { "sprite pause_bg (pause_bg)", "sprite close (close)", "sprite giveup_yes (giveup_yes)", "sprite giveup_no (giveup_no)", "sprite btn_sound_on_1 (btn_sound_on_1)", "sprite btn_sound_off_1 (btn_sound_off_1)", "sprite btn_sound_off_2 (btn_sound_off_2)" }, play.Show("Pause"));
		// Game controls under the pause panel take no touch.
		Assert.Contains("nothing takes the touch", play.Do("press left"));

		// Sound off zeroes every AudioSource under the audio manager and stores 2. Sound on
		// restores volume 1 and stores 1.
		play.Do("press btn_sound_on_1", "wait 0.2");
		AudioManager audio = play.Get<AudioManager>("Audio");
		Assert.All(audio.GetComponentsInChildren<AudioSource>(), a => Assert.Equal(0f, a.volume));
		Assert.Equal(2, PlayerPrefs.GetInt(Define.SAVE_DATA_SOUND));
		Assert.Contains("sprite btn_sound_on_2 (btn_sound_on_2)", play.Show("Pause"));
		Assert.DoesNotContain("sprite btn_sound_off_2 (btn_sound_off_2)", play.Show("Pause"));
		play.Do("press btn_sound_off_1", "wait 0.2");
		Assert.All(audio.GetComponentsInChildren<AudioSource>(), a => Assert.Equal(1f, a.volume));
		Assert.Equal(1, PlayerPrefs.GetInt(Define.SAVE_DATA_SOUND));

		play.Do("press close", "wait 0.2");
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(play.Show("Pause"));
		play.Do("press pause", "wait 0.2", "press giveup_no", "wait 0.2");
		Assert.Equal(1f, Time.timeScale);
		// Giving up restores timeScale to 1 and returns to stage select on stage 2.
		play.Do("press pause", "wait 0.2", "press giveup_yes", "wait 1");
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("label stage_name: Harbor Street", play.Show("Select"));
		Assert.False(play.Game.IsEnabled());

		// Starting again after giving up resets life to 3 and end id and score to 0, and the pause
		// panel is not carried over.
		play.Do("press go", "wait 0.5");
		Assert.Equal(new[] { 3, 0, 0 }, new[] { play.Game.GetPlayerLife(), play.Game.GetEndId(), play.Game.GetScore() });
		Assert.Empty(play.Show("Pause"));
	}

	[Fact]
	public void ADelayedPauseCountsFramesEvenAtTimeScaleZero()
	{
		Play play = InControl(1);
		// ChangePause returns true when it schedules a change and false while one is pending. With
		// a delay of 200, time still runs at 0.15 seconds and has stopped by 0.25. The resume also
		// lands within 0.25 seconds while timeScale is 0, so the delay cannot be counted in scaled
		// time.
		Assert.True(play.Game.ChangePause(200));
		Assert.False(play.Game.ChangePause(200));
		play.Do("wait 0.15");
		Assert.Equal(1f, Time.timeScale);
		play.Do("wait 0.1");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(play.Game.ChangePause(200));
		play.Do("wait 0.25");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheGameOverResultShowsItsLinesInTurnSkipsOnATapAndYesRetries()
	{
		Play play = Play.Enter(3);
		// Without steering, the run ends in a game over, which is result mode 0.
		Assert.True(play.Until(() => play.Game.GetEndId() != 0));
		ResultManager result = play.Get<ResultManager>("Result");
		Assert.Equal(0, result.GetResulMode());
		// After the run ends, neither pause nor escape stops time.
		play.Do("press pause", "key escape");
		Assert.Equal(1f, Time.timeScale);

		// Result lines appear in turn: the background at 0.5 seconds, the game-over image and its
		// single sound by 1.5 seconds, mileage by 2.5 seconds, and combo later.
		string first = play.Do("wait 0.5");
		Assert.Equal("sprite result_bg (result_bg)", Assert.Single(play.Show("Result")));
		first += play.Do("wait 1");
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(first, "gameover"));
		Assert.Contains("sprite gameover_image (gameover_image)", play.Show("Result"));
		Assert.DoesNotContain(play.Show("Result"), s => s.StartsWith("label Mileage"));
		play.Do("wait 1");
		string mileage = "label Mileage: Mileage    : " + ShareFunc.ConverNumber(play.Get<PlayerObj>("Player").GetMigrationLength(), 0) + "m";
		Assert.Contains(mileage, play.Show("Result"));
		Assert.DoesNotContain(play.Show("Result"), s => s.StartsWith("label Combo"));

		// A tap on the background shows every remaining line at once. A game over shows no upload
		// button, and the game-over sound does not replay.
		play.Do("press result_bg", "wait 0.1");
		Assert.Equal(new[] { "sprite result_bg (result_bg)", mileage, "label Combo: Combo      : 0hit", "label Score: Score        : 0Pts", "sprite gameover_image (gameover_image)", "sprite gameover_chara (gameover_chara)", "sprite retry_img (retry_img)", "sprite yes (yes)", "sprite no (no)" }, play.Show("Result"));
		Assert.Contains("nothing takes the touch", play.Do("press upload"));
		Assert.DoesNotContain("gameover", play.Do("wait 5"));

		// Yes retries the same stage with life reset to 3 and end id reset to 0.
		play.Do("press yes", "wait 0.1");
		Assert.Equal(3, play.Game.GetStageID());
		Assert.Equal(new[] { 3, 0 }, new[] { play.Game.GetPlayerLife(), play.Game.GetEndId() });
		Assert.Empty(play.Show("Result"));
	}

	[Fact]
	public void NoAfterAGameOverGoesToStageSelect()
	{
		Play play = Play.Enter(4);
		Assert.True(play.Until(() => play.Game.GetEndId() != 0));
		play.Do("wait 7", "press no", "wait 1");
		Assert.Contains("label stage_name: Snow Pass", play.Show("Select"));
	}

	/// <summary>
	/// Applies the given select presses, waits for the start, then lets Steer play for up to 60
	/// seconds until the run ends, and requires that end to be a clear.
	/// </summary>
	static Play Cleared(int unlocked, params string[] select)
	{
		Play play = Play.Enter(unlocked, select);
		play.Do("wait 5");
		Steer.Run(play, 60f, () => play.Game.GetEndId() != 0);
		Assert.Equal(Define.GAME_END_ID_CLEA, play.Game.GetEndId());
		return play;
	}

	[Fact]
	public void AfterAClearTheTouchPanelGoesOnAsNextRoutesIt()
	{
		// One left from stage 2 picks stage 1. Clearing it gives result mode 1, where a TOUCH
		// label replaces yes and no after the finish sound, and a press routes onward, here into
		// tutorial page 1.
		Play play = Cleared(2, "select_left");
		Assert.Equal(1, play.Get<ResultManager>("Result").GetResulMode());
		Assert.Contains("[sound] finish", play.Do("wait 6.5"));
		Assert.Contains("label touch_label: TOUCH", play.Show("Result"));
		Assert.DoesNotContain("sprite yes (yes)", play.Show("Result"));
		play.Do("press touch", "wait 1");
		Assert.Contains("sprite tutorial_1 (tutorial_1)", play.Show("Scores"));
	}

	[Fact]
	public void OnceTheRunHasEndedLeftOrRightStartsTheStageResultNextPicks()
	{
		Play play = Cleared(2, "select_left");
		// Once the result is over, right starts stage 2 afresh with end id 0.
		play.Do("wait 6.5", "press right", "wait 0.1");
		Assert.Equal(2, play.Game.GetStageID());
		Assert.Equal(0, play.Game.GetEndId());
		Assert.Empty(play.Show("Result"));
	}

	[Fact]
	public void UploadReportsAnEndlessScoreOrPopsTheDialogOffline()
	{
		// This clear gives result mode 3. Left then starts a further run whose end gives mode 2,
		// and only that one is checked for the upload button, which logs the score to the
		// leaderboard, or opens the dialog when offline.
		Play play = Cleared(6);
		Assert.Equal(3, play.Get<ResultManager>("Result").GetResulMode());
		play.Do("wait 7", "press left");
		Assert.True(play.Until(() => play.Game.GetEndId() != 0, 90f));
		Assert.Equal(2, play.Get<ResultManager>("Result").GetResulMode());
		play.Do("wait 7");
		Assert.Contains("sprite upload (upload)", play.Show("Result"));
		string upload = play.Do("press upload");
		Assert.Contains("[play games] score " + play.Game.GetScore() + " reported to LEADERBOARD_ID", upload);
		Assert.Contains("[play games]   LEADERBOARD_ID " + play.Game.GetScore(), upload);

		Application.offline = true;
		play.Do("wait 0.2", "press upload", "wait 0.5");
		Assert.True(play.Get<WindowWideUse>("dialog").IsEnabled());
	}

	[Fact]
	public void SceneChangesFadeWithTheCoverBlockingTouchesUntilTheEnd()
	{
		Play play = new Play();
		play.Do("wait 1", "press play");
		// The cover's collider blocks touches during the white vertical blind. At 0.25 seconds all
		// strips are on, the first more opaque than the sixth, and the title is still listed. The
		// scenes swap by 0.35 seconds, and the cover stays on until the fade ends.
		BoxCollider cover = Host.Find("cover").GetComponent<BoxCollider>();
		BlindFade blind = play.Get<BlindFade>("BlindFade");
		Assert.True(cover.enabled);
		Assert.True(blind.GetEnabled());
		Assert.Equal(BlindFade.EFFECT_MODE_ID_WHITE_V, blind.GetMode());
		play.Do("wait 0.25");
		UISprite[] strips = Host.Find("BlindWhiteVertical").GetComponentsInChildren<UISprite>();
		Assert.All(strips, s => Assert.True(s.enabled));
		Assert.True(strips[0].alpha > strips[5].alpha);
		Assert.NotEmpty(play.Show("Title"));
		Assert.Empty(play.Show("Select"));
		play.Do("wait 0.1");
		Assert.Empty(play.Show("Title"));
		Assert.NotEmpty(play.Show("Select"));
		Assert.True(cover.enabled);
		play.Do("wait 0.4");
		Assert.False(cover.enabled);
		Assert.False(blind.GetEnabled());
		Assert.All(strips, s => Assert.False(s.enabled));

		// Go uses the plain fade instead: the White sprite is partly opaque at 0.2 seconds and the
		// fade is done by 0.8, with the cover off.
		play.Do("press go");
		NomalFade nomal = play.Get<NomalFade>("NomalFade");
		Assert.True(nomal.GetEnabled());
		play.Do("wait 0.2");
		Assert.InRange(Host.Find("White").GetComponent<UISprite>().alpha, 0.1f, 0.9f);
		play.Do("wait 0.6");
		Assert.False(nomal.GetEnabled());
		Assert.NotEmpty(play.Show("Scores"));
		Assert.False(cover.enabled);
	}

	[Fact]
	public void ProgressAndTheSoundSettingSurviveARestart()
	{
		// A fresh save starts at stage 1 with the first-play flag set and sound on.
		Play play = new Play();
		Assert.Equal(1, play.Data.GetCurrentClearStage());
		Assert.True(play.Data.GetFirstPlay());
		Assert.True(play.Data.GetSoundFlag());
		play.Do("wait 1", "press play", "wait 1", "press go", "wait 1", "press tutorial", "wait 0.5", "press tutorial", "wait 0.5", "press tutorial", "wait 5");
		Assert.True(play.Until(() => play.Game.GetPlayeCtrl(), 2f));
		play.Do("press pause", "wait 0.2", "press btn_sound_on_1", "wait 0.2", "press close", "wait 0.1");
		Steer.Run(play, 60f, () => play.Game.GetEndId() != 0);
		Assert.Equal(Define.GAME_END_ID_CLEA, play.Game.GetEndId());

		// A new Play on the same save shows stage 2 reached, the tutorial done and sound muted, so
		// the music starts at volume 0 and select opens on Harbor Street.
		play = new Play(save: play.save);
		Assert.Equal(2, play.Data.GetCurrentClearStage());
		Assert.False(play.Data.GetFirstPlay());
		Assert.Contains("[music] title_stageselect_scores volume 0", play.Do("wait 1"));
		play.Do("press play", "wait 1");
		Assert.Contains("label stage_name: Harbor Street", play.Show("Select"));
	}

	[Fact]
	public void TheRootScaleFollowsTheScreensProportions()
	{
		try {
			// Each entry is width, height and expected manual height: 640x1136 keeps 1136, while
			// 768x1024 and 640x960 both give 960. RATE is half of it, for example 480.
			foreach (int[] screen in new[] { new[] { 640, 1136, 1136 }, new[] { 768, 1024, 960 }, new[] { 640, 960, 960 } }) {
				Screen.width = screen[0];
				Screen.height = screen[1];
				Play play = new Play();
				Assert.Equal(screen[2], play.Get<UIRoot>("UI Root").manualHeight);
				Assert.Equal(screen[2] / 2f, Define.RATE);
				play.Do("wait 1");
				Assert.Contains("sprite logo (logo)", play.Show("Title"));
			}
		} finally {
			Screen.width = 640;
			Screen.height = 960;
		}
	}
}
