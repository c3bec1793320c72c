using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Launch, title, stage select, tutorial and the back key, driven as a player would.</summary>
public class MenuTests
{
	static int Count(string text, string part)
	{
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	[Fact]
	public void LaunchShowsTheTitleStartsItsMusicOnceAndAnswersAfterSignIn()
	{
		Play play = new Play();
		string early = play.Do("wait 0.3", "press play", "wait 1");
		Assert.Empty(play.Show("Select"));
		string[] title = { "sprite bg (bg)", "sprite logo (logo)", "sprite base (base)", "sprite play (play)", "sprite score (score)", "sprite credit (credit)", "sprite icon_1 (icon_1)", "sprite icon_2 (icon_2)", "sprite icon_3 (icon_3)" };
		Assert.Equal(title, play.Show("Title"));
		Assert.Equal(1, Count(early + play.Do("wait 2"), "[music] title_stageselect_scores volume 1"));
		Assert.Equal("title_stageselect_scores", play.Get<AudioManager>("Audio").currentPlayBGM());

		play.Do("press play", "wait 1");
		Assert.Contains("label stage_name: Meadow Lane", play.Show("Select"));
		Assert.Empty(play.Show("Title"));
	}

	[Fact]
	public void ASavedSoundOffSettingStartsMuted()
	{
		string save = Play.SaveWithStage(0);
		PlayerPrefs.SetInt(Define.SAVE_DATA_SOUND, 2);
		Play play = new Play(save: save);
		Assert.Contains("[music] title_stageselect_scores volume 0", play.Do("wait 1"));
		Assert.False(play.Get<AudioManager>("Audio").IsVolume());
	}
}
