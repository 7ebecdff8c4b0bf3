// Stand-in for the sprite animation player (SpriteStudio's player for Unity). Nothing is drawn:
// parts are the GameObjects below the root, named as in its prefab; hiding a part deactivates it,
// a played animation ends a fixed number of frames later, and changed textures are kept per index.
using System.Collections.Generic;
using UnityEngine;

public static class Library_SpriteStudio {
	public delegate bool FunctionCallBackPlayEnd(Script_SpriteStudio_Root scriptRoot, GameObject objectControl);

	public static class Miscellaneousness {
		public static class Asset {
			/// <summary>
			/// Instantiates the prefab under the parent and returns the instance.
			/// </summary>
			public static GameObject PrefabInstantiateChild(GameObject gameObjectParent, GameObject prefab, GameObject gameObjectOld, bool flagInstanceUnderControlRenew) {
				GameObject instance = (GameObject)Object.Instantiate(prefab);
				instance.transform.parent = gameObjectParent.transform;
				instance.transform.localPosition = prefab.transform.localPosition;
				return instance;
			}
		}
	}
}

public class Script_SpriteStudio_ManagerDraw : MonoBehaviour {
}

public class Script_SpriteStudio_Root : MonoBehaviour {
	/// <summary>
	/// How many frames an animation plays before it ends.
	/// </summary>
	public const int AnimationFrames = 10;

	public enum PlayStyle {
		NO_CHANGE = -1
	}

	public GameObject InstanceGameObjectControl;
	public Script_SpriteStudio_ManagerDraw InstanceManagerDraw;
	public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd;
	public bool FlagHideForce;
	/// <summary>
	/// The textures set by TextureChangeTableMaterial, by index.
	/// </summary>
	public Dictionary<int, Texture> TextureTable = new Dictionary<int, Texture>();
	public bool IsPlaying { get; private set; }
	int framesLeft;

	List<GameObject> parts() {
		List<GameObject> list = new List<GameObject>();
		foreach (Transform t in GetComponentsInChildren<Transform>()) {
			if (t != transform) {
				list.Add(t.gameObject);
			}
		}
		return list;
	}

	public int IDGetParts(string name) {
		return parts().FindIndex(go => go.name == name);
	}

	public bool HideSetForce(int id, bool flagSwitch) {
		parts()[id].SetActive(!flagSwitch);
		return true;
	}

	public bool AnimationPlay(int no, int timesPlay, int frameInitial, float rateTime, PlayStyle kindStylePlay, string labelStart, int frameOffsetStart, string labelEnd, int frameOffsetEnd) {
		IsPlaying = true;
		framesLeft = AnimationFrames;
		return true;
	}

	public void AnimationStop() {
		IsPlaying = false;
	}

	public bool TextureChangeTableMaterial(int index, Texture texture) {
		TextureTable[index] = texture;
		return true;
	}

	void Update() {
		if (!IsPlaying || --framesLeft > 0) {
			return;
		}
		IsPlaying = false;
		if (FunctionPlayEnd != null) {
			FunctionPlayEnd(this, InstanceGameObjectControl);
		}
	}
}

public class Script_SpriteStudio_DataAnimation : ScriptableObject {
	public class UserDataValue {
		public string Text = string.Empty;
	}

	public class UserDataList {
		public UserDataValue[] ListValue = new UserDataValue[0];
	}

	public class AnimationParts {
		public UserDataList UserData = new UserDataList();
	}

	public class Animation {
		public AnimationParts[] ListAnimationParts = new AnimationParts[0];

		public AnimationParts DataGetAnimationParts(int index) {
			return ListAnimationParts[index];
		}
	}

	public Animation[] ListDataAnimation = new Animation[0];

	public int CountGetAnimation() {
		return ListDataAnimation.Length;
	}

	public Animation DataGetAnimation(int index) {
		return ListDataAnimation[index];
	}
}
