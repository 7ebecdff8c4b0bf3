/*
 * Draws a debug overlay of Mono and total memory use with their peaks, followed by tagged strings,
 * when both the debug flag and isDebugDisplay are set. Callers fill the strings through the Add
 * methods, and the common set is listed before the per-scene set, which is the only one Clear
 * empties. Update writes the non-empty user-data text of a SpriteStudio animation to the console
 * each time a different one is assigned. PrintMessage keeps a static newest-first log capped by
 * length.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using UnityEngine.Profiling;
using LocalUtil;

public class DebugDisplay : MonoBehaviour
{
	//----------
	const int		logMax		= 2048;
	//----------
	
	private Dictionary<string,string>	displaySceneStringList	= new Dictionary<string, string>();
	private Dictionary<string,string>	displayCommonStringList	= new Dictionary<string, string>();
	private Rect client;
	private int page = 0;

	public bool isDebugDisplay;
	/// <summary>
	/// When true, PrintMessage drops messages; Awake resets it to false.
	/// </summary>
	private static bool	isFreezing;
	
	public GUISkin skin;
	
	public void Clear() {
		if( displaySceneStringList == null) { return; }
		
		displaySceneStringList.Clear();
	}
	
	public void AddDisplayString( string tag, string str) {
		if( displaySceneStringList.ContainsKey( tag)) {
			displaySceneStringList[tag]	= str;
		} else {
			displaySceneStringList.Add( tag, str);
		}
	}
	
	public void AddDisplayCommonString( string tag, string str) {
		if( displayCommonStringList.ContainsKey( tag)) {
			displayCommonStringList[tag]	= str;
		} else {
			displayCommonStringList.Add( tag, str);
		}
	}
	
	void Awake() {
		// Sized once at Awake, so the label area does not follow later changes in screen size.
		this.client = new Rect(0, 0, Screen.width, Screen.height);
		Application.targetFrameRate = 30;
		this.isDebugDisplay = true;
		isFreezing	= false;
	}
	
	void Start()
	{
		// Uses Android's UnityPlayer class to fetch the current activity and logs its string form.
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject ac = up.GetStatic<AndroidJavaObject>("currentActivity");
		DebugDisplay.PrintMessage(ac.Call<string>("toString"));
	}
	
	void OnApplicationQuit() {
	}
	
	void OnApplicationFocus( bool focus) {
	}
	
	void Update() {
		// Comparing with the previous reference makes the dump run once for each newly assigned
		// animation instead of every frame.
		if(DebugCheckAnimation != null && DebugCheckAnimation != debugCheckAnimationTemp){
			for (int i=0; i < DebugCheckAnimation.CountGetAnimation(); i++){
				for (int j=0; j < DebugCheckAnimation.DataGetAnimation(i).ListAnimationParts.Length; j++){
					for (int k=0; k < DebugCheckAnimation.DataGetAnimation(i).DataGetAnimationParts(j).UserData.ListValue.Length; k++){
						string str = DebugCheckAnimation.DataGetAnimation(i).DataGetAnimationParts(j).UserData.ListValue[k].Text;
						if (str.Length == 0) continue;
						// Parts and values are counted from 1 in the log.
						int a = j+1;
						int b = k+1;
						Debug.Log(DebugCheckAnimation.name + "の" + a + "番目のパーツの" + b + "個目のユーザーデータ" + System.Environment.NewLine + str);
					}
				}
			}
		}
		debugCheckAnimationTemp	= DebugCheckAnimation;
	}
	
	void OnGUI(){
		if( DebugFlgChecker.IsDebugMode == false) { return; }
		
		GUI.skin = skin;
		if (!this.isDebugDisplay) {
			return;
		}
		
		if( page == 0) {
			long mono		= Profiler.GetMonoUsedSizeLong();
			long monoTotal	= Profiler.GetMonoHeapSizeLong();
			long total		= Profiler.GetTotalAllocatedMemoryLong();
			long totalTotal	= Profiler.GetTotalReservedMemoryLong();
			if( monoMax < mono) {
				monoMax	= mono;
			}
			if( totalMax < total) {
				totalMax	= total;
			}
			// Example: 30720 kb used of a 40960 kb heap shows 75.0%.
			string str			=
				string.Format(
					"mono:{0}/{1} kb({2:f1}%)  max:{3}\n" +
					"total:{4}/{5} kb({6:f1}%)  max:{7}\n",
					mono/1024, monoTotal/1024, 100.0*mono/monoTotal, monoMax/1024,
					total/1024, totalTotal/1024, 100.0*total/totalTotal, totalMax/1024
				);
			
			string	str2	= string.Empty;
			foreach( var item in displayCommonStringList) {
				str2	+= "[" + item.Key + "] " + item.Value + "\r\n";
			}
			foreach( var item in displaySceneStringList) {
				str2	+= "[" + item.Key + "] " + item.Value + "\r\n";
			}
			
			GUI.Label( client, str + "\r\n" + str2);
		}
	}
	
	private static StringBuilder log;
	public static void PrintMessage(System.Object str) {
		if( isFreezing) { return; }
		
		if(log == null) { log = new StringBuilder(); }
		// New text goes at the front, so the tail holds the oldest text; cutting from index logMax
		// keeps the newest 2048 characters, so a 2100-character log loses its last 52.
		log.Insert(0, string.Format("{0}\n", str));
		if (log.Length > logMax) {
			//定数超えの時は超過経過分だけ前方から削る
			int removeNum	= log.Length - logMax;
			log.Remove( logMax, removeNum);
		}
	}
	
	public DebugDisplay() {
	}

	public Script_SpriteStudio_Root			DebugCheckCollision;		//デバッグコリジョン情報を表示する
	public Script_SpriteStudio_DataAnimation DebugCheckAnimation;		//、アニメーションデータ
	private Script_SpriteStudio_DataAnimation	debugCheckAnimationTemp;

	private long monoMax;
	private long totalMax;
}
