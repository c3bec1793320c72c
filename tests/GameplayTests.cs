/*
 * Plays whole runs through the Play harness. Play.Enter reaches a stage, Do sends typed commands,
 * Until takes a condition with a time limit, and Steer.Run drives the runner. The asserts read the
 * GameManager, the map, the pooled objects under Enemies and Objects, and the logged sound and
 * music lines. The helpers count only pooled objects whose GetUse is above zero. Hit returns the
 * log text written while the player's life changes.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stage build, running and steering, collisions, the sword and charge back, endless.</summary>
public class GameplayTests
{
	static EnemyObj[] Enemies()
	{
		return Host.Find("Enemies").GetComponentsInChildren<EnemyObj>().Where(e => e.GetUse() > 0).ToArray();
	}

	static T[] Placed<T>() where T : Component
	{
		return Host.Find("Objects").GetComponentsInChildren<T>();
	}

	static string Sprite(Component c)
	{
		return c.GetComponent<UISprite>().spriteName;
	}

	[Fact]
	public void EnteringAStageBuildsItsMapAndObjectsFromTheTables()
	{
		Play play = Play.Enter(2, "select_left");
		MapManager map = play.Get<MapManager>("Map");
		// Slot 2 followed by select_left is expected to be stage id 1, with GetMax 100 and lanes 2
		// to 4.
		Assert.Equal(1, play.Game.GetStageID());
		Assert.Equal(new[] { 100, 2, 4 }, new[] { map.GetMax(), map.GetLaneMin(), map.GetLaneMax() });
		Assert.Contains(map.GetComponentsInChildren<MapChip>(), c => Sprite(c) == "map_1_1");
		Assert.NotEmpty(Enemies());
		Assert.All(Enemies(), e => Assert.Matches("^enemy_[12]_", Sprite(e)));
		// Enemies are expected only in lanes 2 and 3, below GetLaneMax, which is 4 here.
		Assert.All(Enemies(), e => Assert.InRange(e.GetLane(), 2, 3));
		int items = Placed<ItemChip>().Length;
		int obstacles = Placed<ObstacleChip>().Length;
		Assert.True(items > 0 && obstacles > 0);

		// Stage 2 reuses the pooled objects and adds only what it lacks.
		play.Do("wait 5");
		Assert.True(play.Until(() => play.Game.GetPlayeCtrl(), 2f));
		// Giving up from the pause screen and then pressing go is expected to start stage id 2.
		play.Do("press pause", "press giveup_yes", "wait 1", "press go", "wait 0.5");
		Assert.Equal(2, play.Game.GetStageID());
		Assert.Equal(new[] { 150, 1, 5 }, new[] { map.GetMax(), map.GetLaneMin(), map.GetLaneMax() });
		Assert.Contains(map.GetComponentsInChildren<MapChip>(), c => Sprite(c) == "map_2_1");
		Assert.All(Enemies(), e => Assert.Matches("^enemy_[34]_", Sprite(e)));
		// Pools only grow: the number of ItemChip objects is the larger of stage 1's count and the
		// number stage 2 uses. For example, 8 before and 5 in use leaves 8.
		Assert.Equal(Math.Max(items, Placed<ItemChip>().Count(i => i.GetUse() > 0)), Placed<ItemChip>().Length);
		Assert.Equal(Math.Max(obstacles, Placed<ObstacleChip>().Count(o => o.GetUse() > 0)), Placed<ObstacleChip>().Length);
	}

	[Fact]
	public void TheEndlessSlotBuildsTheFirstLoopWithItsLoopsEnemies()
	{
		Play play = Play.Enter(6);
		MapManager map = play.Get<MapManager>("Map");
		Assert.True(play.Game.IsEndless());
		Assert.Equal(Define.ENDLESS_STAGE_ID, play.Game.GetStageID());
		Assert.Equal(new[] { 100, 1, 5 }, new[] { map.GetMax(), map.GetLaneMin(), map.GetLaneMax() });
		// The endless slot picks a map type from 1 to 5 for its first loop.
		Assert.InRange(map.map_id, 1, 5);
		Assert.NotEmpty(Enemies());
		Assert.All(Enemies(), e => Assert.StartsWith("enemy_1_", Sprite(e)));
	}

	[Fact]
	public void ObjectsFillEveryIntervalRowLeaveALaneFreeAndNeverPairItems()
	{
		Play play = Play.Enter(3);
		MapManager map = play.Get<MapManager>("Map");
		// Each object's distance is turned into a row as distance / 100 - 12, so an object at 1700
		// falls in row 5.
		var placed = Placed<ItemChip>().Where(i => i.GetUse() > 0).Select(i => new { row = (int)i.GetCurrentDistance() / 100 - 12, lane = i.GetLane(), item = true })
			.Concat(Placed<ObstacleChip>().Where(o => o.GetUse() > 0).Select(o => new { row = (int)o.GetCurrentDistance() / 100 - 12, lane = o.GetLane(), item = false }))
			.Concat(Enemies().Select(e => new { row = (int)e.GetCurrentDistance() / 100 - 12, lane = e.GetLane(), item = false })).ToArray();
		Assert.All(Enemies(), e => Assert.Matches("^enemy_[56]_", Sprite(e)));
		foreach (var row in placed.GroupBy(p => p.row)) {
			// Rows run from 5 to GetMax - 6 in steps of 3 (5, 8, 11 and so on). Each row holds
			// fewer objects than there are lanes, so one lane stays free, and no item sits in the
			// lane just right of another item.
			Assert.InRange(row.Key, 5, map.GetMax() - 6);
			Assert.Equal(0, (row.Key - 5) % 3);
			Assert.True(row.Count() < map.GetLaneMax() - map.GetLaneMin());
			Assert.All(row, p => Assert.InRange(p.lane, map.GetLaneMin(), map.GetLaneMax() - 1));
			Assert.DoesNotContain(row, p => p.item && row.Any(q => q.item && q.lane == p.lane + 1));
		}
	}

	[Fact]
	public void TheRunnerStartsAfterTheIntroAndChangesLanes()
	{
		Play play = Play.Enter(1);
		PlayerObj player = play.Get<PlayerObj>("Player");
		// All three life sprites start as life_1.
		Assert.Equal(new[] { "life_1", "life_1", "life_1" }, Host.Find("life").GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
		Assert.Contains("[sound] cock", play.Do("wait 1.5"));
		Assert.True(play.Game.cock.transform.position.x < 339f / Define.RATE);
		// Nothing plays in the next 2.8 s and the runner is still mode 0. The stage music and mode
		// 1 then follow within 0.6 s.
		string intro = play.Do("wait 2.8");
		Assert.DoesNotContain("[sound] cock", intro);
		Assert.DoesNotContain("[music] stage1", intro);
		Assert.Equal(0, player.GetMode());
		Assert.Contains("[music] stage1", play.Do("wait 0.6"));
		Assert.Equal(1, player.GetMode());
		Assert.Contains("label telop_label: START", play.Show("Game"));

		Assert.True(play.Until(() => play.Game.GetPlayeCtrl(), 2f));
		// From lane 2, one right press moves to lane 3 with the control sound. A second right
		// press only hits the wall, and the same happens on the left past lane 2.
		Assert.Contains("[sound] control", play.Do("press right", "wait 0.3"));
		Assert.Equal(3, player.GetLane());
		string wall = play.Do("press right", "wait 0.3");
		Assert.Contains("[sound] wall", wall);
		Assert.DoesNotContain("control", wall);
		play.Do("press left", "wait 0.3");
		Assert.Equal(2, player.GetLane());
		Assert.Contains("[sound] wall", play.Do("press left"));

		string before = Host.Find("distance").GetComponent<UILabel>().text;
		play.Do("wait 1");
		string after = Host.Find("distance").GetComponent<UILabel>().text;
		// The distance label reads like [123m], and its number must grow over one second.
		Assert.Matches(@"^\[\d+m\]$", after);
		Assert.True(int.Parse(after.Trim('[', 'm', ']')) > int.Parse(before.Trim('[', 'm', ']')));
	}

	[Fact]
	public void HitsCostLivesBlinkTheRunnerAndTheLastEndsTheRun()
	{
		Play play = Play.Enter(3);
		PlayerObj player = play.Get<PlayerObj>("Player");
		play.Do("wait 5");
		string hit = Hit(play, player);
		Assert.Equal(2, player.GetLife());
		Assert.Contains("[sound] life_down", hit);
		Assert.Equal(new[] { "life_1", "life_1", "life_2" }, Host.Find("life").GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
		play.Do("wait 0.05");
		// Right after a hit the runner blinks at alpha 0.4 or 0.8, and CheckCollision must turn
		// true within 0.5 s before the next hit.
		Assert.Contains(player.GetComponent<UISprite>().alpha, new[] { 0.4f, 0.8f });
		Assert.True(play.Until(() => player.CheckCollision(), 0.5f));
		hit = Hit(play, player);
		Assert.Equal(1, player.GetLife());
		Assert.Contains("[sound] break", hit);
		Assert.Contains("[sound] life_down", hit);
		// The broken obstacle shows frame 1, then frame 2 from 40% of its 0.5 s break on.
		ObstacleChip broken = Placed<ObstacleChip>().Single(o => o.GetUse() > 0 && o.GetAlive() <= 0);
		play.Do("wait 0.05");
		Assert.EndsWith("_1", Sprite(broken));
		// 0.05 s is before 40% of 0.5 s (0.2 s), and the total of 0.3 s is after it.
		play.Do("wait 0.25");
		Assert.EndsWith("_2", Sprite(broken));

		Assert.True(play.Until(() => play.Game.GetEndId() != 0));
		Assert.Equal(0, player.GetLife());
		Assert.Equal(Define.GAME_END_ID_OVER, play.Game.GetEndId());
		// The game-over sound and the result image come within 7 s.
		Assert.Contains("[sound] gameover", play.Do("wait 7"));
		Assert.Contains("sprite gameover_image (gameover_image)", play.Show("Result"));
	}

	static string Hit(Play play, PlayerObj player)
	{
		int life = player.GetLife();
		// The builder's length is read before waiting, so Substring returns only what was logged
		// during this hit. The wait is at most 30 s.
		int from = play.output.GetStringBuilder().Length;
		Assert.True(play.Until(() => player.GetLife() != life, 30f));
		return play.output.ToString().Substring(from);
	}

	[Fact]
	public void ItemsRaiseLifeUpToThreeAndEnemiesCostTheirAttack()
	{
		Play play = Play.Enter(2, "select_left");
		PlayerObj player = play.Get<PlayerObj>("Player");
		// On stage id 1, the first life_up brings life to 3. The third hit is an item, raising
		// life from 1 to 2.
		Assert.True(play.Until(() => play.output.ToString().Contains("[sound] life_up")));
		Assert.Equal(3, player.GetLife());
		Assert.Contains("[sound] life_down", Hit(play, player));
		Assert.Equal(2, player.GetLife());
		Assert.Contains("[sound] life_down", Hit(play, player));
		Assert.Equal(1, player.GetLife());
		Assert.Contains("[sound] life_up", Hit(play, player));
		Assert.Equal(2, player.GetLife());

		// A run on stage 4 whose first hit is an attack-2 enemy.
		play = new Play(save: Play.SaveWithStage(4), seed: 3);
		// A fixed seed and a save with stage 4 make the run repeatable. The first hit removes 2
		// lives, leaving 1, and the second ends the run.
		play.Do("wait 1", "press play", "wait 1", "press go", "wait 0.5");
		player = play.Get<PlayerObj>("Player");
		Hit(play, player);
		Assert.Equal(1, player.GetLife());
		Hit(play, player);
		Assert.Equal(0, player.GetLife());
		Assert.Equal(Define.GAME_END_ID_OVER, play.Game.GetEndId());
	}

	[Fact]
	public void TheGoalGivesTheSwordAndTheChargeBackClearsTheStage()
	{
		Play play = Play.Enter(2);
		PlayerObj player = play.Get<PlayerObj>("Player");
		UISprite sword = Host.Find("sword").GetComponent<UISprite>();
		play.Do("wait 5");
		int from = play.output.GetStringBuilder().Length;
		// Steer.Run drives the runner for up to 60 s until a sword is held. The treasure sound
		// marks the goal, and the runner is then in mode 0.
		Steer.Run(play, 60f, () => play.Game.GetSword() > 0);
		Assert.Contains("[sound] treasure", play.output.ToString().Substring(from));
		Assert.Equal(0, player.GetMode());
		Assert.False(sword.enabled);
		// The sword sprite appears with sword_get within 0.35 s. The revenge music starts between
		// 2.5 and 3 s later, and the runner turns to mode -1.
		Assert.Contains("[sound] sword_get", play.Do("wait 0.35"));
		Assert.True(sword.enabled);
		Assert.DoesNotContain("revenge", play.Do("wait 2.5"));
		Assert.Contains("[music] revenge", play.Do("wait 0.5"));
		Assert.Equal(-1, player.GetMode());

		from = play.output.GetStringBuilder().Length;
		Steer.Run(play, 60f, () => play.Game.GetEndId() != 0);
		string back = play.output.ToString().Substring(from);
		Assert.Contains("[sound] slash", back);
		Assert.Contains("[sound] fire", back);
		// The charge back must slash, fire and build a combo and a score. It ends with the CLEA
		// id, and the saved stage becomes 3.
		Assert.True(play.Game.GetMaxCombo() > 0 && play.Game.GetScore() > 0);
		Assert.Equal(Define.GAME_END_ID_CLEA, play.Game.GetEndId());
		Assert.Equal(3, PlayerPrefs.GetInt(Define.SAVE_DATA_STAGE));
		// Back at the start the runner sleeps: a "zzz" after one second, then every second.
		from = play.output.GetStringBuilder().Length;
		Func<int> zzz = () => Host.Find("Effects").GetComponentsInChildren<EffectChip>().Count(e => e.GetUse() > 0 && e.GetSpriteName().StartsWith("effect_zzz"));
		Assert.True(play.Until(() => zzz() == 1, 1.1f));
		Assert.True(play.Until(() => zzz() == 2, 1.1f));
		play.Do("wait 5");
		Assert.Contains("[sound] finish", play.output.ToString().Substring(from));
		Assert.Contains("sprite finish_image (finish_image)", play.Show("Result"));
	}

	[Fact]
	public void TheScoreMultiplierGrowsWithTheComboUpToFive()
	{
		Play play = Play.Enter(2, "select_left");
		GameManager game = play.Game;
		EnemyObj slime = Enemies().First(e => e.GetPoint() == 10);
		int score = 0;
		// Each pair is the combo to reach and the points one 10-point slime adds. These are 10 at
		// combo 1, 20 at 11, 50 at 41 and still 50 at 60, so the multiplier goes 1, 2, 5 and stays
		// 5.
		foreach (int[] step in new[] { new[] { 1, 10 }, new[] { 11, 20 }, new[] { 41, 50 }, new[] { 60, 50 } }) {
			while (game.GetCombo() < step[0]) {
				Assert.True(game.AddCombo());
			}
			game.AddScore(slime);
			score += step[1];
			Assert.Equal(score, game.GetScore());
		}
		// The header shows the total of 130 as SCORE:000,000,130.
		Assert.Equal("SCORE:000,000," + score.ToString("000"), Host.Find("heder_score").GetComponent<UILabel>().text);
		Assert.Equal(60, game.GetMaxCombo());
	}

	[Fact]
	public void TheComboChainsOnlyWithinOneSecond()
	{
		Play play = Play.Enter(1);
		GameManager game = play.Game;
		// A combo within 0.9 s of the last one chains to 2. After 1.1 s, AddCombo returns false
		// and the combo starts over at 1, while the maximum stays 2.
		Assert.True(game.AddCombo());
		play.Do("wait 0.9");
		Assert.True(game.AddCombo());
		Assert.Equal(2, game.GetCombo());
		play.Do("wait 1.1");
		Assert.False(game.AddCombo());
		Assert.Equal(1, game.GetCombo());
		Assert.Equal(2, game.GetMaxCombo());
	}

	[Fact]
	public void TheRunnerStaysWithin300To1000AheadOfTheScrollingMap()
	{
		Play play = Play.Enter(1);
		PlayerObj player = play.Get<PlayerObj>("Player");
		MapManager map = play.Get<MapManager>("Map");
		play.Do("wait 5");
		float scrolled = map.GetCurrentDistance();
		// Across 240 single frames (4 s at the 1/60 s step), the runner stays 300 to 1000 ahead of
		// the map, and the map moves more than 1000.
		for (int i = 0; i < 240; i++) {
			Host.Frame();
			Assert.InRange(player.GetCurrentDistance() - map.GetCurrentDistance(), 300f, 1000f);
		}
		Assert.True(map.GetCurrentDistance() > scrolled + 1000f);
	}

	[Fact]
	public void EndlessLoopsContinueWithTheScoreAndRetryStartsOver()
	{
		Play play = Play.Enter(6);
		play.Do("wait 5");
		Steer.Run(play, 60f, () => play.Game.GetEndId() != 0);
		Assert.Equal(Define.GAME_END_ID_CLEA, play.Game.GetEndId());
		int score = play.Game.GetScore();
		Assert.True(score > 0);
		// After a clear, a left press continues the endless run at the next stage id, with the
		// score kept and a map length other than 100.
		play.Do("wait 7", "press left", "wait 0.1");
		Assert.Equal(Define.ENDLESS_STAGE_ID + 1, play.Game.GetStageID());
		Assert.Equal(score, play.Game.GetScore());
		Assert.NotEqual(100, play.Get<MapManager>("Map").GetMax());

		// The later loop is expected to end in game over within 90 s. yes then restarts at the
		// first endless id with score 0 and map length 100.
		Assert.True(play.Until(() => play.Game.GetEndId() != 0, 90f));
		Assert.Equal(Define.GAME_END_ID_OVER, play.Game.GetEndId());
		play.Do("wait 7", "press yes", "wait 0.1");
		Assert.Equal(Define.ENDLESS_STAGE_ID, play.Game.GetStageID());
		Assert.Equal(0, play.Game.GetScore());
		Assert.Equal(100, play.Get<MapManager>("Map").GetMax());
	}

	[Fact]
	public void EndlessLoopsNeverRepeatTheStageTypeInARow()
	{
		Play play = Play.Enter(6);
		MapManager map = play.Get<MapManager>("Map");
		// ContinueEndless is called 29 times. Each call must step the stage id by one and pick a
		// map type from 1 to 5 other than the previous one.
		for (int loop = 1; loop < 30; loop++) {
			int type = map.map_id;
			Assert.True(play.Game.ContinueEndless());
			Assert.Equal(Define.ENDLESS_STAGE_ID + loop, play.Game.GetStageID());
			Assert.InRange(map.map_id, 1, 5);
			Assert.NotEqual(type, map.map_id);
		}
	}
}
