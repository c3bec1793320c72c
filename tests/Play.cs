using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way GameStart does, on a saved-data file of the test's own, and drives it
/// with the start's commands; the output is what the game printed.
/// </summary>
public sealed class Play
{
	public readonly StringWriter output = new StringWriter();
	public readonly string save;

	public Play(bool offline = false, string save = null, int seed = 7)
	{
		if (save == null) {
			save = Path.GetTempFileName();
			File.Delete(save);
		}
		this.save = save;
		PlayerPrefs.path = save;
		// A new launch builds GameData afresh, as a restarted game would.
		typeof(Singleton<GameData>).GetField("obj", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		UnityEngine.Random.InitState(seed);
		Social.best.Clear();
		Console.SetOut(output);
		GameStart.Load(offline);
	}

	/// <summary>Runs the commands; returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		int from = output.GetStringBuilder().Length;
		foreach (string c in commands) {
			GameStart.Command(c);
		}
		return output.ToString().Substring(from);
	}

	public T Get<T>(string name) where T : Component
	{
		return Host.Find(name).GetComponent<T>();
	}

	public List<string> Show(string name = null)
	{
		return Host.Show(name);
	}

	public GameManager Game { get { return Get<GameManager>("GameManager"); } }

	public GameData Data { get { return Singleton<GameData>.instance; } }

	/// <summary>Launches on a save with that stage unlocked and goes from stage select into the shown stage.</summary>
	public static Play Enter(int unlocked, params string[] select)
	{
		Play play = new Play(save: SaveWithStage(unlocked));
		play.Do("wait 1", "press play", "wait 1");
		foreach (string arrow in select) {
			play.Do("press " + arrow, "wait 0.5");
		}
		play.Do("press go", "wait 0.5");
		return play;
	}

	/// <summary>Runs frames until the condition holds; false when the time ran out first.</summary>
	public bool Until(Func<bool> condition, float seconds = 60f)
	{
		for (int i = (int)(seconds * 60); i > 0; i--) {
			if (condition()) {
				return true;
			}
			Host.Frame();
		}
		return condition();
	}

	/// <summary>Saves progress as the game does on a clear, before launch.</summary>
	public static string SaveWithStage(int stage)
	{
		string save = Path.GetTempFileName();
		File.Delete(save);
		PlayerPrefs.path = save;
		PlayerPrefs.SetInt(Define.SAVE_DATA_STAGE, stage);
		return save;
	}
}

/// <summary>
/// Steers the runner as a player would: when an obstacle (or, running forward, an enemy) lies
/// ahead in its lane, it presses left or right toward a lane that is clear at that row.
/// </summary>
public static class Steer
{
	const float AHEAD = 450f;

	/// <summary>Runs frames for at most the given seconds, until the condition holds.</summary>
	public static void Run(Play play, float seconds, Func<bool> until = null)
	{
		PlayerObj player = play.Get<PlayerObj>("Player");
		MapManager map = play.Get<MapManager>("Map");
		int wait = 0;
		for (int frame = (int)(seconds * 60); frame > 0 && (until == null || !until()); frame--) {
			if (wait > 0 || player.GetMode() == 0 || !play.Game.GetPlayeCtrl()) {
				wait--;
				Host.Frame();
				continue;
			}
			int lane = player.GetLane();
			float row = Hazard(play, player, lane, float.MaxValue);
			if (row < float.MaxValue) {
				for (int step = 1; step < Define.MAP_LANE_MAX; step++) {
					int to = Clear(play, player, map, lane - step, row) ? lane - step : Clear(play, player, map, lane + step, row) ? lane + step : -1;
					if (to >= 0) {
						Host.Press(to < lane ? "left" : "right");
						wait = 14;
						break;
					}
				}
			}
			Host.Frame();
		}
	}

	static bool Clear(Play play, PlayerObj player, MapManager map, int lane, float row)
	{
		return lane >= map.GetLaneMin() && lane < map.GetLaneMax() && Hazard(play, player, lane, row + 60f) > row + 60f;
	}

	/// <summary>The distance of the nearest hazard ahead in the lane, up to the limit.</summary>
	static float Hazard(Play play, PlayerObj player, int lane, float limit)
	{
		float p = player.GetCurrentDistance();
		int dir = player.GetMode() > 0 ? 1 : -1;
		float nearest = float.MaxValue;
		foreach (ObstacleChip o in Host.Find("Objects").GetComponentsInChildren<ObstacleChip>()) {
			if (o.GetUse() > 0 && o.GetAlive() > 0 && o.GetTypeIndex() > 0 && o.GetLane() == lane) nearest = Near(nearest, (o.GetCurrentDistance() - p) * dir);
		}
		if (dir > 0) {
			foreach (EnemyObj e in Host.Find("Enemies").GetComponentsInChildren<EnemyObj>()) {
				if (e.GetUse() > 0 && e.GetAlive() > 0 && e.GetLane() == lane) nearest = Near(nearest, e.GetCurrentDistance() - p);
			}
		}
		return nearest <= Math.Min(limit, AHEAD) ? nearest : float.MaxValue;
	}

	static float Near(float nearest, float ahead)
	{
		return ahead > -40f && ahead < nearest ? ahead : nearest;
	}
}
