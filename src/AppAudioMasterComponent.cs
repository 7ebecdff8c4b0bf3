/*
 * A central audio player that survives scene loads and is found by its object name through
 * TryLoad. Awake gathers child AudioSources named by kind and two-digit index. Most public methods
 * play, stop, fade or query one of them by index and return quietly when the index is out of
 * range. Update pushes stored volumes to the sources only when those volumes change. Jump sounds
 * go through a pool that Update refills as each play's clip length runs out, and a jingle can
 * halve the BGM volume through bgmVolRate until it ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using LocalSystem;
using LocalExt;

public class AppAudioMasterComponent : MonoBehaviour {
	/// <summary>
	/// Index into the SE sources whose clip and source serve every jump sound; Awake needs at least
	/// two AudioSE children or this lookup throws.
	/// </summary>
	private const int		JumpSeId	= 1;
	private AudioClipInfo	aciJump;
	
	//------------------------------------
	public const int	seNumMax		= 100;
	public const int	jngNumMax		= 100;
	public const int	bgmNumMax		= 100;
	public const int	ambNumMax		= 100;
	//------------------------------------
	
	public static AppAudioMasterComponent TryLoad() {
		// GameObject.Find returns null when no object has this name, and the next line then
		// throws, so the object must exist first.
		GameObject go = GameObject.Find(AppAudioMasterName);
		return go.GetComponent<AppAudioMasterComponent>();
	}
	
	public const string AppAudioMasterName = "_AppAudioMaster";
	
	private List<AudioSource> as_jngs;
	private List<AudioSource> as_ses;
	private List<AudioSource> as_bgms;
	private List<AudioSource> as_ambs;
	private List<AudioSource>	add_ses;
	List<GameObject>			add_ses_go;
	/// <summary>
	/// Holds previous currentBgm values for RestoreBGM, including -1 when nothing was playing.
	/// </summary>
	private Stack<int> bgmStc		= new Stack<int>();
	private int	pausingBgm			= -1;
	private int	pausingAmb			= -1;
	/// <summary>
	/// 1 normally and 0.5 while a jingle ducks the music; it scales the BGM volume but not the
	/// ambient volume.
	/// </summary>
	private float	bgmVolRate		= 1f;
	private float	bgmVolume		= 1f;
	private float	seVolume		= 1f;
	private int currentAmb			= -1;
	private int currentBgm			= -1;
	/// <summary>
	/// Both start at -1, which no volume matches, so the first Update pushes both volumes to every
	/// source.
	/// </summary>
	private float	appliedSeVolume		= -1f;
	private float	appliedBgmVolume	= -1f;
	
	private int	addSeNumMax			= seNumMax;
	
	void Awake() {
		DontDestroyOnLoad( this.gameObject);
		
		as_jngs	= new List<AudioSource>();
		as_ses	= new List<AudioSource>();
		as_bgms	= new List<AudioSource>();
		as_ambs	= new List<AudioSource>();
		
		add_ses		= new List<AudioSource>();
		add_ses_go	= new List<GameObject>();
		
		// Indices are scanned from 00 upward and stop at the first missing child, so a gap hides
		// every later source of that kind.
		for( int i = 0; i < ambNumMax; i++) {
			AudioSource source = this.GetComponentFromChildren<AudioSource>( string.Format( "AudioAMB{0:D2}", i));
			if( source == null) {
				break;
			}
			source.playOnAwake = false;
			as_ambs.Add( source);
		}
		
		for( int i = 0; i < jngNumMax; i++) {
			AudioSource source = this.GetComponentFromChildren<AudioSource>( string.Format( "AudioJNG{0:D2}", i));
			if( source == null) {
				break;
			}
			source.playOnAwake = false;
			as_jngs.Add( source);
		}
		
		for( int i = 0; i < seNumMax; i++) {
			AudioSource source = this.GetComponentFromChildren<AudioSource>( string.Format( "AudioSE{0:D2}", i));
			if( source == null) {
				break;
			}
			source.playOnAwake = false;
			as_ses.Add( source);
		}
		
		for( int i = 0; i < bgmNumMax; i++) {
			AudioSource source = this.GetComponentFromChildren<AudioSource>( string.Format( "AudioBGM{0:D2}", i));
			if( source == null) {
				break;
			}
			source.loop = true;
			source.playOnAwake = false;
			as_bgms.Add( source);
		}
		
		//AudioClipInfo Jumpに対する設定
		int maxPlayingNum = 4;
		aciJump				= new AudioClipInfo( maxPlayingNum, 0.5f);
		aciJump.clip		= as_ses[JumpSeId].clip;
		
	}
	
	void Start() {
	}
	
	//音量はコンフィグ・ジングル中の変化があった時だけ反映する(フェードやSetVolBgmを毎フレーム上書きしない)
	public void Update(){
		if( appliedSeVolume != seVolume) {
			setVolume( as_jngs,	seVolume);
			setVolume( as_ses,	seVolume);
			setVolume( add_ses,	seVolume);
			appliedSeVolume	= seVolume;
		}
		
		// Example: bgmVolume 1 with a jingle setting bgmVolRate to 0.5 gives 0.5, which differs
		// from the applied 1, so BGM sources drop to 0.5 once while ambient sources stay at 1.
		if( appliedBgmVolume != bgmVolume * bgmVolRate) {
			setVolume( as_bgms,	bgmVolume * bgmVolRate);
			setVolume( as_ambs,	bgmVolume);
			appliedBgmVolume	= bgmVolume * bgmVolRate;
		}
		
		//再生し終わったjumpのSEをストックに戻す
		for( int i = aciJump.playingList.Count - 1; i >= 0; i--) {
			// Walking backwards lets RemoveAt run without shifting entries not yet visited; an
			// entry goes back into the stock under its index once its remaining time reaches zero.
			SEInfo	seInfo	= aciJump.playingList[i];
			seInfo.curTime	-= Time.deltaTime;
			if( seInfo.curTime <= 0) {
				aciJump.playingList.RemoveAt( i);
				aciJump.stockList.Add( seInfo.index, seInfo);
			}
		}
	}

	public void LoadAddSe( int addSeNameNumber, AudioClip clip) {
		string	name	= string.Format( "AddSE{0:00}", addSeNameNumber);
		
		// Pads both lists with nulls up to the slot, so loading slot 3 into empty lists leaves
		// slots 0 to 2 null until they are loaded.
		while( add_ses_go.Count <= addSeNameNumber) { add_ses_go.Add( null); }
		while( add_ses.Count <= addSeNameNumber) { add_ses.Add( null); }
		
		if( add_ses_go[addSeNameNumber] != null) { Destroy( add_ses_go[addSeNameNumber]); }
		add_ses_go[addSeNameNumber]	= new GameObject( name);
		add_ses_go[addSeNameNumber].AddComponent<AudioSource>();
		AudioSource source			= add_ses_go[addSeNameNumber].GetComponent<AudioSource>();
		source.playOnAwake			= false;
		source.volume				= seVolume;
		source.clip					= clip;
		add_ses[addSeNameNumber]	= source;
		
		add_ses_go[addSeNameNumber].transform.parent	= this.transform;
	}
	
	private static WaitForSeconds wait( float frame) {
		return new WaitForSeconds( frame / 30f);
	}
	
	public void PlayAddTestSe() {
		PlayAddSE( 0);
	}
	
	public void PlaySe00() {
		PlaySE( 0);
	}
	
	public void PlaySe01() {
		PlaySE( 1);
	}
	
	public void PlayBgm00() {
		PlayBGM( 0);
	}
	
	public void StopBgm00() {
		StopBGM( 0);
	}
	
	public bool IsPlayingBgm00() {
		return IsPlayingBGM( 0);
	}
	
	public void FadeOutBgm00() {
		FadeOutBGM( 0);
	}
	
	public void PlayJingle00() {
		PlayJNG( 0);
	}
	
	public void PlayJNGStopBgm( int i) {
		if( i < 0) { return; }
		if( i >= as_jngs.Count) { return; }
		
		as_jngs[i].volume	= seVolume;
		as_jngs[i].Play();
		
		// The jingle lowers the music rather than stopping it: BGM runs at half rate until the
		// jingle ends and for one second more.
		StartDownBgmVolWhileJng( i);
	}
	
	public void PlayJNG( int i) {
		if( i < 0) { return; }
		if( i >= as_jngs.Count) { return; }
		
		as_jngs[i].volume	= seVolume;
		as_jngs[i].Play();
	}
	
	public void PlaySE( int i) {
		if( i < 0) { return; }
		if( i >= as_ses.Count) { return; }
		
		as_ses[i].Play();
	}
	
	public void PlayJumpSE() {
		float	clipLength	= aciJump.clip.length;
		//再生中jumpClipInfoList内のSEの個数が、maxPlayNum未満だったら、
		//新しくSEを再生する
		if ( aciJump.stockList.Count>0 ) {
			// Taking a stock entry caps overlap: with the stock empty the call plays nothing until
			// Update returns an entry.
			SEInfo	nowSEInfo	= aciJump.stockList.Values[0];
			// Setting the remaining time to the clip length makes Update return the entry once
			// this play would have finished.
			nowSEInfo.curTime	= clipLength;	//再生中のクリップの配列に入れる
			
			aciJump.playingList.Add( nowSEInfo);
			aciJump.stockList.Remove( nowSEInfo.index);
			
			UnityEngine.Debug.Log("150629_seInfo.volume = "+nowSEInfo.volume);
			if ( nowSEInfo.volume>aciJump.initVolume ) {
				nowSEInfo.volume	= aciJump.initVolume;
			}
			
			// PlayOneShot lets several jump sounds overlap on the one source, each at its clamped
			// volume.
			as_ses[JumpSeId].PlayOneShot( aciJump.clip, nowSEInfo.volume);
		}
	}
	
	public void PlaySEUwagaki( int i) {
		if( i < 0) { return; }
		if( i >= as_ses.Count) { return; }
		
		as_ses[i].Stop();
		as_ses[i].Play();
	}
	
	public void PlayAddSE( int i) {
		UnityEngine.Debug.Log("140217_PlayAddSe_1()");
		if( i < 0) { return; }
		UnityEngine.Debug.Log("140217_PlayAddSe_2()");
		if( i >= add_ses.Count) { return; }
		UnityEngine.Debug.Log("140217_PlayAddSe_3()");
		if( add_ses[i] == null) { return; }
		UnityEngine.Debug.Log("140217_PlayAddSe_4()");
		
		add_ses[i].Play();
	}
	
	public void PlayBGM( int i) {
		if( i < 0) { return; }
		if( i >= as_bgms.Count) { return; }
		
		// Only one BGM plays at a time; StopBGM sets currentBgm to -1, so currentBgm is assigned
		// after Play.
		StopBgmAll();
		
		// Set directly because Update writes BGM volume only when the product of bgmVolume and
		// bgmVolRate changes.
		as_bgms[i].volume	= bgmVolume * bgmVolRate;
		as_bgms[i].Play();
	
		currentBgm = i;
		
	}
		
	public void FadeOutBGM( int i) {
		if( i < 0) { return; }
		if( i >= as_bgms.Count) { return; }
		
		StartCoroutine( fadeoutBgm( i));
	}
	
	public void FadeOutJNG( int i) {
		if( i < 0) { return; }
		if( i >= as_jngs.Count) { return; }
		
		StartCoroutine( fadeoutJng( i));
	}
	
	private IEnumerator fadeoutBgm( int bgmNo) {
		while( as_bgms[bgmNo].volume > 0) {
			// Drops 0.05 per frame, so from 1 it takes 20 frames, about 0.67 seconds at 30 fps;
			// StopBGM then clears currentBgm.
			as_bgms[bgmNo].volume -= 0.05f;
			yield return null;
		}
		as_bgms[bgmNo].volume = 0;
		StopBGM( bgmNo);
		yield break;
	}
	
	private IEnumerator fadeoutJng( int jngNo) {
		while( as_jngs[jngNo].volume > 0) {
			as_jngs[jngNo].volume -= 0.01f;
			yield return null;
		}
		as_jngs[jngNo].volume = 0;
		as_jngs[jngNo].Stop();
		yield break;
	}
	
	public void ChangeBGM( int i) {
		bgmStc.Push( currentBgm);
		PlayBGM( i);
	}
	
	public void ChangeMapBGM( UserData ud){
		ChangeBGM( getMapBgmIndex( ud));
	}
	
	public void RestoreBGM() {
		// Pop throws on an empty stack, so each call needs an earlier ChangeBGM; a popped -1 makes
		// PlayBGM return without stopping anything.
		PlayBGM( bgmStc.Pop());
	}
	
	public bool IsPlayingBGM( int i) {
		if( i < 0) { return false; }
		if( i >= as_bgms.Count) { return false; }
		
		return as_bgms[i].isPlaying;
	}
	
	public bool IsPlayingMapBGM() {
		// Indices 0 to 4 count as map BGMs; this checks currentBgm only, not whether the source is
		// sounding.
		if( 0 <= currentBgm && currentBgm <= 4) {
			return true;
		}
		return false;
	}
	
	public void StopBGM( int i) {
		if( i < 0) { return; }
		if( i >= as_bgms.Count) { return; }
		
		as_bgms[i].Stop();
		
		currentBgm = -1;
	}
	
	public void StopBgmAll() {
		for( int i = 0; i < as_bgms.Count; i++) {
			StopBGM( i);
		}
	}
	
	public int GetCurrentAMB() {
		return currentAmb;
	}
	
	public void PlayAMB( int i) {
		if( i < 0) { return; }
		if( i >= as_ambs.Count) { return; }
		
		if( i != currentAmb) {
			StopAmb( currentAmb);
		}
		
		as_ambs[i].Play();
		
		currentAmb = i;
	}
	
	public bool IsPlayingAMB( int i) {
		if( i < 0) { return false; }
		if( i >= as_ambs.Count) { return false; }
		
		return as_ambs[i].isPlaying;
	}
	
	public void StopAmb( int i) {
		if( i < 0) { return; }
		if( i >= as_ambs.Count) { return; }
		
		as_ambs[i].Stop();
		
		currentAmb = -1;
	}
	
	public void StopSeAll() {
		for( int i = 0; i < as_ses.Count; i++) {
			as_ses[i].Stop();
		}
	}
	
	public void StopAmbAll() {
		for( int i = 0; i < as_ambs.Count; i++) {
			StopAmb( i);
		}
	}

	private void setVolume( List<AudioSource> ass, float vol) {
		if( ass == null) { return; }
		
		foreach( var obj in ass) {
			// Null entries are skipped because add_ses can hold slots that were never loaded.
			if( obj == null) { continue; }
			
			obj.volume = vol;
		}
	}
	
	public void SetBGMVolume( float vol) {
		bgmVolume = vol;
	}
	
	public void SetSEVolume( float vol) {
		seVolume = vol;
	}
	
	public float GetBGMVolume() {
		return bgmVolume;
	}
	
	public float GetSEVolume() {
		return seVolume;
	}
	
	/// <summary>
	/// コンフィグの状態から、BGM、SEのボリュームをセットする
	/// </summary>
	/// <param name='userData'>
	/// ユーザーデータ
	/// </param>
	public void SetVolumeFromConfig( UserData userData) {
		if( userData.SoundOnFlg) {
			// ボリュームON
			SetBGMVolume( 1.0f);
			SetSEVolume( 1.0f);
		} else {
			// ボリュームOFF
			SetBGMVolume( 0.0f);
			SetSEVolume( 0.0f);
		}
	}
	
	public void SetVolBgm( UserData userData, float vol) {
		SetVolBgm( userData, currentBgm, vol);
	}
	
	public void SetVolBgm( UserData userData, int i, float vol) {
		if( i < 0) { return; }
		if( i >= as_bgms.Count) { return; }
		
		as_bgms[i].volume = vol;
	}
		
	private int getMapBgmIndex( UserData userData) {
		int d	= 0;
		
		return d;
	}
	
	public bool IsJngPlaying( int i) {
		// Unlike the other query methods there is no range check, so a bad index throws.
		return as_jngs[i].isPlaying;
	}
	
	public bool IsSePlaying( int i) {
		return as_ses[i].isPlaying;
	}
	
	public void StartDownBgmVolWhileJng( int jngNo) {
		if( currentBgm	< 0					  ) { return; }
		if( currentBgm	>= as_bgms.Count	) { return; }
		float	vol		= as_bgms[currentBgm].volume;
		
		StartCoroutine( downBgmVolWhileJng( jngNo, vol));
	}
	
	//bgmをj,nやポーズ時にいっときさげ、終了後に元にもどす
	IEnumerator downBgmVolWhileJng( int jngNo, float vol) {
		while( IsJngPlaying( jngNo)) {
			// Set again every frame while the jingle plays, so another ducking coroutine that ends
			// and sets the rate to 1 is overridden on the next frame.
			bgmVolRate	= 0.5f;
			yield return null;
		}
		
		yield return new WaitForSeconds( 1.0f);
		
		bgmVolRate	= 1f;
		yield break;
	}
	
	public void PauseBGM() {
		// Recorded before the stops because StopBGM and StopAmb reset the current indices to -1.
		pausingBgm	= currentBgm;
		pausingAmb	= currentAmb;
		
		StopBgmAll();
		StopAmbAll();
	}
	
	public void CancelPauseBGM() {
		// Tracks restart from the beginning because they were stopped rather than paused; a
		// recorded -1 plays nothing.
		PlayBGM( pausingBgm);
		PlayAMB( pausingAmb);
	}
}
