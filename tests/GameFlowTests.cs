/*
 * Drives the game from start-up through player data, the stage select screen, comics and the move
 * from koma to koma inside a stage. Each test starts the game through the base class, then changes
 * user data or calls scene methods and advances frames. After that it reads back objects by name,
 * part visibility, the debug text in GUI.LastLabel and the recorded analytics events. A new scene
 * is checked only after Frames has run, so each ChangeScene is followed by one or two frames
 * before its asserts.
 */
using System.IO;
using System.Linq;
using LocalExt;
using UnityEngine;
using Xunit;

public class GameFlowTests : GameTest
{
	static UserData.StageState[] States
	{
		get { return AppHelper.GetUserData().GetStageStateList(); }
	}

	static Script_SpriteStudio_Root Ssae(string name)
	{
		return GameObject.Find(name).GetComponent<Script_SpriteStudio_Root>();
	}

	static bool Shown(string ssae, string part)
	{
		// GetGameObjectFromChildren gives null for a missing part, so asking about a part that
		// does not exist fails with a null reference rather than returning false.
		return GameObject.Find(ssae).transform.GetGameObjectFromChildren(part).activeSelf;
	}

	static bool Active(string name)
	{
		// The cursor tests use this to see whether a cursor is shown, by whether Find still
		// returns it.
		return GameObject.Find(name) != null;
	}

	static StgSelectScene StageSelect()
	{
		return GameObject.Find("stgSelect").GetComponent<StgSelectScene>();
	}

	static GameScene OpenStage(SystemScene sys, string name)
	{
		sys.ChangeScene(name);
		Frames(1);
		return GameObject.Find(name).GetComponent<GameScene>();
	}

	[Fact]
	public void StartLoadsEverySettingOnce()
	{
		SystemScene sys = StartGame();
		Assert.True(sys.IsAssetLoaded);
		Assert.Equal(6, sys.GetStageNum());
		Assert.All(new object[] { sys.SsaeSettingsListProp, sys.YonkomaViewerResourceSettingsListProp, sys.StageSelectResourceSettingsListProp,
			sys.HintTextSettingsListProp, sys.TwitterTextListProp }, Assert.NotNull);

		// While IsAssetLoaded is still true, a second loader must skip loading, so the cleared
		// Twitter list stays null. Once the flag is cleared it loads again, and Unload resets the
		// flag.
		sys.TwitterTextListProp = null;
		var loader = new GameDataLoader();
		loader.StartLoading(sys);
		Assert.Null(sys.TwitterTextListProp);

		sys.IsAssetLoaded = false;
		loader.StartLoading(sys);
		Assert.NotNull(sys.TwitterTextListProp);
		loader.Unload();
		Assert.False(sys.IsAssetLoaded);
	}

	[Fact]
	public void NewPlayerDataUnlocksTheFirstStageAndItsFirstHints()
	{
		StartGame();
		// Six stages: the first is Unlock, the next five are Lock, and the slot after them is
		// None.
		Assert.Equal(new[] { UserData.StageState.Unlock, UserData.StageState.Lock, UserData.StageState.Lock,
			UserData.StageState.Lock, UserData.StageState.Lock, UserData.StageState.Lock, UserData.StageState.None },
			States.Take(7));
		var hints = AppHelper.GetUserData().HintDataList;
		// The hint list is sized to StageNumMax, not to the six stages. Stage 1 has three hints,
		// stage 4 has two and stage 3 has none; each first hint is Lock and the others are Hide.
		Assert.Equal(UserData.StageNumMax, hints.Count);
		Assert.Equal(new[] { UserData.HintState.Lock, UserData.HintState.Hide, UserData.HintState.Hide }, hints[0].hintState);
		Assert.Equal(new[] { UserData.HintState.Lock, UserData.HintState.Hide, UserData.HintState.None }, hints[3].hintState);
		Assert.Equal(new[] { UserData.HintState.None, UserData.HintState.None, UserData.HintState.None }, hints[2].hintState);
	}

	[Fact]
	public void SavedDataComesBackOnTheNextStart()
	{
		StartGame();
		UserData ud = AppHelper.GetUserData();
		ud.StageClear("stage001");
		ud.TutoKomaMovePrev = true;
		ud.SoundOnFlg = false;
		ud.HintDataList[0].hintState[1] = UserData.HintState.Unlock;
		// States[4] is saved as None, yet the next start is expected to read it back as Lock.
		States[4] = UserData.StageState.None;
		GameDataInstance.TryLoad().Save();

		// Resetting the engine and dropping the cached player data makes the next StartGame read
		// the file just saved.
		EngineHost.Reset();
		ForgetPlayerData();
		StartGame();
		ud = AppHelper.GetUserData();
		Assert.Equal(new[] { UserData.StageState.Clear, UserData.StageState.Unlock, UserData.StageState.Lock,
			UserData.StageState.Lock, UserData.StageState.Lock }, States.Take(5));
		Assert.Equal(1, ud.ClearStageNum);
		Assert.True(ud.TutoKomaMovePrev);
		Assert.False(ud.SoundOnFlg);
		Assert.False(ud.TutoStart);
		Assert.Equal(UserData.HintState.Unlock, ud.HintDataList[0].hintState[1]);
	}

	[Fact]
	public void SaveOfAnotherVersionIsReplacedByNewData()
	{
		// The save file holds nothing but an int 2 followed by a long 0. Start-up must replace it
		// with new data: stage 1 Unlock, stage 6 Lock and a full hint list.
		var bs = new ByteStorage();
		bs.Store(2);
		bs.Store(0L);
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "userdata.dat"), bs.ToArray());
		StartGame();
		Assert.Equal(UserData.StageState.Unlock, States[0]);
		Assert.Equal(UserData.StageState.Lock, States[5]);
		Assert.Equal(UserData.StageNumMax, AppHelper.GetUserData().HintDataList.Count);
	}

	[Fact]
	public void ClearingAStageUnlocksTheNextAndReportsTheCount()
	{
		StartGame();
		UserData ud = AppHelper.GetUserData();
		// ClearStageNum follows the highest stage cleared: it becomes 2 here although stage001 is
		// not clear. One user-property event is logged.
		ud.StageClear("stage002");
		Assert.Equal(UserData.StageState.Clear, States[1]);
		Assert.Equal(UserData.StageState.Unlock, States[2]);
		Assert.Equal(2, ud.ClearStageNum);
		Assert.Equal(new[] { "user property complete_stage=2" }, Analytics.Events);

		// Clearing stage003 raises the count to 3 and logs a second event. Clearing stage002 and
		// stage001 afterwards adds no event, and clearing stage001 must not turn the cleared
		// stage002 back to Unlock.
		ud.StageClear("stage003");
		ud.StageClear("stage002");
		Assert.Equal(UserData.StageState.Clear, States[2]);
		ud.StageClear("stage001");
		Assert.Equal(UserData.StageState.Clear, States[1]);
		Assert.Equal(3, ud.ClearStageNum);
		Assert.Equal(2, Analytics.Events.Count);

		// stage006 is the last of the six stages, so clearing it must leave the None slot after it
		// untouched.
		ud.StageClear("stage006");
		Assert.Equal(UserData.StageState.None, States[6]);
	}

	[Fact]
	public void StageSelectShowsThePageAndTheStageStates()
	{
		SystemScene sys = StartGame();
		AppHelper.GetUserData().StageClear("stage001");
		AppHelper.GetUserData().StageClear("stage002");
		Frames(1);
		foreach (string side in new[] { "stage_select_left", "stage_select_right" }) {
			Assert.Equal("stage_select_page0", Ssae(side).TextureTable[2].name);
			// Stage 1 is clear and stage 3 is unlocked, so both their locks are hidden; stage 4
			// shows both its lock and its thumbnail. Only stage 1's comic button is on, and stage
			// 2's is not, although stage 2 is clear.
			Assert.False(Shown(side, "stage_lock_1"));
			Assert.False(Shown(side, "stage_lock_3"));
			Assert.True(Shown(side, "stage_lock_4"));
			Assert.True(Shown(side, "thumb_stage_04"));
			Assert.True(Shown(side, "bt_4koma_1_on"));
			Assert.False(Shown(side, "bt_4koma_1_off"));
			Assert.False(Shown(side, "bt_4koma_2_on"));
		}
		// LastLabel keeps only the last label drawn, so the page and stage-state text must all be
		// in that one label.
		Assert.Contains("[stgSelect_page] 0", GUI.LastLabel);
		Assert.Contains("[stgSelect_stage2] Unlock", GUI.LastLabel);
		Assert.Contains("[stgSelect_stage3] Lock", GUI.LastLabel);
		Assert.False(Ads.IsRectangleBannerShown);

		OpenStage(sys, "stage001");
		sys.ChangeScene("stgSelect");
		Frames(2);
		// Returning from a stage must remove the stage object and leave a single
		// stage_select_left, not add a second copy.
		Assert.Null(GameObject.Find("stage001"));
		Assert.Single(GameObject.Find("stgSelect").transform.GetGameObjectsFromChildren("stage_select_left"));
		Assert.True(Shown("stage_select_left", "bt_4koma_1_on"));
		Assert.Contains("[stgSelect_stageNumPerPage] 4", GUI.LastLabel);
	}

	[Fact]
	public void PagingRedrawsTheStagesAndTheCursors()
	{
		StartGame();
		AppHelper.GetUserData().StageClear("stage001");
		AppHelper.GetUserData().StageClear("stage002");
		AppHelper.GetUserData().StageClear("stage003");
		Frames(1);
		Assert.True(Shown("stage_select_left", "bt_4koma_3_on"));
		StgSelectScene scene = StageSelect();
		// Bare cursor objects are handed to the scene so that UpdateCursorDisp's choice can be
		// read from activeSelf: only the right cursor shows on page 0, and only the left one on
		// page 1.
		var cursorR = new GameObject("cursorR").AddComponent<Script_SpriteStudio_Root>();
		var cursorL = new GameObject("cursorL").AddComponent<Script_SpriteStudio_Root>();
		scene.SetCursorR(cursorR);
		scene.SetCursorL(cursorL);
		scene.UpdateCursorDisp();
		Assert.True(cursorR.gameObject.activeSelf);
		Assert.False(cursorL.gameObject.activeSelf);

		scene.NextPage();
		scene.UpdateCursorDisp();
		Frames(1);
		Assert.False(cursorR.gameObject.activeSelf);
		Assert.True(cursorL.gameObject.activeSelf);
		Assert.Equal("stage_select_page1", Ssae("stage_select_right").TextureTable[2].name);
		// On page 1 the left object's first slot is shown and locked. Its third slot's thumbnail,
		// lock and comic buttons, and its fourth comic button, are all hidden.
		Assert.True(Shown("stage_select_left", "thumb_stage_01"));
		Assert.True(Shown("stage_select_left", "stage_lock_1"));
		foreach (string part in new[] { "thumb_stage_03", "stage_lock_3", "bt_4koma_3_on", "bt_4koma_3_off", "bt_4koma_4_on" }) {
			Assert.False(Shown("stage_select_left", part));
		}
		Assert.Contains("[stgSelect_page] 1", GUI.LastLabel);

		// Two PrevPage calls from page 1 stop at page 0.
		scene.PrevPage();
		scene.PrevPage();
		Frames(1);
		Assert.Contains("[stgSelect_page] 0", GUI.LastLabel);
		Assert.True(Shown("stage_select_left", "thumb_stage_03"));
	}

	[Fact]
	public void ChoosingAnUnlockedStageOpensIt()
	{
		SystemScene sys = StartGame();
		StgSelectScene scene = StageSelect();
		// The index is the slot on the current page, so on page 0 slot 1 is stage002, which is
		// locked and refused. Slot 0 opens, and a second choice made before the frame runs is
		// refused too.
		Assert.False(scene.ChangeSceneFromStageSelect(1, false));
		Assert.True(scene.ChangeSceneFromStageSelect(0, false));
		Assert.False(scene.ChangeSceneFromStageSelect(0, false));
		Frames(1);
		Assert.Equal("stage001", sys.CurrentSceneName);
		Assert.Null(GameObject.Find("stgSelect"));
		Assert.Equal(new[] { "event start_stage stage_name=stage001", "event tutorial_start" }, Analytics.Events);

		// Clearing stage004 unlocks stage005 for the page 1 choice below. Reopening stage001 must
		// not log tutorial_start a second time.
		AppHelper.GetUserData().StageClear("stage004");
		sys.ChangeScene("stgSelect");
		Frames(2);
		Assert.True(StageSelect().ChangeSceneFromStageSelect(0, false));
		Frames(1);
		Assert.Equal("stage001", sys.CurrentSceneName);
		Assert.Single(Analytics.Events, e => e == "event tutorial_start");

		sys.ChangeScene("stgSelect");
		Frames(2);
		scene = StageSelect();
		scene.NextPage();
		// On page 1, slot 2 would be stage 7, past the six stages, while slot 0 is stage005.
		// SystemScene keeps the page, so stage select reopens on page 1.
		Assert.False(scene.ChangeSceneFromStageSelect(2, false));
		Assert.True(scene.ChangeSceneFromStageSelect(0, false));
		Frames(1);
		Assert.Equal("stage005", sys.CurrentSceneName);
		Assert.Equal(1, sys.StageSelectPage);
		sys.ChangeScene("stgSelect");
		Frames(2);
		Assert.Contains("[stgSelect_page] 1", GUI.LastLabel);
	}

	[Fact]
	public void ACleardStageOpensItsComic()
	{
		SystemScene sys = StartGame();
		StgSelectScene scene = StageSelect();
		// The comic choice is refused for stage001 before it is cleared. After the clears it is
		// still refused for slot 1 (stage002) but accepted for slot 0.
		Assert.False(scene.ChangeSceneFromStageSelect(0, true));
		AppHelper.GetUserData().StageClear("stage001");
		AppHelper.GetUserData().StageClear("stage002");
		Assert.False(scene.ChangeSceneFromStageSelect(1, true));
		Assert.True(scene.ChangeSceneFromStageSelect(0, true));
		Frames(1);
		Assert.Equal("4viewer", sys.CurrentSceneName);
		Assert.Equal("yonkoma_stage001", Ssae("yonkomaViewer").TextureTable[0].name);
		// Opening a comic must not log start_stage.
		Assert.DoesNotContain(Analytics.Events, e => e.Contains("start_stage"));

		// A stage with no comic settings shows no comic button and opens no comic.
		sys.YonkomaViewerResourceSettingsListProp.DataDict.Remove("stage001");
		sys.ChangeScene("stgSelect");
		Frames(2);
		Assert.False(Shown("stage_select_left", "bt_4koma_1_on"));
		Assert.False(StageSelect().ChangeSceneFromStageSelect(0, true));
	}

	[Fact]
	public void KomaNavigationMovesTheStageOneKomaAtATime()
	{
		SystemScene sys = StartGame();
		GameScene game = OpenStage(sys, "stage001");
		// The stage's first child under horizonalMovePos is moved 640 per koma around the centre.
		// stage001's four komas sit at 960, 320, -320 and -960.
		Transform stage = GameObject.Find("horizonalMovePos").transform.GetChild(0);
		Assert.Equal(960f, stage.position.x);
		Assert.False(Active("prevCursor"));
		Assert.True(Active("nextCursor"));

		// The second call comes while the first move is still animating and is expected to be
		// ignored: only koma 2 plays, and the stage stops at 320.
		game.StartKomaMoveNext();
		game.StartKomaMoveNext();
		Assert.True(Ssae("horizonalMove").IsPlaying);
		Assert.True(Ssae("stage001_koma2").IsPlaying);
		Assert.False(Ssae("stage001_koma3").IsPlaying);
		Frames(Script_SpriteStudio_Root.AnimationFrames);
		Assert.Equal(2, game.GetKomaCurrent());
		Assert.Equal(320f, stage.position.x);
		Assert.True(Active("prevCursor"));

		game.StartKomaMovePrev();
		Assert.True(Ssae("stage001_koma1").IsPlaying);
		Frames(Script_SpriteStudio_Root.AnimationFrames);
		Assert.Equal(960f, stage.position.x);
		Assert.False(Active("prevCursor"));
		// At koma 1, a move back starts no animation.
		game.StartKomaMovePrev();
		Assert.False(Ssae("horizonalMove").IsPlaying);
		Assert.Equal(1, game.GetKomaCurrent());

		// Four moves from koma 1 end at koma 4, the last koma: the fourth move is ignored and the
		// next cursor is hidden.
		for (int i = 0; i < 4; i++) {
			game.StartKomaMoveNext();
			Frames(Script_SpriteStudio_Root.AnimationFrames);
		}
		Assert.Equal(4, game.GetKomaCurrent());
		Assert.Equal(-960f, stage.position.x);
		Assert.False(Ssae("horizonalMove").IsPlaying);
		Assert.False(Active("nextCursor"));
		// Each tutorial event is logged once, despite the repeated moves.
		Assert.Equal(new[] { "event tutorial_koma_next", "event tutorial_koma_prev" }, Analytics.Events);
		game.StartKomaMovePrev();
		Frames(Script_SpriteStudio_Root.AnimationFrames);
		Assert.Equal(3, game.GetKomaCurrent());
	}

	[Fact]
	public void AStageOpensOnItsStartKoma()
	{
		SystemScene sys = StartGame();
		GameScene game = OpenStage(sys, "stage004");
		Assert.Equal(3, game.GetKomaCurrent());
		// stage004 opens on koma 3, its last, at -640; one move back brings it to 0, the same 640
		// step as in stage001.
		Assert.Equal(-640f, GameObject.Find("horizonalMovePos").transform.GetChild(0).position.x);
		Assert.False(Active("nextCursor"));
		Assert.True(Active("prevCursor"));
		game.StartKomaMovePrev();
		Frames(Script_SpriteStudio_Root.AnimationFrames);
		Assert.Equal(0f, GameObject.Find("horizonalMovePos").transform.GetChild(0).position.x);
		// Moves in stage004 log no analytics events.
		Assert.Empty(Analytics.Events);
	}
}
