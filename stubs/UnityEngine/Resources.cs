// Stand-in for the engine (Unity's API): loads assets from the game's Resources folder, copied
// beside the program. A ScriptableObject is a JSON file of its serialized fields, a texture a PNG
// file, and a prefab a JSON tree of object names, component type names and children.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine {
	public static class Resources {
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		static readonly JsonSerializerOptions options = new JsonSerializerOptions {
			IncludeFields = true,
			Converters = { new JsonStringEnumConverter() }
		};

		public static Object Load(string path) {
			return Load<Object>(path);
		}

		public static T Load<T>(string path) where T : Object {
			string file = Path.Combine(Root, path);
			Object asset = null;
			if (File.Exists(file + ".png")) {
				byte[] png = File.ReadAllBytes(file + ".png");
				// The width and height stand big-endian in the PNG header.
				asset = new Texture2D(readInt(png, 16), readInt(png, 20));
			} else if (File.Exists(file + ".json")) {
				string json = File.ReadAllText(file + ".json");
				if (typeof(ScriptableObject).IsAssignableFrom(typeof(T))) {
					asset = (Object)JsonSerializer.Deserialize(json, typeof(T), options);
				} else {
					asset = prefab(JsonDocument.Parse(json).RootElement, null);
				}
			}
			if (asset != null) {
				asset.name = Path.GetFileName(path);
			}
			return asset as T;
		}

		public static void UnloadAsset(Object assetToUnload) {
		}

		static int readInt(byte[] b, int at) {
			return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
		}

		static GameObject prefab(JsonElement node, Transform parent) {
			GameObject go = new GameObject(node.GetProperty("name").GetString(), true);
			go.transform.parent = parent;
			JsonElement list;
			if (node.TryGetProperty("components", out list)) {
				foreach (JsonElement c in list.EnumerateArray()) {
					go.addComponent(findType(c.GetString()), false);
				}
			}
			if (node.TryGetProperty("children", out list)) {
				foreach (JsonElement child in list.EnumerateArray()) {
					prefab(child, go.transform);
				}
			}
			return go;
		}

		static Type findType(string name) {
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name))
				.First(t => t != null);
		}
	}
}
