/*
 * Drives the stage select screen: two SpriteStudio animation instances, recognized by their names
 * as the right and left views, show one page of stage slots at a time, and the class keeps their
 * thumbnails, lock plates and four-panel (yonkoma) buttons in step with each stage's saved state.
 * Initialize is called for each instance; it restores the saved page, counts the thumbnail parts
 * to fix the slots per page, records part IDs from the left instance and loads one thumbnail
 * texture per page. Update then redraws every frame while the stage select scene is current, and
 * NextPage and PrevPage move the page. A tap goes to ChangeSceneFromStageSelect, which maps the
 * slot to a global stage index, checks that stage's state and switches scenes, storing the page
 * for the next visit.
 */
using UnityEngine;
using System.Collections.Generic;

public class StgSelectScene : MonoBehaviour {

	private List<Texture2D> thumbList = new List<Texture2D> ();	// サムネイルのリスト
	/// <summary>
	/// Part ID lists indexed by slot within a page; they are filled only while the left instance is
	/// initialized but setLockPlate applies them to both instances, so both animations must share
	/// part IDs.
	/// </summary>
	private List<int> lockPartsIdList = new List<int>();
	private List<int> yonkomaButtonIdList = new List<int>();
	private List<int> yonkomaButtonLockIdList = new List<int>();
	private List<int> stageThumbIdList = new List<int>();
	private SystemScene SysScene;

	// ステージ表示数
	private int stageNumPerPage;

	public void Update()
	{
		// Stays idle until Initialize has set SysScene.
		if (this.SysScene == null)
		{
			return;
		}

		// 開いてからSceneManagerのsceneObjectにセットされるので、Updateで書く必要がある
		if (!AppHelper.GetIsStageSelect(this.SysScene.CurrentSceneName))
		{
			return;
		}

		this.SysScene.DbgDisp.AddDisplayString("stgSelect_page", page.ToString());
		this.SysScene.DbgDisp.AddDisplayString("stgSelect_stageNumPerPage", stageNumPerPage.ToString());
		// Debug readout of the current page's first four slots; the global index is
		// stageNumPerPage*page+slot, e.g. 4 per page, page 1, slot 3 reads entry 7.
		this.SysScene.DbgDisp.AddDisplayString("stgSelect_stage0"    , AppHelper.GetUserData().GetStageStateList()[stageNumPerPage*page+0].ToString());
		this.SysScene.DbgDisp.AddDisplayString("stgSelect_stage1"    , AppHelper.GetUserData().GetStageStateList()[stageNumPerPage*page+1].ToString());
		this.SysScene.DbgDisp.AddDisplayString("stgSelect_stage2", AppHelper.GetUserData().GetStageStateList()[stageNumPerPage * page + 2].ToString());
		this.SysScene.DbgDisp.AddDisplayString("stgSelect_stage3", AppHelper.GetUserData().GetStageStateList()[stageNumPerPage * page + 3].ToString());

		// Runs every frame, so a state change shows without an explicit refresh.
		this.updateDisp();	// 表示更新
	}

	// カーソル表示/非表示
	public void UpdateCursorDisp()
	{
		if (this.cursorR != null)
		{
			// Right cursor shows only if a later page has stages, e.g. 4 per page and 10 stages:
			// page 1 gives 8 < 10 (shown), page 2 gives 12 >= 10 (hidden).
			if (this.stageNumPerPage * (this.page + 1) >= this.SysScene.GetStageNum())
			{
				this.cursorR.gameObject.SetActive(false);
			}
			else
			{
				this.cursorR.gameObject.SetActive(true);
			}
		}
		if (this.cursorL != null)
		{
			// No earlier page exists on page 0.
			if (this.page <= 0)
			{
				this.cursorL.gameObject.SetActive(false);
			}
			else
			{
				this.cursorL.gameObject.SetActive(true);
			}
		}
	}

	// sceneがスタックやシーン移動からインスタンス化された時の初期化
	public void Initialize(SystemScene sysScene, Script_SpriteStudio_Root ssae)
	{
		this.SysScene = sysScene;

		//////////// 前回の続きのページを設定する
		this.page = this.SysScene.StageSelectPage;

		this.thumbList.Clear();

		this.SysScene.DestroyBannerRectangle();

		bool isLeft = false;
		// ssaeプレハブのインスタンスの名前で、既に登録したかどうかを調べる 他には方法が無い
		if (ssae.name.CompareTo("stage_select_right") == 0)
		{
			//////////// ssaeを取得して、とっておく
			this.stageSelectRight = ssae;
		}
		else if (ssae.name.CompareTo("stage_select_left") == 0)
		{
			//////////// ssaeを取得して、とっておく
			this.stageSelectLeft = ssae;
			// isLeft gates the ID recording below; the right instance only gets its parts shown or
			// hidden.
			isLeft = true;
		}
		// This value from SysScene is used for the state indexes inside the loop; it is replaced
		// by the counted slots afterwards.
		this.stageNumPerPage = this.SysScene.StageNumPerPage;
		////////// 各シーンでロックプレート・４コマボタン・サムネのPartsIdを探して、とっておく
		int realStageNumPerPage = 0;
		Transform[] children = ssae.GetComponentsInChildren<Transform>();
		// The child count only bounds the probe: stage numbers 1..children.Length are tried as
		// part names.
		for (int childIndex = 0; childIndex < children.Length; childIndex++)	// 大量の文字列比較をする
		{
			int id = 0;
			int stageNum = (childIndex + 1);
			// Thumbnail parts use a two-digit number ("thumb_stage_03") while buttons and lock
			// plates use the plain number ("stage_lock_3").
			string strStageNum = string.Format("{0:00}", stageNum);
			id = ssae.IDGetParts("bt_4koma_" + stageNum + "_on");
			// A negative ID is treated as no such part.
			if (id >= 0)
			{
				if(isLeft == true){	//////////// 非表示はstage_lock_, +4コマボタンなので左側切り替えでやる
					this.yonkomaButtonIdList.Add(id);
				}
			}
			id = ssae.IDGetParts("bt_4koma_" + stageNum + "_off");
			if (id >= 0)
			{
				if (isLeft == true)
				{	//////////// 非表示はstage_lock_, +4コマボタンなので左側切り替えでやる
					this.yonkomaButtonLockIdList.Add(id);
				}
				this.setYonkomaLockIcon(ssae);
			}
			id = ssae.IDGetParts("stage_lock_" + stageNum);
			if (0 <= id)
			{
				if(isLeft == true){	//////////// 非表示はstage_lock_, +4コマボタンなので左側切り替えでやる
					this.lockPartsIdList.Add(id);
				}
				// The slot is realStageNumPerPage, the number of thumbnails found so far, so a
				// lock plate reads the same state as the thumbnail with its stage number.
				UserData.StageState stageState = AppHelper.GetUserData().GetStageStateList()[this.stageNumPerPage * this.page + realStageNumPerPage];
				if (stageState == UserData.StageState.Unlock ||
					stageState == UserData.StageState.Clear ||
					stageState == UserData.StageState.NotFound)
				{
					// Lock plate is hidden for Unlock, Clear and NotFound; for Lock it is left as
					// the animation has it.
					ssae.HideSetForce(id, true);
				}
			}

			id = ssae.IDGetParts("thumb_stage_" + strStageNum);
			if (0 <= id)
			{
				if(isLeft == true){	//////////// 非表示はstage_lock_, +4コマボタンなので左側切り替えでやる
					this.stageThumbIdList.Add(id);
				}
				UserData.StageState stageState = AppHelper.GetUserData().GetStageStateList()[this.stageNumPerPage * this.page + realStageNumPerPage];
				if (stageState == UserData.StageState.NotFound)
				{
					ssae.HideSetForce(id, true);
				}
				else
				{
					ssae.HideSetForce(id, false);
				}
				// Only thumbnail parts count as slots, so a page's slot count equals its
				// thumbnails.
				realStageNumPerPage++;
			}
		}
		this.stageNumPerPage = realStageNumPerPage;
		// Written back so SysScene holds the slot count found in the animation.
		this.SysScene.StageNumPerPage = this.stageNumPerPage;
		this.setYonkomaIcon(ssae);

		int totalStageNum = this.SysScene.GetStageNum();

		string stageName;
		Texture2D thumbTexture;
		// (int)切捨て
		int remainderStageNum = totalStageNum % this.stageNumPerPage;
		int plusPageVal = 0;
		if (remainderStageNum > 0)
		{
			plusPageVal = 1;
		}
		int totalPageNum = totalStageNum / this.stageNumPerPage + plusPageVal;
		for (int i = 0; i < totalPageNum; i++)
		{
			// One texture per page, from settings entry i; Resources.Load with "as" leaves null if
			// the asset is missing or not a Texture2D.
			stageName = this.SysScene.StageSelectResourceSettingsListProp.GetData(i).TextureName;
			thumbTexture = Resources.Load("Texture/" + stageName) as Texture2D;
			this.thumbList.Add(thumbTexture);
		}
		this.SysScene.DestroyInstantiateObjects();	// オーガナイズ

		//////////// カーソルの表示調整
		UpdateCursorDisp();
	}

	/// <summary>
	/// At initialization, hides the four-panel button of each slot whose stage is NotFound, has no
	/// settings entry or no image, or is Lock or Unlock, and shows it otherwise, such as for Clear.
	/// </summary>
	private void setYonkomaIcon(Script_SpriteStudio_Root ssae)
	{
		for (int i = 0; i < this.stageNumPerPage; i++)
		{
			int realStageNumInPage = i;
			int partsIndex = this.yonkomaButtonIdList[i];
			string stageName = this.GetStageNameFromStageNumInPage(realStageNumInPage);
			UserData.StageState stageState = AppHelper.GetUserData().GetStageStateList()[this.stageNumPerPage * this.page + realStageNumInPage];
			if(stageState == UserData.StageState.NotFound){
				ssae.HideSetForce(partsIndex, true);
				continue;
			}
			if (SysScene.YonkomaViewerResourceSettingsListProp.GetData(stageName) != null &&
				SysScene.YonkomaViewerResourceSettingsListProp.GetData(stageName).IsYonkomaExist)
			{
				if (AppHelper.GetUserData().GetStageStateList()[this.stageNumPerPage * this.page + realStageNumInPage] == UserData.StageState.Lock ||
					AppHelper.GetUserData().GetStageStateList()[this.stageNumPerPage * this.page + realStageNumInPage] == UserData.StageState.Unlock)
				{
					ssae.HideSetForce(partsIndex, true);
				}
				else
				{
					ssae.HideSetForce(partsIndex, false);
				}
			}
			else
			{
				// ４コマが存在しない場合、非表示
				ssae.HideSetForce(partsIndex, true);
			}
		}
	}

	private void setYonkomaLockIcon(Script_SpriteStudio_Root ssae)
	{
	}

	// カーソルはロードするパーツだが、多少参照する関係上、メンバ変数で保持する
	// 左スワイプの時だけ呼ばれて、最初は作らない。しばらく動いてなかった右カーソルを戻さなきゃいけない。
	public void SetCursorR(Script_SpriteStudio_Root ssae)
	{
		this.cursorR = ssae;
		this.cursorR.gameObject.SetActive(false);
	}
	// カーソルはロードするパーツだが、多少参照する関係上、メンバ変数で保持する
	// 右スワイプの時だけ呼ばれて、最初は作らない。しばらく動いてなかった左カーソルを戻さなきゃいけない。
	public void SetCursorL(Script_SpriteStudio_Root ssae)
	{
		this.cursorL = ssae;
		this.cursorL.gameObject.SetActive(false);
	}
	/// <summary>
	/// Per slot on both instances: Unlock and Clear hide the lock plate and show the thumbnail,
	/// Lock shows both, NotFound hides both; then the four-panel button and its lock overlay are
	/// both hidden when there is no image, the button alone shows for Clear, and both show for Lock
	/// or Unlock.
	/// </summary>
	private void setLockPlate()
	{
		for (int i = 0; i < this.stageNumPerPage; i++)
		{
			if (AppHelper.GetUserData().GetStageStateList()[this.stageNumPerPage * this.page + i] == UserData.StageState.Unlock ||
				AppHelper.GetUserData().GetStageStateList()[this.stageNumPerPage * this.page + i] == UserData.StageState.Clear)
			{
				this.stageSelectRight.HideSetForce(this.lockPartsIdList[i], true);
				this.stageSelectLeft.HideSetForce(this.lockPartsIdList[i], true);
				this.stageSelectRight.HideSetForce(this.stageThumbIdList[i], false);
				this.stageSelectLeft.HideSetForce(this.stageThumbIdList[i], false);
			}
			else if (AppHelper.GetUserData().GetStageStateList()[this.stageNumPerPage * this.page + i] == UserData.StageState.Lock)
			{
				this.stageSelectRight.HideSetForce(this.lockPartsIdList[i], false);
				this.stageSelectLeft.HideSetForce(this.lockPartsIdList[i], false);
				this.stageSelectRight.HideSetForce(this.stageThumbIdList[i], false);
				this.stageSelectLeft.HideSetForce(this.stageThumbIdList[i], false);
			}
			else if (AppHelper.GetUserData().GetStageStateList()[this.stageNumPerPage * this.page + i] == UserData.StageState.NotFound)
			{
				this.stageSelectRight.HideSetForce(this.lockPartsIdList[i], true);
				this.stageSelectLeft.HideSetForce(this.lockPartsIdList[i], true);
				this.stageSelectRight.HideSetForce(this.stageThumbIdList[i], true);
				this.stageSelectLeft.HideSetForce(this.stageThumbIdList[i], true);
			}

			// 4コマの表示・非表示、右左逆なのに、ここのコードをスワイプの先に書くと、ローテーションの途中辺りで表示が変わる。不快なので、ここに置いて置く。

			// YonkomaViewerResourceSettingsListプロパティのデータが存在するか調べる
			string stageName = this.GetStageNameFromStageNumInPage(i);

			//////////// データが無い(空きスロット)か、画像があるかどうか
			if (this.SysScene.YonkomaViewerResourceSettingsListProp.GetData(stageName) == null ||
				!this.SysScene.YonkomaViewerResourceSettingsListProp.GetData(stageName).IsYonkomaExist)
			{
				//////////// ボタン非表示
				this.stageSelectRight.HideSetForce(this.yonkomaButtonIdList[i], true);
				this.stageSelectLeft.HideSetForce(this.yonkomaButtonIdList[i], true);
				this.stageSelectRight.HideSetForce(this.yonkomaButtonLockIdList[i], true);
				this.stageSelectLeft.HideSetForce(this.yonkomaButtonLockIdList[i], true);
			}
			else
			{
				//////////// クリア済
				if (AppHelper.GetUserData().GetStageStateList()[this.stageNumPerPage * this.page + i] == UserData.StageState.Clear)
				{
					//////////// ボタン表示
					this.stageSelectRight.HideSetForce(this.yonkomaButtonIdList[i], false);
					this.stageSelectLeft.HideSetForce(this.yonkomaButtonIdList[i], false);
					this.stageSelectRight.HideSetForce(this.yonkomaButtonLockIdList[i], true);
					this.stageSelectLeft.HideSetForce(this.yonkomaButtonLockIdList[i], true);
				}
				else if (AppHelper.GetUserData().GetStageStateList()[this.stageNumPerPage * this.page + i] == UserData.StageState.Lock ||
					AppHelper.GetUserData().GetStageStateList()[this.stageNumPerPage * this.page + i] == UserData.StageState.Unlock)
				{
					//////////// ボタン表示
					this.stageSelectRight.HideSetForce(this.yonkomaButtonIdList[i], false);
					this.stageSelectLeft.HideSetForce(this.yonkomaButtonIdList[i], false);
					this.stageSelectRight.HideSetForce(this.yonkomaButtonLockIdList[i], false);
					this.stageSelectLeft.HideSetForce(this.yonkomaButtonLockIdList[i], false);
				}
			}
		}
	}
	public void NextPage()
	{
		this.page++;
	}
	public void PrevPage()
	{
		this.page--;
		// PrevPage stops at page 0.
		if (this.page < 0)
		{
			this.page = 0;
		}
	}
	/// <summary>
	/// Thumbnails first on both instances, then lock plates and four-panel buttons.
	/// </summary>
	public void updateDisp()
	{
		setStageSelectThumb(this.stageSelectRight);	// ステージのサムネ表示
		setStageSelectThumb(this.stageSelectLeft);	// ステージのサムネ表示
		setLockPlate();			// 鍵の表示
	}
	private void setStageSelectThumb(Script_SpriteStudio_Root ssae)
	{
		if (null == ssae)
		{
			return;
		}
		// A force-hidden instance keeps its current texture.
		if (ssae.FlagHideForce)
		{
			return;
		}

		// Thumbnails are per page, so the page number indexes thumbList directly.
		Texture2D stageThumbTexture = this.thumbList[this.page];

		ssae.TextureChangeTableMaterial(2, stageThumbTexture);
	}
	// タップなどの実行命令
	public bool ChangeSceneFromStageSelect(int n, bool isYonkoma)
	{
		// changeSceneの連打防止
		if (!this.SysScene.GetIsStateUpdate())
		{
			return false;
		}

		UserData.StageState[] stageStateList = AppHelper.GetUserData().GetStageStateList();
		// A tap on a slot past the last stage state is ignored.
		if (stageStateList.Length <= this.page * this.stageNumPerPage + n)
		{
			return false;
		}
		int realStageNum = this.page * this.stageNumPerPage + n;
		int realStageNumPlus = realStageNum + 1;
		// Lock and NotFound are rejected for both stage play and four-panel viewing.
		if (stageStateList[realStageNum] == UserData.StageState.Lock)
		{
			Debug.Log("ステージ" + realStageNumPlus + "はロックされています");
			return false;
		}

		if (stageStateList[realStageNum] == UserData.StageState.NotFound)
		{
			Debug.Log("ステージ" + realStageNumPlus + "は存在しません");
			return false;
		}

		string stageName = this.GetStageNameFromStageNumInPage(n);

		if (isYonkoma)
		{
			//////////// 画像があるかどうか
			if (this.SysScene.YonkomaViewerResourceSettingsListProp.GetData(stageName) == null ||
				!this.SysScene.YonkomaViewerResourceSettingsListProp.GetData(stageName).IsYonkomaExist)
			{
				return false;
			}

			// With Lock already rejected, viewing the four-panel strip needs the stage to be past
			// Unlock, such as Clear.
			if (stageStateList[realStageNum] == UserData.StageState.Unlock)
			{
				Debug.Log("ステージ" + realStageNumPlus + "の４コマはロックされています");
				return false;
			}
		}

		//////////// stageXXXの場合はログイベントをセット
		if (AppHelper.GetIsStage(stageName) == true && isYonkoma == false)
		{
			// Analytics fire only for real stage starts, not for four-panel viewing; stage number
			// 0 also logs the tutorial start.
			this.SysScene.AnalyticsSetLogEventStartStage(stageName);
			//////////// stage000の場合は、追加でログイベントをセット
			if (AppHelper.GetStageNoFromStageName(stageName) == 0)
			{
				this.SysScene.AnalyticsSetLogEventTutoStart();
			}
		}

		Debug.Log(stageName);

		if (isYonkoma)
		{
			// The viewer scene reads the strip name set here statically before the scene change.
			SystemScene.SetYonkomaName(stageName);
			this.SysScene.ChangeScene("4viewer");
		}
		else
		{
			this.SysScene.ChangeScene(stageName);
		}

		this.SysScene.StageSelectPage = this.page;

		return true;
	}

	// ページ内のステージ番号を受ける
	public string GetStageNameFromStageNumInPage(int n)
	{
		// Global stage number is 1-based and zero-padded to three digits, e.g. page 1, 4 per page,
		// slot 2 gives index 6 and "stage007".
		int realStageNum = this.page * this.stageNumPerPage + n;
		int realStageNumPlus = realStageNum + 1;
		// 1文字目はstage 以降は、反転表示番号で6文字stageならOK
		string stageName = "stage" + string.Format("{0:000}", realStageNumPlus);
		return stageName;
	}

	/// <summary>
	/// Current zero-based page, shared by every index calculation in this class.
	/// </summary>
	private int page;
	/// <summary>
	/// Right and left views, told apart by instance name in Initialize.
	/// </summary>
	private Script_SpriteStudio_Root stageSelectRight;
	private Script_SpriteStudio_Root stageSelectLeft;
	/// <summary>
	/// Cursors are set by SetCursorR and SetCursorL and start inactive until UpdateCursorDisp runs.
	/// </summary>
	private Script_SpriteStudio_Root cursorR;
	private Script_SpriteStudio_Root cursorL;
}
