using UnityEngine;

/// <summary>
/// MonoBehaviour whose Awake, Update and LateUpdate hand on to overridable methods.
/// </summary>
public class LocalMono : MonoBehaviour {
	void Awake() {
		onAwake();
	}

	void Update() {
		onUpdate();
	}

	void LateUpdate() {
		onLateUpdate();
	}

	protected virtual void onAwake() {
	}

	protected virtual void onUpdate() {
	}

	protected virtual void onLateUpdate() {
	}

	/// <summary>
	/// Destroys the object when there is one.
	/// </summary>
	public static void destroySafety(Object obj) {
		if(obj != null) {
			Destroy(obj);
		}
	}
}
