// Example host: does the engine's part (the screen, a camera, the object "SystemScene"), then runs
// frames; the game starts on the stage select screen and its debug overlay is printed.
using UnityEngine;

public static class Program {
	public static void Main() {
		Screen.width = 1080;
		Screen.height = 1920;
		new GameObject("Main Camera").AddComponent<Camera>().orthographicSize = AdjustCamera.DefaultOrthographicSize;
		GameObject system = new GameObject("SystemScene");
		system.AddComponent<SystemScene>();
		system.AddComponent<DebugDisplay>();
		for (int i = 0; i < 3; i++) {
			EngineHost.Frame();
		}
		Debug.Log("scene: " + system.GetComponent<SystemScene>().CurrentSceneName);
		Debug.Log(GUI.LastLabel);
	}
}
