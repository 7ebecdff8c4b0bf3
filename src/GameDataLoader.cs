/*
 * Registers loaders for the preload setting assets and stores each result into a SystemScene found
 * by name. StartLoading adds one loader per asset to a shared ResourceLoaders, each with a
 * callback that writes its result into a SystemScene property. The IsAssetLoaded flag on
 * SystemScene stops a second load, and Unload releases the loaders and clears that flag.
 */
using UnityEngine;
using LocalExt;
using MyCore;

public class GameDataLoader {
	/// <summary>
	/// エクセルから記述された初期化データファイルの数
	/// </summary>
	private const int resourceEventFileNum	= 14;
	
	private SystemScene systemScene = null;

	/// <summary>
	/// 全てのローダー
	/// </summary>
	private ResourceLoaders allLoaders = new ResourceLoaders();

	/// <summary>
	/// 読み込みを開始する
	/// </summary>
	/// <returns>
	/// The loading.
	/// </returns>
	public void StartLoading(MonoBehaviour mb)
	{
		// Needs an object named SystemScene that carries this component.
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

		if (systemScene.IsAssetLoaded) {
			return;
		}

		InvokeLoadingInner(mb, allLoaders, systemScene);
		// Set once the loaders are registered, so later calls return at the check above.
		systemScene.IsAssetLoaded = true;
	}

	/// <summary>
	/// アンロードする
	/// </summary>
	public void Unload() {
		allLoaders.UnloadAll();
		// systemScene stays null when StartLoading never ran, and then there is no flag to clear.
		if (systemScene != null) {
			systemScene.IsAssetLoaded = false;
		}
	}

	/// <summary>
	/// 1つ目の引数の値を、2つ目の引数の値で埋めるメソッド
	/// </summary>
	/// <returns>
	/// The loading inner.
	/// </returns>
	/// <param name='loaders'>
	/// ResourceLoaders
	/// </param>
	/// <param name='setTarget'>
	/// 埋める対象の値
	/// </param>
	public static void InvokeLoadingInner(MonoBehaviour mb, ResourceLoaders loaders, SystemScene setTarget)
	{
		Debug.Log("InvokeLoadingInner()");
		loaders.AddLoader<StageNumData>(mb, "PreLoadData/StageNumSettings", true, res =>
		                                {
				setTarget.StageNumDataProp = res; 
			});
		loaders.AddLoader<SsaeSettingsList>(mb, "PreLoadData/SsaeSettings", true, res =>
		                                    { 
				setTarget.SsaeSettingsListProp = res; 
			});
		loaders.AddLoader<YonkomaViewerResourceSettingsList>(mb, "PreLoadData/YonkomaViewerResourceSettings", true, res => 
			{
				setTarget.YonkomaViewerResourceSettingsListProp = res;
			});
		loaders.AddLoader<StageSelectResourceSettingsList>(mb, "PreLoadData/StageSelectResourceSettings", true, res =>
		                                                   {
				setTarget.StageSelectResourceSettingsListProp = res;
			});
		loaders.AddLoader<HintTextSettingsList>(mb, "PreLoadData/HintTextSettings", true, res =>
		{
				setTarget.HintTextSettingsListProp = res;
			});
        loaders.AddLoader<TwitterTextList>(mb, "PreLoadData/TwitterText", true, res =>
        {
            setTarget.TwitterTextListProp = res;
        });
    }

	private static string getFileName( string path) {
		// Example: "PreLoadData/StageNumSettings.txt" gives "StageNumSettings"; a name without a
		// dot makes Substring throw.
		string str	= getFileNameExt( path);
		int iLen	= str.LastIndexOf( ".");
		str	= str.Substring( 0, iLen);
		
		return str;
	}
	
	private static string getFileNameExt( string path) {
		// With no slash, LastIndexOf returns -1 and the whole path is returned.
		int iLen	= path.LastIndexOf( "/");
		string str	= path.Substring( iLen + 1);	//.で、拡張子を取り除く
		
		return str;
	}
}
