/*
 * Looks up tweet text entries by stage name. GetData first copies the serialized Data list into
 * DataDict, then returns the matching entry, or logs and returns null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Twitter用テキスト一覧
/// </summary>
public class TwitterTextList : ScriptableObject
{
	public Dictionary<string, TwitterText> DataDict = new Dictionary<string, TwitterText>();
	public List<TwitterText> Data = new List<TwitterText>();

	/// <summary>
	/// ステージ名からTwitterTextを取得
	/// </summary>
	public TwitterText GetData (string stageName)
	{
		setupDictionary();

		string key = stageName;
		if (!DataDict.ContainsKey(key))
		{
			Debug.Log(stageName + ".sspj内の" + name + "の設定データがTwitterText.assetにありません");
			return null;
		}

		return DataDict[key];
	}

    private void setupDictionary()
	{
		// The copy runs only while DataDict is empty, so entries added to Data afterwards are
		// never indexed.
		if (DataDict.Count > 0) return;
		foreach (var d in Data)
		{
			string key = d.StageName;
			// When stage names repeat, the first entry is kept.
			if (DataDict.ContainsKey(key))
			{
				Debug.Log("TwitterText.xml内にステージ名が同じものが存在しています");
				continue;
			}
			DataDict.Add(key, d);
		}
	}

}

/// <summary>
/// Twitter用テキストのデータ
/// </summary>
[System.Serializable]
public class TwitterText
{
    public int No = -1;
    public string StageName = string.Empty;
    public string TextSuccess = string.Empty;
    public string TextFailed = string.Empty;
}
