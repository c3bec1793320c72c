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

	/// <summary>From launch to the running stage 1 (through the tutorial on a first play).</summary>
	public void EnterStage()
	{
		Do("wait 1", "press play", "wait 1", "press go", "wait 1");
		if (Get<ScoresManager>("Scores") != null && Show("Scores").Count > 0) {
			Do("press tutorial", "wait 0.5", "press tutorial", "wait 0.5", "press tutorial", "wait 1");
		}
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
