using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its scene in static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on an empty scene with the game's static state cleared, and starts the game
/// as the example host does.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		EngineHost.Reset();
		Analytics.Events.Clear();
		Ads.IsRectangleBannerShown = true;
		LocalUtil.DebugFlgChecker.IsDebugMode = true;
		Screen.width = 1080;
		Screen.height = 1920;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		ForgetPlayerData();
		SetStatic(typeof(HintTextSettingsList), "hintCountMax", 0);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (Directory.Exists(Application.persistentDataPath)) {
			Directory.Delete(Application.persistentDataPath, true);
		}
	}

	/// <summary>
	/// Drops the loaded player data, as a new run of the game would.
	/// </summary>
	protected static void ForgetPlayerData()
	{
		SetStatic(typeof(GameDataInstance), "instance", null);
	}

	protected static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}

	/// <summary>
	/// The object "SystemScene" with SystemScene and DebugDisplay, then frames until the stage
	/// select is open.
	/// </summary>
	protected static SystemScene StartGame()
	{
		new GameObject("Main Camera").AddComponent<Camera>().orthographicSize = AdjustCamera.DefaultOrthographicSize;
		GameObject go = new GameObject("SystemScene");
		SystemScene sys = go.AddComponent<SystemScene>();
		go.AddComponent<DebugDisplay>();
		Frames(2);
		return sys;
	}

	protected static void Frames(int n)
	{
		for (int i = 0; i < n; i++) {
			EngineHost.Frame();
		}
	}
}
