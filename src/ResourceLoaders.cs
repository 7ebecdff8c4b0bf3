using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MyCore {
	/// <summary>
	/// Loads assets from Resources and hands each to its callback; UnloadAll releases them all.
	/// </summary>
	public class ResourceLoaders {
		private List<UnityEngine.Object> loaded = new List<UnityEngine.Object>();

		/// <summary>
		/// isSync loads at once; otherwise on the next frame, in a coroutine of mb.
		/// </summary>
		public void AddLoader<T>(MonoBehaviour mb, string path, bool isSync, Action<T> onLoaded) where T : UnityEngine.Object {
			if (isSync) {
				load(path, onLoaded);
			} else {
				mb.StartCoroutine(loadNextFrame(path, onLoaded));
			}
		}

		private IEnumerator loadNextFrame<T>(string path, Action<T> onLoaded) where T : UnityEngine.Object {
			yield return null;
			load(path, onLoaded);
		}

		private void load<T>(string path, Action<T> onLoaded) where T : UnityEngine.Object {
			T res = Resources.Load<T>(path);
			if (res == null) {
				Debug.Log(path + " が読み込めませんでした");
				return;
			}
			loaded.Add(res);
			onLoaded(res);
		}

		public void UnloadAll() {
			foreach (var res in loaded) {
				Resources.UnloadAsset(res);
			}
			loaded.Clear();
		}
	}
}
