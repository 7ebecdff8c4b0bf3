namespace LocalUtil {
	public static class DebugFlgChecker {
		/// <summary>
		/// On in a debug build.
		/// </summary>
#if DEBUG
		public static bool IsDebugMode = true;
#else
		public static bool IsDebugMode = false;
#endif
	}
}
