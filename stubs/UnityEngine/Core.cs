// Stand-in for the engine (Unity's API): objects, components, the transform hierarchy and the
// component lifecycle that the game's scripts use. Only the members that src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Destroyed objects still compare as non-null here, unlike Unity, which overloads == so that
	/// they equal null.
	/// </summary>
	public class Object {
		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// A GameObject is cloned with its children and components; the clones get Awake.
		/// </summary>
		public static Object Instantiate(Object original) {
			// Unity also clones components and assets and adds "(Clone)" to the clone's name; this
			// stub throws for them and keeps the name.
			GameObject go = original as GameObject;
			if (go == null) {
				throw new ArgumentException("only GameObjects are instantiated here");
			}
			GameObject clone = go.cloneTree(null);
			clone.awakeTree();
			return clone;
		}

		/// <summary>
		/// Destruction happens at once here, whereas Unity delays it until after the current Update
		/// loop.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj == null || obj.destroyed) {
				return;
			}
			obj.destroyed = true;
			obj.onDestroyed();
		}

		/// <summary>
		/// Does nothing in this stub; Unity keeps the target alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
		}

		internal virtual void onDestroyed() {
		}
	}

	public class ScriptableObject : Object {
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) {
			m_Type0 = requiredComponent;
		}
	}

	public enum SendMessageOptions {
		DontRequireReceiver
	}

	public class GameObject : Object {
		/// <summary>
		/// Every object of the scene, in the order of creation; prefab assets are not in it.
		/// </summary>
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		bool active = true;

		public GameObject(string name) : this(name, false) {
		}

		internal GameObject(string name, bool asset) {
			this.name = name;
			isAsset = asset;
			if (!asset) {
				sceneObjects.Add(this);
			}
			addComponent(typeof(Transform), false);
		}

		public Transform transform {
			get { return (Transform)components[0]; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			active = value;
		}

		/// <summary>
		/// The first active object of the scene with that name, at any depth.
		/// </summary>
		public static GameObject Find(string name) {
			return sceneObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public T GetComponent<T>() where T : class {
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component {
			return (T)addComponent(typeof(T), !isAsset);
		}

		internal Component addComponent(Type type, bool awake) {
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (!components.Any(c => req.m_Type0.IsInstanceOfType(c))) {
					addComponent(req.m_Type0, awake);
				}
			}
			Component comp = (Component)Activator.CreateInstance(type, true);
			comp.gameObject = this;
			components.Add(comp);
			if (awake && activeInHierarchy) {
				comp.awake();
			}
			return comp;
		}

		internal GameObject cloneTree(Transform parent) {
			GameObject clone = new GameObject(name, false);
			clone.active = active;
			clone.components.Clear();
			foreach (Component c in components) {
				Component copy = c.clone();
				copy.gameObject = clone;
				clone.components.Add(copy);
			}
			clone.transform.children.Clear();
			clone.transform.parentTransform = parent;
			if (parent != null) {
				parent.children.Add(clone.transform);
			}
			foreach (Transform child in transform.children) {
				child.gameObject.cloneTree(clone.transform);
			}
			return clone;
		}

		internal void awakeTree() {
			if (!activeInHierarchy) {
				return;
			}
			foreach (Component c in components.ToArray()) {
				c.awake();
			}
			foreach (Transform child in transform.children.ToArray()) {
				child.gameObject.awakeTree();
			}
		}

		internal override void onDestroyed() {
			if (transform.parent != null) {
				transform.parent.children.Remove(transform);
			}
			sceneObjects.Remove(this);
			foreach (Transform child in transform.children.ToArray()) {
				Destroy(child.gameObject);
			}
			foreach (Component c in components.Skip(1).ToArray()) {
				Destroy(c);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : class {
			return gameObject.GetComponent<T>();
		}

		/// <summary>
		/// This object's components first, then its descendants', depth first.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : class {
			// Inactive children are included here, whereas Unity's call without includeInactive
			// leaves out inactive objects.
			List<T> list = new List<T>();
			collect(transform, list);
			return list.ToArray();
		}

		static void collect<T>(Transform t, List<T> list) where T : class {
			list.AddRange(t.gameObject.components.OfType<T>());
			foreach (Transform child in t.children) {
				collect(child, list);
			}
		}

		/// <summary>
		/// Calls the named one-argument method on each MonoBehaviour of this object.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			// Options is ignored and a missing receiver stays silent here, whereas Unity reports
			// an error unless DontRequireReceiver is given.
			foreach (MonoBehaviour mb in gameObject.components.OfType<MonoBehaviour>().ToArray()) {
				MethodInfo m = MonoBehaviour.findMethod(mb.GetType(), methodName, 1);
				if (m != null) {
					m.Invoke(mb, new object[] { value });
				}
			}
		}

		internal virtual Component clone() {
			// This is a shallow copy, so references to objects inside the cloned hierarchy still
			// point at the originals, whereas Unity remaps them to the clones.
			return (Component)MemberwiseClone();
		}

		internal virtual void awake() {
		}

		internal override void onDestroyed() {
			gameObject.components.Remove(this);
		}
	}

	public class Transform : Component {
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		/// <summary>
		/// Setting the parent keeps the world position, as the engine does.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
				position = world;
			}
		}

		public Vector3 position {
			get {
				if (parentTransform == null) {
					return localPosition;
				}
				// Rotation is not modelled here; Unity's world position also applies the parents'
				// rotations.
				return parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
			}
			set {
				if (parentTransform == null) {
					localPosition = value;
					return;
				}
				Vector3 s = parentTransform.lossyScale;
				Vector3 d = value - parentTransform.position;
				localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		internal override Component clone() {
			Transform t = (Transform)base.clone();
			t.children = new List<Transform>();
			return t;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Coroutine {
		internal IEnumerator routine;
		internal float resumeTime;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>
		/// Runs the routine up to its first yield now, then once a frame after Update.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine co = new Coroutine { routine = routine };
			coroutines.Add(co);
			step(co);
			return co;
		}

		internal void step(Coroutine co) {
			if (!co.routine.MoveNext()) {
				coroutines.Remove(co);
				return;
			}
			// Any yielded value other than WaitForSeconds, a nested coroutine included, resumes on
			// the next frame, whereas Unity waits for a yielded coroutine to finish.
			WaitForSeconds wait = co.routine.Current as WaitForSeconds;
			co.resumeTime = wait == null ? 0 : Time.time + wait.seconds;
		}

		internal override Component clone() {
			MonoBehaviour mb = (MonoBehaviour)base.clone();
			mb.started = false;
			mb.coroutines = new List<Coroutine>();
			return mb;
		}

		internal override void awake() {
			call("Awake");
		}

		internal override void onDestroyed() {
			base.onDestroyed();
			coroutines.Clear();
			call("OnDestroy");
		}

		internal void call(string method) {
			MethodInfo m = findMethod(GetType(), method, 0);
			if (m == null) {
				return;
			}
			try {
				m.Invoke(this, null);
			} catch (TargetInvocationException e) {
				Debug.Log(GetType().Name + "." + method + ": " + e.InnerException);
			}
		}

		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		/// <summary>
		/// A method of the class or of its bases, private ones included.
		/// </summary>
		internal static MethodInfo findMethod(Type type, string name, int argCount) {
			string key = type.FullName + "." + name + "/" + argCount;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) {
				return found;
			}
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
			}
			methodCache[key] = found;
			return found;
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}
}
