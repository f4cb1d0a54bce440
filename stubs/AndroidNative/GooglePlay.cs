// Stand-in for Stan's Android Native Google Play services: sign-in makes a local player named after
// this machine's user, leaderboards keep each board's best, achievements what was unlocked, saved
// games keep snapshots by name in a file that the host names, apart from the device's PlayerPrefs.
// Every answer comes back through the plug-in's events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public class GooglePlayerTemplate
{
	public string name;
	public bool hasIconImage;
	public string iconImageUrl = string.Empty;
}

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
	public static Action ActionPlayerConnected = delegate { };
	public static Action ActionPlayerDisconnected = delegate { };
	static GPConnectionState state;

	public static GPConnectionState State { get { return state; } }

	internal static void ResetState()
	{
		state = GPConnectionState.STATE_DISCONNECTED;
		ActionPlayerConnected = delegate { };
		ActionPlayerDisconnected = delegate { };
	}

	// The service answers on a later frame, as the plug-in's connect does.
	public void Connect()
	{
		// Here sign-in always succeeds, with no account picker or consent screen, and a second
		// Connect while connected does nothing. The real service can fail, or the player can
		// cancel it.
		Engine.Later(() =>
		{
			if (state == GPConnectionState.STATE_CONNECTED) return;
			state = GPConnectionState.STATE_CONNECTED;
			GooglePlayManager.Instance.player = new GooglePlayerTemplate { name = Environment.UserName };
			Debug.Log("[Google Play] signed in as " + Environment.UserName);
			ActionPlayerConnected();
		});
	}
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
	public GooglePlayerTemplate player;
	readonly SortedDictionary<string, long> boards = new SortedDictionary<string, long>();
	readonly List<string> achievements = new List<string>();

	/// <summary>
	/// This stub ignores scoreTag. Google Play Games stores the tag with the score.
	/// </summary>
	public void SubmitScoreById(string leaderboardId, long score, string scoreTag)
	{
		if (!boards.TryGetValue(leaderboardId, out long best) || score > best) boards[leaderboardId] = score;
		Debug.Log("[Google Play] score " + score + " sent to " + leaderboardId);
	}

	public void ShowLeaderBoardsUI()
	{
		Debug.Log("[Google Play] leaderboards:");
		foreach (KeyValuePair<string, long> b in boards) Debug.Log("  " + b.Key + ": " + b.Value);
	}

	public void UnlockAchievementById(string achievementId)
	{
		if (!achievements.Contains(achievementId)) achievements.Add(achievementId);
		Debug.Log("[Google Play] achievement unlocked: " + achievementId);
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("[Google Play] achievements: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements)));
	}
}

public class GooglePlayResult
{
	readonly bool succeeded;

	public GooglePlayResult(bool succeeded) { this.succeeded = succeeded; }

	public bool IsSucceeded { get { return succeeded; } }
}

public class GP_Snapshot
{
	public string stringData;
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
	public GP_Snapshot Snapshot;

	public GP_SpanshotLoadResult(bool succeeded, GP_Snapshot snapshot) : base(succeeded) { Snapshot = snapshot; }
}

public class GP_SnapshotMeta
{
	public string Title;
}

public class GooglePlaySavedGamesManager : SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>
{
	public static Action<GP_SpanshotLoadResult> ActionGameSaveResult = delegate { };
	public static Action<GooglePlayResult> ActionAvailableGameSavesLoaded = delegate { };
	public static Action<GP_SpanshotLoadResult> ActionGameSaveLoaded = delegate { };
	// Newest first, as the plug-in lists them.
	static List<KeyValuePair<string, string>> saves = new List<KeyValuePair<string, string>>();
	public List<GP_SnapshotMeta> AvailableGameSaves = new List<GP_SnapshotMeta>();
	// Where the service keeps the snapshots between runs; none keeps them for this run only.
	public static string SavesFile;

	static void Fetch()
	{
		if (SavesFile != null && File.Exists(SavesFile)) saves = JsonSerializer.Deserialize<List<KeyValuePair<string, string>>>(File.ReadAllText(SavesFile));
	}

	internal static void ResetState()
	{
		saves.Clear();
		SavesFile = null;
		ActionGameSaveResult = delegate { };
		ActionAvailableGameSavesLoaded = delegate { };
		ActionGameSaveLoaded = delegate { };
	}

	/// <summary>
	/// Here the description, cover image and played time are dropped, and only the name and data
	/// are kept. Google Play Games stores those three in the snapshot's metadata.
	/// </summary>
	public void CreateNewSnapshot(string name, string description, Texture2D image, string data, long playedTime)
	{
		Fetch();
		saves.RemoveAll(s => s.Key == name);
		saves.Insert(0, new KeyValuePair<string, string>(name, data));
		if (SavesFile != null) File.WriteAllText(SavesFile, JsonSerializer.Serialize(saves));
		Debug.Log("[Google Play] game saved as " + name + ": " + data);
		ActionGameSaveResult(new GP_SpanshotLoadResult(true, new GP_Snapshot { stringData = data }));
	}

	public void LoadAvailableSavedGames()
	{
		Fetch();
		AvailableGameSaves = new List<GP_SnapshotMeta>();
		foreach (KeyValuePair<string, string> s in saves) AvailableGameSaves.Add(new GP_SnapshotMeta { Title = s.Key });
		ActionAvailableGameSavesLoaded(new GooglePlayResult(true));
	}

	public void LoadSpanshotByName(string name)
	{
		foreach (KeyValuePair<string, string> s in saves)
		{
			if (s.Key != name) continue;
			Debug.Log("[Google Play] game loaded from " + name);
			ActionGameSaveLoaded(new GP_SpanshotLoadResult(true, new GP_Snapshot { stringData = s.Value }));
			return;
		}
		ActionGameSaveLoaded(new GP_SpanshotLoadResult(false, null));
	}
}
