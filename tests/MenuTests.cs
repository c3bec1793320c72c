/*
 * Drives the menu scenes through the Play harness as a player would. Each test builds a fresh
 * Play, feeds it scripted steps (waits, presses, key events) through Do, then checks either the
 * log text Do returns or the sprite and label lines Show lists for a scene. MenuTests covers
 * launch, the title and the saved sound setting. MenuJobTests covers the network dialog, the title
 * buttons, stage selection, tutorial paging and the back key. The waits after presses let fades
 * finish before Show is read, since a scene mid-fade may still list the old screen.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Launch, title, stage select, tutorial and the back key, driven as a player would.</summary>
public class MenuTests
{
	/// <summary>
	/// Counts non-overlapping matches of part in text. Escape makes bracketed log tags such as
	/// "[music]" match literally instead of being read as a character class.
	/// </summary>
	static int Count(string text, string part)
	{
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	[Fact]
	public void LaunchShowsTheTitleStartsItsMusicOnceAndAnswersAfterSignIn()
	{
		Play play = new Play();
		// The press at 0.3 seconds comes before the title answers input, so stage select must stay
		// empty. The log is kept so the music count below covers the whole launch.
		string early = play.Do("wait 0.3", "press play", "wait 1");
		Assert.Empty(play.Show("Select"));
		string[] title = { "sprite bg (bg)", "sprite logo (logo)", "sprite base (base)", "sprite play (play)", "sprite score (score)", "sprite credit (credit)", "sprite icon_1 (icon_1)", "sprite icon_2 (icon_2)", "sprite icon_3 (icon_3)" };
		Assert.Equal(title, play.Show("Title"));
		// Counting over three seconds of log shows the title music starts exactly once, and is not
		// restarted by the early press.
		Assert.Equal(1, Count(early + play.Do("wait 2"), "[music] title_stageselect_scores volume 1"));
		Assert.Equal("title_stageselect_scores", play.Get<AudioManager>("Audio").currentPlayBGM());

		// Once the title answers, the same press reaches stage select and the title scene is
		// emptied.
		play.Do("press play", "wait 1");
		Assert.Contains("label stage_name: Meadow Lane", play.Show("Select"));
		Assert.Empty(play.Show("Title"));
	}

	[Fact]
	public void ASavedSoundOffSettingStartsMuted()
	{
		// A sound value of 2 is the muted setting; the pause test sees 2 stored after turning
		// sound off. Here it makes the title music start at volume 0.
		string save = Play.SaveWithStage(0);
		PlayerPrefs.SetInt(Define.SAVE_DATA_SOUND, 2);
		Play play = new Play(save: save);
		Assert.Contains("[music] title_stageselect_scores volume 0", play.Do("wait 1"));
		Assert.False(play.Get<AudioManager>("Audio").IsVolume());
	}
}

public class MenuJobTests
{
	[Fact]
	public void OfflineLaunchPopsTheNetworkDialogWhoseCloseEndsTheGame()
	{
		Play play = new Play(offline: true);
		// After 0.1 seconds the dialog is already enabled, and the center sprite's alpha strictly
		// between 0.01 and 0.99 shows it is still fading in. A second later its text is fully
		// shown.
		play.Do("wait 0.1");
		WindowWideUse dialog = play.Get<WindowWideUse>("dialog");
		Assert.True(dialog.IsEnabled());
		Assert.InRange(Host.Find("center").GetComponent<UISprite>().alpha, 0.01f, 0.99f);
		play.Do("wait 1");
		Assert.Contains("label line: Network Error", play.Show("dialog"));

		// While this dialog is up, play cannot reach stage select. Closing it quits the app,
		// unlike the dialog the title buttons open later.
		play.Do("press play", "wait 1");
		Assert.Empty(play.Show("Select"));
		Assert.Contains("[app] quit", play.Do("press close"));
		Assert.True(Host.quit);
	}

	[Fact]
	public void TitleButtonsOpenTheLeaderboardStoresAdWallAndCredits()
	{
		Play play = new Play();
		play.Do("wait 1");
		// Each title button writes its own log entry: score opens the leaderboard, the first two
		// icons open store pages, and the third starts an Android activity.
		Assert.Contains("[play games] leaderboard", play.Do("press score"));
		Assert.Contains("[app] open https://market.android.com/details?id=jp.fendevia.samuraif", play.Do("press icon_1"));
		Assert.Contains("[app] open https://market.android.com/details?id=jp.fendevia.bakumatsub", play.Do("press icon_2"));
		Assert.Contains("[android] com.unity3d.player.UnityPlayer.currentActivity.startActivity(new android.content.Intent(", play.Do("press icon_3"));

		WindowWideUse credits = play.Get<WindowWideUse>("credits");
		play.Do("press credit", "wait 0.5");
		Assert.True(credits.IsEnabled());
		var lines = new System.Collections.Generic.List<string>();
		foreach (UILabel l in credits.display_area.GetComponentsInChildren<UILabel>()) {
			Assert.True(l.enabled);
			lines.Add(l.text);
		}
		// Blank credit entries get no label, so the expected list drops empty strings before
		// comparing in order.
		Assert.Equal(System.Array.FindAll(play.Data.GetCreditDatas(), s => s != ""), lines.ToArray());

		Transform first = credits.display_area.GetComponentInChildren<UILabel>().transform;
		float top = first.position.y;
		// Drags far past either end are clamped. Dragging 1000 stops 220/RATE above the start (at
		// RATE 480, about 0.458 units), and dragging -3000 lands exactly back on the start.
		play.Do("drag credits 1000", "wait 2");
		Assert.Equal(top + 220f / Define.RATE, first.position.y, 3);
		play.Do("drag credits -3000", "wait 2");
		Assert.Equal(top, first.position.y, 3);

		play.Do("press close", "wait 0.5");
		Assert.False(credits.IsEnabled());
		Assert.Empty(play.Show("credits"));
		// After the credits close, play still reaches stage select, so the closed window blocks no
		// input.
		play.Do("press play", "wait 1");
		Assert.Contains("label stage_name: Meadow Lane", play.Show("Select"));
	}

	[Fact]
	public void OnlineTitleButtonsPopTheNetworkDialogWhenTheNetworkDrops()
	{
		Play play = new Play();
		play.Do("wait 1");
		// The network drops after the title has loaded. Each button must then open the dialog
		// instead of logging its action, and closing that dialog must not quit.
		Application.offline = true;
		WindowWideUse dialog = play.Get<WindowWideUse>("dialog");
		foreach (string button in new[] { "score", "icon_1", "icon_2", "icon_3" }) {
			string printed = play.Do("press " + button, "wait 0.5");
			Assert.True(dialog.IsEnabled(), button);
			Assert.DoesNotContain("[app] open", printed);
			Assert.DoesNotContain("[android]", printed);
			Assert.DoesNotContain("leaderboard", printed);
			play.Do("press close", "wait 0.5");
			Assert.False(dialog.IsEnabled());
			Assert.False(Host.quit);
		}
	}

	[Fact]
	public void AFreshSaveOffersOnlyStageOneAndGoesThroughTheTutorial()
	{
		Play play = new Play();
		play.Do("wait 1", "press play", "wait 1");
		// A fresh save lists only stage 1 with no arrow sprites, so pressing the right arrow
		// reaches nothing.
		Assert.Equal(new[] { "sprite select_bg (select_bg)", "label stage_name: Meadow Lane", "label stage_distance: 100m", "sprite stage_1 (stageselect_sample_1)", "sprite go (go)", "sprite title (title)" }, play.Show("Select"));
		Assert.Contains("nothing takes the touch", play.Do("press select_right"));

		// On a fresh save, go opens tutorial page 1 in the Scores scene instead of the game.
		play.Do("press go", "wait 1");
		Assert.Equal(new[] { "sprite bg (bg)", "sprite tutorial_1 (tutorial_1)" }, play.Show("Scores"));
		Assert.Empty(play.Show("Select"));
	}

	[Fact]
	public void TheTutorialPagesThreeSlidesThenStartsTheGame()
	{
		Play play = new Play();
		play.Do("wait 1", "press play", "wait 1", "press go", "wait 1");
		// Two quick presses advance only one page, so a tap during a page change is ignored. Only
		// leaving page 3 clears the first-play flag and enables the game on stage 1.
		play.Do("press tutorial", "press tutorial", "wait 0.5");
		Assert.Equal(new[] { "sprite bg (bg)", "sprite tutorial_2 (tutorial_2)" }, play.Show("Scores"));
		play.Do("press tutorial", "wait 0.5");
		Assert.Equal(new[] { "sprite bg (bg)", "sprite tutorial_3 (tutorial_3)" }, play.Show("Scores"));
		Assert.True(play.Data.GetFirstPlay());
		Assert.False(play.Game.IsEnabled());

		play.Do("press tutorial", "wait 1");
		Assert.False(play.Data.GetFirstPlay());
		Assert.True(play.Game.IsEnabled());
		Assert.Equal(1, play.Game.GetStageID());
		Assert.Empty(play.Show("Scores"));
	}

	[Fact]
	public void ArrowsPageOnlyWithinTheUnlockedStagesAndMarkClearedOnes()
	{
		// With three stages unlocked, selection opens on the newest, uncleared stage, which has no
		// right arrow. Stepping left shows cleared stages with both arrows, and stage 1 has no
		// left arrow.
		Play play = new Play(save: Play.SaveWithStage(3));
		play.Do("wait 1", "press play", "wait 1");
		Assert.Contains("label stage_name: Old Mine", play.Show("Select"));
		Assert.DoesNotContain("sprite clear (clear)", play.Show("Select"));
		Assert.DoesNotContain("sprite select_right (select_right)", play.Show("Select"));

		play.Do("press select_left", "wait 0.5");
		Assert.Contains("label stage_distance: 150m", play.Show("Select"));
		Assert.Contains("sprite clear (clear)", play.Show("Select"));
		Assert.Contains("sprite select_right (select_right)", play.Show("Select"));
		play.Do("press select_left", "wait 0.5");
		Assert.Contains("label stage_name: Meadow Lane", play.Show("Select"));
		Assert.DoesNotContain("sprite select_left (select_left)", play.Show("Select"));
		Assert.Contains("nothing takes the touch", play.Do("press select_left"));

		play.Do("press select_right", "wait 0.5", "press select_right", "wait 0.5");
		Assert.Contains("label stage_name: Old Mine", play.Show("Select"));
		Assert.Equal(3, play.Get<SelectManager>("Select").GetStageID());
		play.Do("press go", "wait 1");
		Assert.Equal(3, play.Game.GetStageID());
	}

	[Fact]
	public void PastStageFiveTheCarouselWrapsThroughTheEndlessSlot()
	{
		// Past stage five, selection opens on the endless slot, which has no distance label. Right
		// wraps to stage 1, left from stage 1 wraps back to endless, and one more left reaches
		// Castle Gate at 300m.
		Play play = new Play(save: Play.SaveWithStage(6));
		play.Do("wait 1", "press play", "wait 1");
		Assert.Contains("label stage_name: Endless Run", play.Show("Select"));
		Assert.Contains("sprite stage_1 (stageselect_endless)", play.Show("Select"));
		Assert.DoesNotContain(play.Show("Select"), s => s.StartsWith("label stage_distance"));
		Assert.Equal(Define.ENDLESS_STAGE_ID, play.Get<SelectManager>("Select").GetStageID());

		play.Do("press select_right", "wait 0.5");
		Assert.Contains("label stage_name: Meadow Lane", play.Show("Select"));
		play.Do("press select_left", "wait 0.5", "press select_left", "wait 0.5");
		Assert.Contains("label stage_name: Castle Gate", play.Show("Select"));
		Assert.Contains("label stage_distance: 300m", play.Show("Select"));

		play.Do("press title", "wait 1");
		Assert.Contains("sprite logo (logo)", play.Show("Title"));
	}

	[Fact]
	public void TheBackKeyActsPerScene()
	{
		Play play = new Play(save: Play.SaveWithStage(2));
		play.Do("wait 1");
		// On the title, escape only plays the cancel sound. Each 1.1-second wait outlasts the
		// one-second back-key cooldown. On select, escape returns to the title.
		Assert.Contains("[sound] menu_cancel", play.Do("key escape"));
		play.Do("wait 1.1", "press play", "wait 1", "key escape", "wait 1.1");
		Assert.Contains("sprite logo (logo)", play.Show("Title"));

		// The 7-second wait lets the run start. Escape then pauses with timeScale 0, and a second
		// escape after the cooldown resumes.
		play.Do("press play", "wait 1", "press go", "wait 7");
		Assert.True(play.Game.IsEnabled());
		play.Do("key escape");
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("sprite close (close)", play.Show("Pause"));
		play.Do("wait 1.1", "key escape");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheBackKeyLeavesTheTutorialForStageSelect()
	{
		Play play = new Play();
		// Escape on a tutorial page leaves the Scores scene for stage select without starting the
		// game.
		play.Do("wait 1", "press play", "wait 1", "press go", "wait 1", "key escape", "wait 1");
		Assert.Empty(play.Show("Scores"));
		Assert.Contains("label stage_name: Meadow Lane", play.Show("Select"));
	}

	[Fact]
	public void AHeldBackKeyActsOnceASecondAndNotDuringAFade()
	{
		Play play = new Play();
		play.Do("wait 1");
		// Holding escape for 2.1 seconds fires at about 0, 1 and 2 seconds, giving three cancel
		// sounds, so a held key repeats once a second.
		Input.held.Add(KeyCode.Escape);
		string held = play.Do("wait 2.1");
		Input.held.Clear();
		Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(held, "menu_cancel").Count);

		// Pressed 0.1 seconds after play, during the fade, escape is ignored (no push sound) and
		// the fade still lands on stage select.
		play.Do("wait 1.1", "press play", "wait 0.1");
		Assert.DoesNotContain("menu_push", play.Do("key escape"));
		play.Do("wait 1");
		Assert.Contains("label stage_name: Meadow Lane", play.Show("Select"));
	}
}
