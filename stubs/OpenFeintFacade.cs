// Stand-in for the OpenFeint sign-in and social service and its engine plugin (OpenFeintFacade), which can't be had: keeps what it is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum OpenFeintOrientation
{
	OPENFEINT_LANDSCAPE_ORIENTATION,
}

/// <summary>
/// The service is one per device, so its state is static and shared by every facade. The player
/// signs in through the service's own screens, which a test stands for by setting userLoggedIn.
/// </summary>
public class OpenFeintFacade : IDisposable
{
	public static bool userLoggedIn;
	/// <summary>App name, key, secret, ID and orientation given to Init; null before Init.</summary>
	public static object[] initSettings;
	/// <summary>The achievements the service knows, as its Java side gives them.</summary>
	public static readonly List<Achievement> achievements = new List<Achievement>();
	/// <summary>The best score sent per leaderboard ID.</summary>
	public static readonly Dictionary<string, long> highScores = new Dictionary<string, long>();

	/// <summary>An achievement as the service's Java object shows it.</summary>
	public class Achievement
	{
		public string title;
		public bool isUnlocked;
		public float percentComplete;
		private readonly string _resourceID;

		public Achievement(string resourceID, string title)
		{
			_resourceID = resourceID;
			this.title = title;
		}

		public string resourceID()
		{
			return _resourceID;
		}
	}

	/// <summary>The java.util.List that the Java bridge hands back.</summary>
	public class JavaList
	{
		private readonly List<Achievement> _items;

		public JavaList(List<Achievement> items)
		{
			_items = items;
		}

		public int size()
		{
			return _items.Count;
		}

		public Achievement get(int index)
		{
			return _items[index];
		}
	}

	public bool isUserLoggedIn()
	{
		return userLoggedIn;
	}

	public bool isInitialized()
	{
		return initSettings != null;
	}

	public void Init(string appName, string key, string secret, string id, OpenFeintOrientation orientation)
	{
		initSettings = new object[] { appName, key, secret, id, orientation };
	}

	/// <summary>Progress only grows; 100 unlocks. Ignored while nobody is signed in.</summary>
	public void UpdateAchievement(int id, float percent, bool showNotification)
	{
		if (!userLoggedIn)
		{
			return;
		}
		string resourceID = id.ToString();
		Achievement achievement = achievements.Find(a => a.resourceID() == resourceID);
		if (achievement == null)
		{
			achievement = new Achievement(resourceID, null);
			achievements.Add(achievement);
		}
		achievement.percentComplete = Math.Max(achievement.percentComplete, percent);
		achievement.isUnlocked = achievement.percentComplete >= 100;
	}

	public void SubmitHighScore(long score, string displayText, string leaderboardID, bool silently)
	{
		if (!userLoggedIn)
		{
			return;
		}
		long best;
		if (!highScores.TryGetValue(leaderboardID, out best) || score > best)
		{
			highScores[leaderboardID] = score;
		}
	}

	/// <summary>Null while nobody is signed in, as the service gives nothing then.</summary>
	public AndroidJavaObject GetAchievements()
	{
		if (!userLoggedIn)
		{
			return null;
		}
		return new AndroidJavaObject(new JavaList(new List<Achievement>(achievements)));
	}

	public void LaunchAchievements()
	{
		Debug.Log("OpenFeint: LaunchAchievements");
	}

	public void LaunchLeaderboards()
	{
		Debug.Log("OpenFeint: LaunchLeaderboards");
	}

	public void LaunchDashboardWithLeaderboardID(string leaderboardID)
	{
		Debug.Log("OpenFeint: LaunchDashboardWithLeaderboardID " + leaderboardID);
	}

	public void Dispose()
	{
	}
}
