// Stand-in for the engine (Unity's API): meshes, renderers, textures, the camera, the screen, touch
// input and raycasts against mesh colliders. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Mesh : Object {
		Vector3[] meshVertices = new Vector3[0];
		Vector2[] meshUv = new Vector2[0];
		Color[] meshColors = new Color[0];
		int[] meshTriangles = new int[0];

		public Vector3[] vertices {
			get { return (Vector3[])meshVertices.Clone(); }
			set { meshVertices = (Vector3[])value.Clone(); }
		}

		public Vector2[] uv {
			get { return (Vector2[])meshUv.Clone(); }
			set { meshUv = (Vector2[])value.Clone(); }
		}

		public Color[] colors {
			get { return (Color[])meshColors.Clone(); }
			set { meshColors = (Color[])value.Clone(); }
		}

		public int[] triangles {
			get { return (int[])meshTriangles.Clone(); }
			set { meshTriangles = (int[])value.Clone(); }
		}

		/// <summary>
		/// The bounds are taken from the vertices when a ray is cast.
		/// </summary>
		public void RecalculateBounds() {
		}
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
	}

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class Material : Object {
		public Texture mainTexture;
	}

	public class Renderer : Component {
		public bool enabled = true;
		Material[] ownMaterials = new Material[0];
		bool instanced;

		/// <summary>
		/// The renderer's own material instances, copied from the assigned ones at the first read,
		/// in a new array each read.
		/// </summary>
		public Material[] materials {
			get {
				if (!instanced) {
					ownMaterials = ownMaterials.Select(m => m == null ? null : new Material { name = m.name, mainTexture = m.mainTexture }).ToArray();
					instanced = true;
				}
				return (Material[])ownMaterials.Clone();
			}
			set {
				ownMaterials = (Material[])value.Clone();
				instanced = false;
			}
		}

		/// <summary>
		/// The assigned materials, instances once they are made, with no copy made.
		/// </summary>
		public Material[] sharedMaterials {
			get { return (Material[])ownMaterials.Clone(); }
		}

		public Material material {
			get { return ownMaterials.Length == 0 ? null : materials[0]; }
			set { materials = ownMaterials.Length == 0 ? new[] { value } : new[] { value }.Concat(ownMaterials.Skip(1)).ToArray(); }
		}

		internal override Component clone() {
			Renderer r = (Renderer)base.clone();
			r.instanced = false;
			return r;
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class SpriteRenderer : Renderer {
		public Color color = new Color(1, 1, 1, 1);
	}

	public static class Screen {
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
	}

	public enum TouchPhase {
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch {
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input {
		/// <summary>
		/// Set by the host.
		/// </summary>
		public static Touch[] touches { get; set; } = new Touch[0];

		public static int touchCount {
			get { return touches.Length; }
		}
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5f;

		public static Camera main {
			get {
				return GameObject.sceneObjects.Where(go => go.activeInHierarchy)
					.Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		/// <summary>
		/// An orthographic camera: the ray starts at the screen point on the camera's plane and looks
		/// along z.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 pos) {
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 p = transform.position;
			return new Ray(new Vector3(p.x + (pos.x - Screen.width / 2f) * unit, p.y + (pos.y - Screen.height / 2f) * unit, p.z), new Vector3(0, 0, 1));
		}
	}

	public static class Physics {
		/// <summary>
		/// Every active mesh collider whose world bounds the ray crosses.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray) {
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject go in GameObject.sceneObjects.Where(g => g.activeInHierarchy).ToArray()) {
				MeshCollider mc = go.GetComponent<MeshCollider>();
				if (mc == null || !mc.enabled || mc.sharedMesh == null || mc.sharedMesh.vertices.Length == 0) {
					continue;
				}
				Vector3 pos = go.transform.position;
				Vector3 scale = go.transform.lossyScale;
				Vector3[] world = mc.sharedMesh.vertices.Select(v => pos + Vector3.Scale(scale, v)).ToArray();
				if (crosses(ray, world)) {
					hits.Add(new RaycastHit { transform = go.transform });
				}
			}
			return hits.ToArray();
		}

		static bool crosses(Ray ray, Vector3[] points) {
			float near = 0, far = float.MaxValue;
			for (int axis = 0; axis < 3; axis++) {
				Func<Vector3, float> at = v => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
				float min = points.Min(at), max = points.Max(at), o = at(ray.origin), d = at(ray.direction);
				if (d == 0) {
					if (o < min || o > max) {
						return false;
					}
					continue;
				}
				float t1 = (min - o) / d, t2 = (max - o) / d;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far;
		}
	}
}
