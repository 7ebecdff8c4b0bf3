// Stand-in for the engine (Unity's API): the host's part. Frame() runs one engine frame over the
// active objects and enabled behaviours: Start before a behaviour's first Update, then Update,
// coroutines, LateUpdate and OnGUI. Engine time advances 1/targetFrameRate a frame (1/30 when unset).
using System.Linq;

namespace UnityEngine {
	public static class EngineHost {
		public static void Frame() {
			Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
			Time.time += Time.deltaTime;
			MonoBehaviour[] live = behaviours();
			foreach (MonoBehaviour mb in live.Where(b => !b.started)) {
				mb.started = true;
				mb.call("Start");
			}
			run(live, "Update");
			foreach (MonoBehaviour mb in behaviours()) {
				foreach (Coroutine co in mb.coroutines.ToArray()) {
					if (co.resumeTime <= Time.time && isLive(mb)) {
						mb.step(co);
					}
				}
			}
			run(behaviours(), "LateUpdate");
			GUI.LastLabel = null;
			run(behaviours(), "OnGUI");
		}

		/// <summary>
		/// Destroys every object of the scene, for a new start.
		/// </summary>
		public static void Reset() {
			foreach (GameObject go in GameObject.sceneObjects.ToArray()) {
				Object.Destroy(go);
			}
			Input.touches = new Touch[0];
		}

		static MonoBehaviour[] behaviours() {
			return GameObject.sceneObjects.Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
		}

		static bool isLive(MonoBehaviour mb) {
			return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		static void run(MonoBehaviour[] list, string method) {
			foreach (MonoBehaviour mb in list.Where(b => b.started && isLive(b))) {
				mb.call(method);
			}
		}
	}
}
