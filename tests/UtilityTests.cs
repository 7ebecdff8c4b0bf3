/*
 * Tests the game's helper code: stage and scene name rules, keyed lookups in settings lists, the
 * debug overlay and its static log, the calendar-day check, random ranges, path and extension
 * string helpers, and the camera fit. Each test inherits GameTest, so it starts on an empty scene
 * with debug mode on, a 1080x1920 screen and its own temporary data folder. Engine work happens
 * only inside Frames, which advances the shared engine host. Private static fields that survive
 * between tests are reset or read through reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LocalExt;
using UnityEngine;
using Xunit;

public class UtilityTests : GameTest
{
	[Fact]
	public void StageNamesGiveNumbersAndNextNames()
	{
		// Stage numbers are zero-based: "stage003" gives 2, and 2 maps back to "stage003". The
		// next name keeps three digits.
		Assert.Equal(2, AppHelper.GetStageNoFromStageName("stage003"));
		Assert.Equal("stage004", AppHelper.GetNextStageName("stage003"));
		Assert.Equal("stage003", AppHelper.GetStageNameFromStageNo(2));
	}

	[Theory]
	[InlineData("stgSelect", true, false, false, false, true)]
	[InlineData("stgselect", true, false, false, false, true)]
	[InlineData("4viewer", false, true, false, false, true)]
	[InlineData("DebugScene", false, false, false, false, true)]
	[InlineData("Title", false, false, true, false, false)]
	[InlineData("title", false, false, true, false, false)]
	[InlineData("stage003", false, false, false, true, false)]
	[InlineData("Stage", false, false, false, true, false)]
	public void SceneKindsAreToldApart(string name, bool select, bool viewer, bool title, bool stage, bool resource)
	{
		// All five flags are compared as one array. The rows show select and title names match in
		// any case, a bare "Stage" counts as a stage, and resource scenes are select, viewer and
		// debug scenes but not title or stage ones.
		Assert.Equal(new[] { select, viewer, title, stage, resource }, new[] {
			AppHelper.GetIsStageSelect(name), AppHelper.GetIs4komaView(name), AppHelper.GetIsTitle(name),
			AppHelper.GetIsStage(name), AppHelper.GetIsResourceScene(name) });
	}

	[Fact]
	public void NamesWithoutNumberGiveNoStage()
	{
		// A name with no stage number yields -1. The name helpers then answer with an empty string
		// rather than throwing.
		Assert.Equal(-1, AppHelper.GetStageNoFromStageName("stgSelect"));
		Assert.Equal(string.Empty, AppHelper.GetNextStageName("Title"));
		Assert.Equal(string.Empty, AppHelper.GetStageNameFromStageNo(-1));
	}

	[Fact]
	public void GameLoadsSettingsThatLookUpByKey()
	{
		// Two frames let the system scene load its settings lists. The base constructor sets the
		// static hint count maximum to 0 before the game starts.
		SystemScene sys = StartGame();
		Assert.Equal("Go back one koma.", sys.HintTextSettingsListProp.GetData("stage001", 2).Text);
		Assert.Equal(3, sys.HintTextSettingsListProp.GetHintCountMax());
		Assert.Equal(2, sys.SsaeSettingsListProp.GetData("stage001", "stage001_koma2").Koma);
		Assert.Equal("stage_select_page1", sys.StageSelectResourceSettingsListProp.GetData(1).TextureName);
		Assert.Equal(3, sys.YonkomaViewerResourceSettingsListProp.GetData("stage004").StartKoma);
		Assert.Equal("I failed stage003...", sys.TwitterTextListProp.GetData("stage003").TextFailed);
	}

	[Fact]
	public void MissingKeysGiveNullAndDuplicatesKeepTheFirst()
	{
		HintTextSettingsList hint = new HintTextSettingsList();
		hint.Data.Add(new HintTextSettings { HintNo = 4, StageName = "s", Text = "a" });
		hint.Data.Add(new HintTextSettings { HintNo = 4, StageName = "s", Text = "b" });
		hint.Data.Add(new HintTextSettings { HintNo = 1, StageName = "s" });
		// Lookups return the first matching entry, so the duplicate hint 4 with text "b" is never
		// reached.
		Assert.Equal("a", hint.GetData("s", 4).Text);
		Assert.Null(hint.GetData("s", 2));
		Assert.Null(hint.GetData("t", 1));
		// The entries are hint numbers 4, 4 and 1, and the result is 5. So the value is the
		// highest hint number plus one, not the count of entries.
		Assert.Equal(5, hint.GetHintCountMax());

		SsaeSettingsList ssae = new SsaeSettingsList();
		ssae.Data.Add(new SsaeSettings { StageName = "s", Name = "n", Koma = 1 });
		ssae.Data.Add(new SsaeSettings { StageName = "s", Name = "n", Koma = 2 });
		Assert.Equal(1, ssae.GetData("s", "n").Koma);
		// The key is stage then name, so swapping the arguments finds nothing.
		Assert.Null(ssae.GetData("n", "s"));

		StageSelectResourceSettingsList page = new StageSelectResourceSettingsList();
		page.Data.Add(new StageSelectResourceSettings { Page = 1, TextureName = "a" });
		page.Data.Add(new StageSelectResourceSettings { Page = 1, TextureName = "b" });
		Assert.Equal("a", page.GetData(1).TextureName);
		Assert.Null(page.GetData(0));

		YonkomaViewerResourceSettingsList view = new YonkomaViewerResourceSettingsList();
		view.Data.Add(new YonkomaViewerResourceSettings { StageName = "s", KomaNum = 1 });
		view.Data.Add(new YonkomaViewerResourceSettings { StageName = "s", KomaNum = 2 });
		Assert.Equal(1, view.GetData("s").KomaNum);
		Assert.Null(view.GetData("t"));

		TwitterTextList tw = new TwitterTextList();
		tw.Data.Add(new TwitterText { No = 1, StageName = "s" });
		tw.Data.Add(new TwitterText { No = 2, StageName = "s" });
		Assert.Equal(1, tw.GetData("s").No);
		Assert.Null(tw.GetData("t"));
	}

	[Fact]
	public void OverlayShowsMemoryAndStrings()
	{
		// The overlay works without a SystemScene. One frame draws it, and its text is read back
		// from GUI.LastLabel.
		DebugDisplay d = new GameObject("dbg").AddComponent<DebugDisplay>();
		d.AddDisplayString("s", "2");
		d.AddDisplayCommonString("c", "1");
		Frames(1);
		// The header has two memory lines, mono and total, each in the form "used/total
		// kb(percent) max", then a "\n\r\n" separator. The percent pattern accepts either decimal
		// mark.
		Assert.Matches(@"^mono:\d+/\d+ kb\([\d.,]+%\)  max:\d+\ntotal:\d+/\d+ kb\([\d.,]+%\)  max:\d+\n\r\n", GUI.LastLabel);
		// Common strings come before scene strings even though the scene string was added first.
		// Each entry is written as "[tag] value\r\n".
		Assert.EndsWith("\n\r\n[c] 1\r\n[s] 2\r\n", GUI.LastLabel);
	}

	[Fact]
	public void OverlayReplacesTagsClearsSceneStringsAndHides()
	{
		DebugDisplay d = new GameObject("dbg").AddComponent<DebugDisplay>();
		d.AddDisplayCommonString("c", "1");
		d.AddDisplayString("s", "2");
		d.AddDisplayString("t", "4");
		d.AddDisplayString("s", "3");
		d.AddDisplayCommonString("c", "5");
		Frames(1);
		// Adding a tag again replaces its value: "s" shows 3 and "c" shows 5, and "s" still comes
		// before "t".
		Assert.EndsWith("\n\r\n[c] 5\r\n[s] 3\r\n[t] 4\r\n", GUI.LastLabel);
		// Clear drops only scene strings. Common strings stay.
		d.Clear();
		Frames(1);
		Assert.EndsWith("\n\r\n[c] 5\r\n", GUI.LastLabel);
		// Nothing is drawn when the overlay's own flag is off. Nothing is drawn either when global
		// debug mode is off, even with the flag back on.
		d.isDebugDisplay = false;
		Frames(1);
		Assert.Null(GUI.LastLabel);
		d.isDebugDisplay = true;
		LocalUtil.DebugFlgChecker.IsDebugMode = false;
		Frames(1);
		Assert.Null(GUI.LastLabel);
	}

	static string Log()
	{
		return typeof(DebugDisplay).GetField("log", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null).ToString();
	}

	[Fact]
	public void StartLogsTheActivityOnce()
	{
		// The log is static and is not reset by the base constructor, so the test clears it before
		// building the overlay.
		SetStatic(typeof(DebugDisplay), "log", null);
		new GameObject("dbg").AddComponent<DebugDisplay>();
		Frames(2);
		Assert.Matches("^currentActivity@[0-9a-f]+\n$", Log());
	}

	[Fact]
	public void LogPutsNewestFirstAndKeepsTheNewest2048()
	{
		SetStatic(typeof(DebugDisplay), "log", null);
		// Newest messages go first, each followed by "\n". Here that is "new\n" (4), 3000 x's plus
		// "\n" (3001) and "old\n" (4), which is 3009 characters. Cutting to 2048 drops "old" and
		// part of the x's.
		DebugDisplay.PrintMessage("old");
		DebugDisplay.PrintMessage(new string('x', 3000));
		DebugDisplay.PrintMessage("new");
		Assert.Equal(2048, Log().Length);
		Assert.StartsWith("new\nxxx", Log());
	}

	[Fact]
	public void AnimationUserDataIsLoggedOnce()
	{
		Script_SpriteStudio_DataAnimation.AnimationParts Part(params string[] texts)
		{
			Script_SpriteStudio_DataAnimation.AnimationParts p = new Script_SpriteStudio_DataAnimation.AnimationParts();
			p.UserData.ListValue = texts.Select(t => new Script_SpriteStudio_DataAnimation.UserDataValue { Text = t }).ToArray();
			return p;
		}
		Script_SpriteStudio_DataAnimation anim = new Script_SpriteStudio_DataAnimation { name = "a" };
		// Only non-empty user data is printed, so the first part's empty first entry gives no
		// output. The messages count parts and entries from 1.
		anim.ListDataAnimation = new[] { new Script_SpriteStudio_DataAnimation.Animation { ListAnimationParts = new[] { Part("", "hi"), Part("yo") } } };
		DebugDisplay d = new GameObject("dbg").AddComponent<DebugDisplay>();
		d.DebugCheckAnimation = anim;
		// Console output is captured for the assertion, and restored in finally so later tests
		// still write to the real console.
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try {
			// The output is compared exactly after three frames, so each line is printed only
			// once.
			Frames(3);
		} finally {
			Console.SetOut(old);
		}
		string nl = Environment.NewLine;
		Assert.Equal("aの1番目のパーツの2個目のユーザーデータ" + nl + "hi" + nl + "aの2番目のパーツの1個目のユーザーデータ" + nl + "yo" + nl, w.ToString());
	}

	/// <summary>
	/// Turns a date and hour into seconds since DateTimeUtil.BaseDateTime, the form that
	/// CheckFuture takes.
	/// </summary>
	static long Sec(int y, int m, int d, int h)
	{
		return (long)(new DateTime(y, m, d, h, 0, 0) - DateTimeUtil.BaseDateTime).TotalSeconds;
	}

	[Fact]
	public void DailyCheckSeesANewDay()
	{
		long now = DateTimeUtil.CurrentTimeLong();
		Assert.False(DateTimeUtil.CheckFuture(now, now));
		Assert.True(DateTimeUtil.CheckFuture(now - 86400, now));
	}

	[Theory]
	[InlineData(2011, 3, 1, 0, 2011, 3, 1, 23, false)]
	[InlineData(2011, 3, 1, 23, 2011, 3, 2, 0, true)]
	[InlineData(2011, 3, 2, 0, 2011, 3, 1, 23, false)]
	[InlineData(2010, 12, 31, 23, 2011, 1, 1, 0, true)]
	public void DailyCheckComparesCalendarDays(int y1, int m1, int d1, int h1, int y2, int m2, int d2, int h2, bool newer)
	{
		// CheckFuture compares calendar days, not elapsed time. 00:00 to 23:00 on the same day is
		// false, and 23:00 to the next day's 00:00 is true. A later first argument is false, and a
		// year boundary still counts as a new day.
		Assert.Equal(newer, DateTimeUtil.CheckFuture(Sec(y1, m1, d1, h1), Sec(y2, m2, d2, h2)));
	}

	[Fact]
	public void DiceGivesEveryFaceAndNoOther()
	{
		HashSet<int> seen = new HashSet<int>();
		for (int i = 0; i < 3000; i++) {
			// 3000 rolls must show exactly the values 1 to 6, so the die is one-based and
			// inclusive.
			seen.Add(RandomUtil.GetMTRandomDX(6));
		}
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, seen.OrderBy(x => x));
	}

	[Fact]
	public void RandomRangesKeepTheirBounds()
	{
		HashSet<int> seen = new HashSet<int>();
		for (int i = 0; i < 3000; i++) {
			// GetMTRandomInt(3) yields 0 to 2, so it is zero-based and excludes its bound.
			seen.Add(RandomUtil.GetMTRandomInt(3));
			// A percent chance of 100 always passes and 0 never does.
			Assert.True(RandomUtil.CheckMTRandomD100(100));
			Assert.False(RandomUtil.CheckMTRandomD100(0));
			double r = RandomUtil.GetMTRandom();
			Assert.True(r >= 0 && r < 1);
		}
		Assert.Equal(new[] { 0, 1, 2 }, seen.OrderBy(x => x));
	}

	[Fact]
	public void StringHelpersHandlePathsAndExtensions()
	{
		Assert.Equal(42, "42".ToInt());
		Assert.True("a/b.png".IsExt("png"));
		Assert.Equal("a/b", "a/b.png".NameRemovedExt());
		Assert.Equal("a/b", "a".AddPath("b"));
		Assert.Equal("a/b.jpg", "a/b.png".ReplaceExt("jpg"));
		Assert.Equal("file:///a", "/a".ToFileProtocol());
	}

	[Fact]
	public void StringHelpersKeepTheirEdgeRules()
	{
		// Non-numeric text throws FormatException rather than returning a default.
		Assert.Throws<FormatException>(() => "x1".ToInt());
		// Extension checks ignore case and need a dot, so "apng" is not a png.
		Assert.True("A.PNG".IsExt("Png"));
		Assert.False("apng".IsExt("png"));
		// Only the last extension is removed, and a name with no dot comes back unchanged.
		Assert.Equal("a.b", "a.b.c".NameRemovedExt());
		Assert.Equal("ab", "ab".NameRemovedExt());
		// A trailing slash is not doubled. ReplaceExt accepts the new extension with or without
		// its dot, and adds one when the name has none.
		Assert.Equal("a/b", "a/".AddPath("b"));
		Assert.Equal("a.jpg", "a.png".ReplaceExt(".jpg"));
		Assert.Equal("a.jpg", "a".ReplaceExt("jpg"));
		Assert.Equal("file:///a", "file:///a".ToFileProtocol());
	}

	[Fact]
	public void CameraKeepsTheDesignWidthOnATallScreen()
	{
		GameObject go = new GameObject("Main Camera");
		Camera cam = go.AddComponent<Camera>();
		cam.orthographicSize = 403f;
		go.AddComponent<AdjustCamera>().c = cam;
		Frames(2);
		// With size 403, 403*640/806 is 320, half of a 640-wide view. Dividing by the 1080/1920
		// screen aspect gives about 568.89, which keeps that width visible on the tall screen.
		Assert.Equal(403.0 * (640.0 / 806.0) / (1080.0 / 1920.0), cam.orthographicSize, 0.01);
	}
}
