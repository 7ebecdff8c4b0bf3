// Stand-in for the engine (Unity's API): log, application settings, the immediate-mode GUI label,
// the profiler's memory figures, engine time and the Android player's Java bridge.
using System;
using System.IO;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Application {
		public static bool isPlaying {
			get { return true; }
		}

		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// A setting: the folder named by PERSISTENT_DATA_PATH, else one under the temp folder.
		/// </summary>
		public static string persistentDataPath { get; set; } =
			Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-persistent-data");
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public class GUISkin : ScriptableObject {
	}

	public static class GUI {
		public static GUISkin skin { get; set; }

		/// <summary>
		/// The text of the last label of the frame, kept for a reader; null when none was drawn.
		/// </summary>
		public static string LastLabel { get; internal set; }

		public static void Label(Rect position, string text) {
			LastLabel = text;
		}
	}

	public class AndroidJavaObject {
		readonly string className;

		public AndroidJavaObject(string className) {
			this.className = className;
		}

		/// <summary>
		/// Only toString is answered, as Java writes it.
		/// </summary>
		public T Call<T>(string methodName) {
			if (methodName != "toString") {
				throw new NotSupportedException(methodName);
			}
			return (T)(object)(className + "@" + GetHashCode().ToString("x"));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {
		}

		/// <summary>
		/// A static field of the Java class, as an object of a class named after it.
		/// </summary>
		public T GetStatic<T>(string fieldName) {
			return (T)(object)new AndroidJavaObject(fieldName);
		}
	}
}

namespace UnityEngine.Profiling {
	/// <summary>
	/// The four memory figures, taken from the .NET runtime.
	/// </summary>
	public static class Profiler {
		public static long GetMonoUsedSizeLong() {
			return GC.GetTotalMemory(false);
		}

		public static long GetMonoHeapSizeLong() {
			return Math.Max(GC.GetGCMemoryInfo().HeapSizeBytes, GC.GetTotalMemory(false));
		}

		public static long GetTotalAllocatedMemoryLong() {
			return Environment.WorkingSet;
		}

		public static long GetTotalReservedMemoryLong() {
			return Math.Max(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes, Environment.WorkingSet);
		}
	}
}
