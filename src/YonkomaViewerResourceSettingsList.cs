/*
 * Asset holding viewer settings as a serialized list; lookups by stage name go through a
 * dictionary built from that list on the first lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class YonkomaViewerResourceSettingsList : ScriptableObject
{
    public Dictionary<string, YonkomaViewerResourceSettings> DataDict = new Dictionary<string, YonkomaViewerResourceSettings>();
    public List<YonkomaViewerResourceSettings> Data = new List<YonkomaViewerResourceSettings>();

    public YonkomaViewerResourceSettings GetData(string stageName)
    {
        setupDictionary();

        if (!DataDict.ContainsKey(stageName))
        {
            Debug.Log(stageName + "ページの設定データがYonkomaViewerResourceSettings.assetにありません");
            // Unknown stage names are logged and give null, so callers must check the result.
            return null;
        }

        return DataDict[stageName];
    }

    private void setupDictionary()
    {
        // Builds only while the dictionary is empty, so changes to Data after the first lookup are
        // not seen.
        if (DataDict.Count > 0) return;

        for (int i = 0; i < Data.Count; ++i)
        {
            var name = Data[i].StageName;
            // When stage names repeat, the first entry wins and later ones are logged and skipped.
            if (DataDict.ContainsKey(name))
            {
                Debug.Log("YonkomaViewerResourceSettings.xml内にとテクスチャ名の名前の組み合わせが同じものが存在しています");
                continue;
            }

            DataDict.Add(name, Data[i]);

        }
    }
}
