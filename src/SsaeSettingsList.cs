/*
 * Finds settings rows by stage name and name through a dictionary built from Data on first lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class SsaeSettingsList : ScriptableObject
{
	public Dictionary<string, SsaeSettings> DataDict = new Dictionary<string, SsaeSettings>();
	public List<SsaeSettings> Data = new List<SsaeSettings>();

	public SsaeSettingsList() {
	}

	public SsaeSettings GetData(string stageName, string name) {
		setupDictionary();

		var n = stageName+"_"+name;
		// The key for "title" in "Stage1" is "Stage1_title"; a miss returns null without logging.
		if(!DataDict.ContainsKey(n))	return null;

		return DataDict[n];
	}

	void setupDictionary() {
		if(DataDict.Count > 0)	{return;}

		for(int i=0; i<Data.Count; i++) {
			var n = Data[i].StageName + "_" + Data[i].Name;

			// A repeated key is logged and only the first row is kept.
			if(DataDict.ContainsKey(n)) {
				Debug.Log("SsaeSettings.xml内にステージ名とssaeの名前の組み合わせが同じものが存在しています");
			}else {
				DataDict.Add(n, Data[i]);
			}
		}
	}
}
