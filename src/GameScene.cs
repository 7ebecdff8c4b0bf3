/*
 * Pages a wide stage image left and right one panel at a time. SetStageToKomaMover parents the
 * stage under komaMovePos at the x for the start panel and sets the cursors. StartKomaMoveNext and
 * StartKomaMovePrev change the panel index, play the komaMover animation and leave an onEndAnime
 * action that AnimEnd runs when the animation ends, with waitingAnime blocking new moves until
 * then. Initialize must run first, to find the objects and read the panel count and start panel
 * for the current scene. Four animation roots are also held here and set and read through
 * accessors.
 */
using UnityEngine;

public class GameScene : MonoBehaviour {
	public SystemScene SysScene;

	// × Previous に表示するSsae取得用
	private Script_SpriteStudio_Root adCancelSsae;
	// クリア演出取得用
	private Script_SpriteStudio_Root stageClearSsae;
	// クリア演出取得用
	private Script_SpriteStudio_Root stageClearEndingSsae;
	// × Previous に表示するSsae取得用
	private Script_SpriteStudio_Root stageFailedSsae;
	public Script_SpriteStudio_Root	komaMover;
	public GameObject komaMovePos;
	GameObject	stageObject;
	/// <summary>
	/// Zero-based panel index, kept between 0 and komaMax - 1.
	/// </summary>
	int komaCurrent;
	int komaMax;
	Script_SpriteStudio_Root	NextCursor;
	Script_SpriteStudio_Root	PrevCursor;

	/// <summary>
	/// True from the start of a move until its end callback runs, so taps during the animation are
	/// ignored.
	/// </summary>
	bool	waitingAnime	= false;
	/// <summary>
	/// Starts as an empty action so AnimEnd has something to call before the first move.
	/// </summary>
	System.Action	onEndAnime	= () => {};
		
	public void Initialize( SystemScene sysScene, Script_SpriteStudio_Root ssae)
	{
		SysScene	= sysScene;
		// Objects are looked up by name only when komaMover was not assigned; otherwise the
		// cursors are not looked up here.
		if( komaMover == null) {
			NextCursor	= GameObject.Find( "nextCursor").GetComponent<Script_SpriteStudio_Root>();
			PrevCursor	= GameObject.Find( "prevCursor").GetComponent<Script_SpriteStudio_Root>();
			komaMover	= GameObject.Find( "horizonalMove").GetComponent<Script_SpriteStudio_Root>();
			komaMovePos	= GameObject.Find( "horizonalMovePos");
		}
		
		komaMover.AnimationStop();
		// Routes the animation's play-end event to AnimEnd, which runs the pending onEndAnime.
		komaMover.FunctionPlayEnd	= new Library_SpriteStudio.FunctionCallBackPlayEnd( AnimEnd);
		
		komaMax		= SysScene.YonkomaViewerResourceSettingsListProp.GetData( SysScene.CurrentSceneName).KomaNum;
		// StartKoma is 1-based in the settings, hence the subtraction.
		komaCurrent	= SysScene.YonkomaViewerResourceSettingsListProp.GetData( SysScene.CurrentSceneName).StartKoma - 1;
	}
	
	/// <summary>
	/// 現在のコマ番号(1オリジン)を取得する
	/// </summary>
	/// <returns>
	/// 現在のコマ番号(1オリジン)
	/// </returns>
	public int GetKomaCurrent() {
		return komaCurrent + 1;
	}

	/// <summary>
	/// 左右のカーソルを表示するかどうかを設定する
	/// </summary>
	/// <param name='b'>
	/// 表示する場合はtrue、表示しない場合はfalse
	/// </param>
	public void SetCursorActive(bool b) {
		if (NextCursor == null) {
			return;
		}

		if (PrevCursor == null) {
			return;
		}

		NextCursor.gameObject.SetActive(b);
		PrevCursor.gameObject.SetActive(b);
	}
	
	/// <summary>
	/// × Previous に表示するSsaeを設定する
	/// </summary>
	/// <param name='ssae'>
	/// 現金くんの月と星の Ssae
	/// </param>
	public void SetAdCancelSsae(Script_SpriteStudio_Root ssae) {
		adCancelSsae = ssae;
	}

	/// <summary>
	/// クリア演出を設定する
	/// </summary>
	/// <param name='ssae'>
	/// クリア演出
	/// </param>
	public void SetStageClearSsae(Script_SpriteStudio_Root ssae) {
		stageClearSsae = ssae;
	}

	/// <summary>
	/// クリア演出を設定する
	/// </summary>
	/// <param name='ssae'>
	/// クリア演出
	/// </param>
	public void SetStageClearEndingSsae(Script_SpriteStudio_Root ssae) {
		stageClearEndingSsae = ssae;
	}

	/// <summary>
	/// × Previous に表示するSsaeを設定する
	/// </summary>
	/// <param name='ssae'>
	/// 現金くんの月と星の Ssae
	/// </param>
	public void SetStageFailedSsae(Script_SpriteStudio_Root ssae) {
		stageFailedSsae = ssae;
	}

	/// <summary>
	/// × Previous に表示するSsaを取得する
	/// </summary>
	/// <returns>
	/// 現金くんの月と星の Ssae
	/// </returns>
	public Script_SpriteStudio_Root GetAdCancelSsae() {
		return adCancelSsae;
	}

	/// <summary>
	/// クリア演出を取得する
	/// </summary>
	/// <returns>
	/// クリア演出
	/// </returns>
	public Script_SpriteStudio_Root GetStageClearSsae() {
		return stageClearSsae;
	}

	/// <summary>
	/// クリア演出を取得する
	/// </summary>
	/// <returns>
	/// クリア演出
	/// </returns>
	public Script_SpriteStudio_Root GetStageClearEndingSsae() {
		return stageClearEndingSsae;
	}

	/// <summary>
	/// × Previous に表示するSsaを取得する
	/// </summary>
	/// <returns>
	/// 現金くんの月と星の Ssae
	/// </returns>
	public Script_SpriteStudio_Root GetStageFailedSsae() {
		return stageFailedSsae;
	}
	
	public void StartKomaMoveNext() {
		if( waitingAnime) { return; }
		
		komaCurrent++;
		// Increments before checking: at the last panel the index overshoots by one, is clamped
		// back, and no animation plays.
		if( komaMax <= komaCurrent) {
			komaCurrent	= komaMax - 1;
			
			return;
		}
		
		waitingAnime	= true;
		// Differs from the Prev call only in the fourth argument, 1 here and -1 there.
		komaMover.AnimationPlay( 0, 1, 0, 1, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, 0, string.Empty, 0);
		SysScene.StageAnimeManager.StartAtKomaCheck( komaCurrent);
		
		onEndAnime	= () => {
			// Next repositions the stage after the animation, while Prev does so before starting
			// it.
			adjustStagePos();
			PrevCursor.gameObject.SetActive( true);
			if( komaCurrent == (komaMax - 1)) {
				NextCursor.gameObject.SetActive( false);
			}
			
			waitingAnime	= false;
			
			// Logs tutorial analytics only in the stage named stage001, which maps to number 0.
			if (AppHelper.GetIsStage (SysScene.CurrentSceneName) && AppHelper.GetStageNoFromStageName (SysScene.CurrentSceneName) == 0) {
				SysScene.AnalyticsSetLogEventTutoKomaNext();
			}
		};
	}
	
	public void StartKomaMovePrev() {
		if( waitingAnime) { return; }
		
		komaCurrent--;
		if( komaCurrent < 0) {
			komaCurrent	= 0;
			
			return;
		}
		
		waitingAnime	= true;
		komaMover.AnimationPlay( 0, 1, 0, -1, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, 0, string.Empty, 0);
		
		adjustStagePos();
		SysScene.StageAnimeManager.StartAtKomaCheck( komaCurrent);
		
		onEndAnime	= () => {
			NextCursor.gameObject.SetActive( true);
			if( komaCurrent == 0) {
				PrevCursor.gameObject.SetActive( false);
			}
			
			waitingAnime	= false;
			
			if (AppHelper.GetIsStage (SysScene.CurrentSceneName) && AppHelper.GetStageNoFromStageName (SysScene.CurrentSceneName) == 0) {
				SysScene.AnalyticsSetLogEventTutoKomaPrev();
			}
		};
	}
	
	private void adjustStagePos() {
		// Once detached, localPosition is a world position; after komaMovePos goes back to the
		// origin, reattaching keeps that position, so any offset the animation left on komaMovePos
		// is dropped and the stage sits at the x for komaCurrent.
		stageObject.transform.parent	= null;
		Vector3	posTmp					= stageObject.transform.localPosition;
		posTmp.x						= getStageXPos( komaMax, komaCurrent);
		stageObject.transform.localPosition	= posTmp;
		
		komaMovePos.transform.localPosition	= new Vector3( 0, 0, 0);
		stageObject.transform.parent		= komaMovePos.transform;
	}
	
	//２枚以上だったら、最初か最後のときに画像の端が移動してしまうので、
	//画像の端の移動時の処理と、他のときの処理を変えるようにする
	private float getStageXPos( int _komaMax, int _komaCurrent) {
		// Panels are 640 wide and centred on x 0: with 4 panels, panel 0 places the stage at 960
		// and panel 3 at -960, moving 640 per panel.
		float posX = ( _komaMax - 1) * ( AdjustCamera.DevelopCameraWidth/2) - _komaCurrent*AdjustCamera.DevelopCameraWidth;
		return posX;
	}
	
	/// <summary>
	/// gameObjectをkomaMoverに登録し、
	/// komaarymanのゲームの始めの状態に合わせた位置[komaMovePos]に移動させる
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	/// <param name='komaNum'>
	/// 総コマ数
	/// </param>
	public void SetStageToKomaMover(GameObject go, int komaNum, int startKoma) {
		// Captured before reparenting, so its y and z become the local offsets under komaMovePos.
		var posTmp = go.transform.localPosition;
		
		go.transform.parent	= komaMovePos.transform;
		
		posTmp.x						= getStageXPos( komaNum, startKoma - 1);
		go.transform.localPosition	= posTmp;
		
		komaMovePos.transform.localPosition	= new Vector3( 0, 0, 0);
		
		stageObject	= go;
		
		// A single-panel stage that starts at panel 1 hides both cursors.
		if( startKoma == 1) {
			PrevCursor.gameObject.SetActive( false);
			
			if( komaNum >= 2) {
				NextCursor.gameObject.SetActive( true);
			} else {
				NextCursor.gameObject.SetActive( false);
			}
		} else if( startKoma == komaNum) {
			NextCursor.gameObject.SetActive( false);
			
			if( komaNum >= 2) {
				PrevCursor.gameObject.SetActive( true);
			} else {
				PrevCursor.gameObject.SetActive( false);
			}
		} else {
			NextCursor.gameObject.SetActive( true);
			PrevCursor.gameObject.SetActive( true);
		}
	}
	
	public bool AnimEnd( Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl) {
		onEndAnime();
		return true;
	} 
}
