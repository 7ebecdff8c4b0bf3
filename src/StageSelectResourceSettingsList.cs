/*
 * Finds the row for a page number through a dictionary built from Data on first lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageSelectResourceSettingsList : ScriptableObject
{
	public Dictionary<int, StageSelectResourceSettings> DataDict = new Dictionary<int, StageSelectResourceSettings>();
	public List<StageSelectResourceSettings> Data = new List<StageSelectResourceSettings>();

	public StageSelectResourceSettingsList() {
	}

	public StageSelectResourceSettings GetData(int page){

		setupDictionary();
		// A page with no row logs a message and returns null.
		if(!DataDict.ContainsKey(page)){
			Debug.Log(page + "ページの設定データがStageSelectResourceSettings.assetにありません");
			return null;
		}

		return DataDict[page];
	}

	void setupDictionary(){
		if(DataDict.Count > 0)	{return;}
		for(int i=0; i<Data.Count; i++){
			var page = Data[i].Page;
			// Rows that repeat a page number are logged and skipped, so the first one wins.
			if(DataDict.ContainsKey(page)){
				Debug.Log("StageSelectResourceSettings.xml内にページ数とテクスチャ名の名前の組み合わせが同じものが存在しています");
			}else{
				DataDict.Add(page, Data[i]);
			}
		}
	}

}
