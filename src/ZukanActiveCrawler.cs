/*
 * Records active GameObjects from a hierarchy so SetActive can switch them together. Repeated
 * scans add duplicates until Clear is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZukanActiveCrawler{
	List<GameObject> activeList;

	public ZukanActiveCrawler() {
		activeList = new List<GameObject>();
	}

	public void Scan(GameObject go) {
		// An inactive object ends the walk, so its children are never recorded.
		if(go.activeSelf == false)	return;

		activeList.Add(go);

		for(int i=0; i<go.transform.childCount; i++) {
			var child = go.transform.GetChild(i).gameObject;
			Scan(child);
		}
	}

	public void ScanFull(GameObject go) {
		// Visits the whole tree and records any object whose own flag is on, even under an
		// inactive parent.
		if(go.activeSelf == true) {
			activeList.Add(go);
		}

		for(int i=0; i<go.transform.childCount; i++) {
			var child = go.transform.GetChild(i).gameObject;
			ScanFull(child);
		}
	}

	public void Clear() {
		activeList.Clear();
	}

	public void SetActive(bool b) {
		foreach(var go in activeList) {
			go.SetActive(b);
		}
	}
}
