// Stand-in for the Google Play Games sign-in/leaderboard plug-in (through Social) and for the
// Android Java bridge: sign-in answers after half a second, scores are kept in memory, and
// every call prints what it would do.
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Activate()
		{
			UnityEngine.Host.Log("[play games] activated");
			return new PlayGamesPlatform();
		}
	}
}

namespace UnityEngine
{
	public class LocalUser
	{
		/// <summary>Signs a local player in, answering 30 frames later; false when Social.refuse is set.</summary>
		public void Authenticate(Action<bool> callback)
		{
			Host.Later(30, () => {
				Host.Log("[play games] sign-in " + (Social.refuse ? "refused" : "ok"));
				callback(!Social.refuse);
			});
		}
	}

	public static class Social
	{
		/// <summary>Set by a test to make sign-in fail.</summary>
		public static bool refuse;
		public static readonly Dictionary<string, long> best = new Dictionary<string, long>();

		public static LocalUser localUser { get { return new LocalUser(); } }

		/// <summary>Keeps the best score per leaderboard and answers true.</summary>
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			long old;
			if (!best.TryGetValue(board, out old) || score > old) best[board] = score;
			Host.Log("[play games] score " + score + " reported to " + board);
			callback(true);
		}

		public static void ShowLeaderboardUI()
		{
			Host.Log("[play games] leaderboard" + (best.Count == 0 ? ": no scores" : ""));
			foreach (KeyValuePair<string, long> b in best) Host.Log("[play games]   " + b.Key + " " + b.Value);
		}
	}

	public class AndroidJavaObject
	{
		protected string m_text;

		protected AndroidJavaObject() { }

		public AndroidJavaObject(string className, params object[] args)
		{
			m_text = "new " + className + "(" + string.Join(", ", args) + ")";
		}

		public void Call(string methodName, params object[] args)
		{
			Host.Log("[android] " + m_text + "." + methodName + "(" + string.Join(", ", args) + ")");
		}

		public override string ToString() { return m_text; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { m_text = className; }

		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
		{
			return (T)(AndroidJavaObject)new AndroidJavaClass(m_text + "." + fieldName);
		}
	}
}
