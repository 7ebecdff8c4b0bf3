using System.IO;
using UnityEngine;

/// <summary>
/// The one holder of the player's UserData, read from the save file on first use.
/// </summary>
public class GameDataInstance {
	private static GameDataInstance instance;

	public UserData CurrentData { get; private set; }

	private static string savePath {
		get { return Path.Combine(Application.persistentDataPath, "userdata.dat"); }
	}

	/// <summary>
	/// The first call loads the save, or makes new data when there is none.
	/// </summary>
	public static GameDataInstance TryLoad() {
		if (instance == null) {
			instance = new GameDataInstance();
			instance.CurrentData = new UserData();
			if (File.Exists(savePath)) {
				instance.CurrentData.LoadData(new ByteStorage(File.ReadAllBytes(savePath)), true);
			} else {
				instance.CurrentData.InitData();
			}
		}
		return instance;
	}

	public void Save() {
		var bs = new ByteStorage();
		CurrentData.SaveData(bs);
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllBytes(savePath, bs.ToArray());
	}
}
