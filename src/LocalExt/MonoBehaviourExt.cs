/*
 * Shortcuts that run the Transform child searches from a MonoBehaviour and apply one material to
 * named descendants.
 */
using UnityEngine;

namespace LocalExt
{
	public static class MonoBehaviourExt
	{
		public static T GetComponentFromChildren<T>(this MonoBehaviour mb, string name) where T : Component {
			return mb.transform.GetComponentFromChildren<T> (name);
		}
		public static GameObject GetGameObjectFromChildren(this MonoBehaviour mb, string name) {
			return mb.transform.GetGameObjectFromChildren (name);
		}
		/// <summary>
		/// Names with no match are skipped; for each name only the first depth-first match gets the
		/// material.
		/// </summary>
		public static void FindAndSetMaterial(this MonoBehaviour mb, Material mat, params string[] objectNames)
		{
			foreach (string objName in objectNames) {

				GameObject obj = mb.transform.GetGameObjectFromChildren (objName);
				if (obj == null) {
					continue;
				}
				obj.ChangeAllMaterials (mat);

			}
		}
		}
}
