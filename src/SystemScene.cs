/*
 * Start hands this object to a GameDataLoader, loads the player data through GameDataInstance and
 * requests the stage select scene. ChangeScene only records a name, and Update carries out at most
 * one change a frame, so a request takes effect on the next Update. Each change builds a new root
 * GameObject named after the scene, instances the ssae prefabs listed for that scene and hands
 * them to the scene's component, then destroys the previous root. Each tutorial analytics method
 * logs its event only while its flag in the user data is false, and sets that flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The first object of the game, named "SystemScene": loads the settings and the player data,
/// changes the scenes, and reports to analytics.
/// </summary>
public class SystemScene : MonoBehaviour {
	/// <summary>
	/// Set when Update carries out the change, not when the change is requested.
	/// </summary>
	public string CurrentSceneName = string.Empty;

	public StageNumData StageNumDataProp { get; set; }
	public SsaeSettingsList SsaeSettingsListProp { get; set; }
	public YonkomaViewerResourceSettingsList YonkomaViewerResourceSettingsListProp { get; set; }
	public StageSelectResourceSettingsList StageSelectResourceSettingsListProp { get; set; }
	public HintTextSettingsList HintTextSettingsListProp { get; set; }
	public TwitterTextList TwitterTextListProp { get; set; }
	public bool IsAssetLoaded { get; set; }

	public StageAnimeManager StageAnimeManager = new StageAnimeManager();
	public DebugDisplay DbgDisp;

	// 前回開いていたステージ選択のページ
	public int StageSelectPage;
	// ステージ選択の1ページのステージ数。ステージ選択が最初に開くまで0
	public int StageNumPerPage;

	/// <summary>
	/// Static, so it can be set without an instance; it is read only when a 4koma view scene is
	/// built, to pick that scene's texture.
	/// </summary>
	private static string yonkomaName = string.Empty;
	private GameDataLoader gameDataLoader = new GameDataLoader();
	private string nextSceneName;
	private GameObject sceneObject;
	private GameObject leftSceneObject;

	void Start() {
		DbgDisp = GetComponent<DebugDisplay>();
		gameDataLoader.StartLoading(this);
		GameDataInstance.TryLoad();
		ChangeScene("stgSelect");
	}

	void Update() {
		// The name is cleared before the change runs, so a ChangeScene made during the change, say
		// from an Initialize, stays queued for the next frame.
		if (nextSceneName == null) {
			return;
		}
		string name = nextSceneName;
		nextSceneName = null;
		changeSceneInner(name);
	}

	public int GetStageNum() {
		return StageNumDataProp.StageNum;
	}

	/// <summary>
	/// 次のシーンに切り替わるまではfalse
	/// </summary>
	public bool GetIsStateUpdate() {
		return nextSceneName == null;
	}

	/// <summary>
	/// シーンの切り替えを頼む。次のUpdateで切り替わる
	/// </summary>
	public void ChangeScene(string name) {
		// A second call before the next Update replaces the first, so only the last name is built.
		nextSceneName = name;
	}

	public static void SetYonkomaName(string name) {
		yonkomaName = name;
	}

	public void DestroyBannerRectangle() {
		Ads.DestroyRectangleBanner();
	}

	/// <summary>
	/// 前のシーンのオブジェクトを破棄する
	/// </summary>
	public void DestroyInstantiateObjects() {
		LocalMono.destroySafety(leftSceneObject);
		leftSceneObject = null;
	}

	private void changeSceneInner(string name) {
		DbgDisp.Clear();
		CurrentSceneName = name;
		StageAnimeManager = new StageAnimeManager();
		// The old root stays alive while the new scene is built and is destroyed at the end. On
		// the first change it is null, which destroySafety skips.
		leftSceneObject = sceneObject;
		sceneObject = new GameObject(name);

		StgSelectScene stgSelectScene = null;
		GameScene gameScene = null;
		if (AppHelper.GetIsStageSelect(name)) {
			stgSelectScene = sceneObject.AddComponent<StgSelectScene>();
		} else if (AppHelper.GetIsStage(name)) {
			gameScene = sceneObject.AddComponent<GameScene>();
		}

		// コマ1以降のssaeはステージにまとめて、コマ移動させる
		GameObject stage = null;
		var ssaeList = new List<Script_SpriteStudio_Root>();
		foreach (var settings in SsaeSettingsListProp.Data.Where(s => s.StageName == name).OrderBy(s => s.Priority)) {
			GameObject parent = sceneObject;
			// In a stage, Koma 0 ssaes go under the scene root and Koma 1 or above go under one
			// shared "stage" child; other scenes put every ssae under the root.
			if (gameScene != null && settings.Koma > 0) {
				if (stage == null) {
					stage = new GameObject("stage");
					stage.transform.parent = sceneObject.transform;
				}
				parent = stage;
			}
			var prefab = Resources.Load<GameObject>("Ssae/" + settings.Name);
			var ssae = Library_SpriteStudio.Miscellaneousness.Asset.PrefabInstantiateChild(parent, prefab, null, false).GetComponent<Script_SpriteStudio_Root>();
			if (settings.Koma > 0) {
				StageAnimeManager.SsaeDataList.Add(new SsaeData(ssae, string.Empty, settings.PauseCategory, settings.Koma));
			}
			ssaeList.Add(ssae);
		}

		foreach (var ssae in ssaeList) {
			if (stgSelectScene != null) {
				stgSelectScene.Initialize(this, ssae);
			} else if (gameScene != null) {
				gameScene.Initialize(this, ssae);
			} else if (AppHelper.GetIs4komaView(name)) {
				var texture = Resources.Load("Texture/" + YonkomaViewerResourceSettingsListProp.GetData(yonkomaName).TextureName) as Texture2D;
				ssae.TextureChangeTableMaterial(0, texture);
			}
		}
		// The stage child exists only when a stage scene has an ssae with Koma above 0.
		if (gameScene != null && stage != null) {
			var yonkoma = YonkomaViewerResourceSettingsListProp.GetData(name);
			gameScene.SetStageToKomaMover(stage, yonkoma.KomaNum, yonkoma.StartKoma);
		}
		DestroyInstantiateObjects();
	}

	public void AnalyticsSetLogEventStartStage(string stageName) {
		Analytics.LogEvent("start_stage", "stage_name", stageName);
	}

	public void AnalyticsSetLogEventTutoStart() {
		// The flag is set before logging, so later calls return at once and the event is sent only
		// once while the flag stays true.
		if (AppHelper.GetUserData().TutoStart) {
			return;
		}
		AppHelper.GetUserData().TutoStart = true;
		Analytics.LogEvent("tutorial_start", null, null);
	}

	public void AnalyticsSetLogEventTutoKomaNext() {
		if (AppHelper.GetUserData().TutoKomaMoveNext) {
			return;
		}
		AppHelper.GetUserData().TutoKomaMoveNext = true;
		Analytics.LogEvent("tutorial_koma_next", null, null);
	}

	public void AnalyticsSetLogEventTutoKomaPrev() {
		if (AppHelper.GetUserData().TutoKomaMovePrev) {
			return;
		}
		AppHelper.GetUserData().TutoKomaMovePrev = true;
		Analytics.LogEvent("tutorial_koma_prev", null, null);
	}

	public void AnalyticsSetUserPropertyCompleteStage(int n) {
		Analytics.SetUserProperty("complete_stage", n.ToString());
	}
}
