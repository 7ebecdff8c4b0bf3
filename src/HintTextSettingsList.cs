/*
 * Looks up hint rows by hint number and stage name through a dictionary built from Data on first
 * use, and returns the highest hint number plus one.
 */
using UnityEngine;
using System.Collections.Generic;

public class HintTextSettingsList : ScriptableObject
{
	public Dictionary<string, HintTextSettings> DataDict = new Dictionary<string, HintTextSettings>();
	public List<HintTextSettings> Data = new List<HintTextSettings>();

	public HintTextSettingsList() {
	}

	/// <summary>
	/// The key for hint 2 of "Stage1" is "2_Stage1"; a missing key logs a message and returns null.
	/// </summary>
	public HintTextSettings GetData(string stageName, int hintNo){

		setupDictionary();
		var name = hintNo + "_" + stageName;
		if(!DataDict.ContainsKey(name)){
			Debug.Log(stageName + ".sspj内の" + this.name + "の設定データがHintTextSettings.assetにありません");
			return null;
		}

		return DataDict[name];
	}

	void setupDictionary(){
		if(DataDict.Count > 0)	{return;}
		for(int i=0; i<Data.Count; i++){
			var name = Data[i].HintNo + "_" + Data[i].StageName;
			// A row that repeats a key is logged and skipped, so the first row wins.
			if(DataDict.ContainsKey(name)){
				Debug.Log("HintTextSettings.xml内にステージ名とヒントナンバーの組み合わせが同じものが存在しています");
			}else{
				DataDict.Add(name, Data[i]);
			}
		}
	}
	static int hintCountMax = 0;
	public int GetHintCountMax(){

		// The result is cached in a static field shared by all instances. HintNo 0, 1 and 2 give
		// 3, and no rows give 1.
		if(hintCountMax == 0){
			var max = 0;

			for(var i=0; i<Data.Count; i++){
				if(max < Data[i].HintNo){	
					max = Data[i].HintNo;
				}
			}
			hintCountMax = max + 1;
		}
		return hintCountMax;
	}

}
