/*
 * Recursive name lookups under a Transform, plus setters that place one local coordinate after
 * scaling it by screen height. Searches cover descendants only, never the starting Transform.
 */
using System;
using LocalExt;
using UnityEngine;
using System.Collections.Generic;

namespace LocalExt {
	public static class TransformExt
	{
		/// <summary>
		/// Returns null when no descendant has the name, and also when the first match lacks a T,
		/// since later matches are not tried.
		/// </summary>
		public static T GetComponentFromChildren<T>(this Transform t, string name) where T : Component {
			GameObject target = t.GetGameObjectFromChildren (name);
			if (target == null) {
				return default(T);
			}
			return target.GetComponent<T> ();
		}
		/// <summary>
		/// Depth-first pre-order search: each child is tested before its own subtree, and the first
		/// hit ends it.
		/// </summary>
		public static GameObject GetGameObjectFromChildren(this Transform t, string name) {
			for (int i = 0; i < t.childCount; i++) {
				Transform target = t.GetChild (i);
				if (name.Equals (target.name)) {
					return target.gameObject;
				}
				GameObject recursive_check = GetGameObjectFromChildren (target, name);
				if (recursive_check != null) {
					return recursive_check;
				}
			}
			return null;
		}
		public static List<GameObject> GetGameObjectsFromChildren(this Transform t, string name) {
			List<GameObject> list = new List<GameObject> ();
			procGetGameObjectsFromChildren (t, name, list);
			return list;
		}
		/// <summary>
		/// Adds every match, including matches nested under another match.
		/// </summary>
		public static void procGetGameObjectsFromChildren(Transform t, string name, List<GameObject> ret) {
			for (int i = 0; i < t.childCount; i++) {
				Transform target = t.GetChild (i);
				if (name.Equals (target.name)) {
					ret.Add (target.gameObject);
				}
				procGetGameObjectsFromChildren (target, name, ret);
			}
		}

		public static Transform SetLocalPosX(this Transform t, float x)
		{
			var pos = t.localPosition;
			// The value is multiplied by 960 / Screen.height: x = 100 at height 480 stores 200.
			// The other axes are untouched.
			x = x * 960 / Screen.height;
			pos.x = x;
			t.localPosition = pos;
			return t;
		}
		public static Transform SetLocalPosY(this Transform t, float y)
		{
			var pos = t.localPosition;
			y = y * 960 / Screen.height;
			pos.y = y;
			t.localPosition = pos;
			return t;
		}
		public static Transform SetLocalPosZ(this Transform t, float z)
		{
			var pos = t.localPosition;
			z = z * 960 / Screen.height;
			pos.z = z;
			t.localPosition = pos;
			return t;
		}

	}
}
