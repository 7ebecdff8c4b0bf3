using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 衝突判定の情報
/// </summary>
public struct CollisionData
{
	/// <summary>
	/// 判定スロットの設定名
	/// </summary>
	public string Name;
	/// <summary>
	/// 影響の対象となるスロット
	/// </summary>
	public List<string> Target;
	/// <summary>
	/// 過去に使われたアニメの判定に使われたか
	/// </summary>
	public bool IsUsed;
	public CollisionData (string name)
	{
		Name = name;
		Target = new List<string>();
		IsUsed = false;
	}
}

/// <summary>
/// ssaeの情報
/// </summary>
public struct SsaeData
{
	public string PauseCategory;
	/// <summary>
	/// ssaeプレハブを制御する
	/// </summary>
	public Script_SpriteStudio_Root Ssae;

	/// <summary>
	/// タッチされた時の処理
	/// </summary>
	public Action OnTouched;
	/// <summary>
	/// 現在のアニメーションを管理する変数
	/// </summary>
	public int State;
	public List<string> CommandsKeyDict;
	public Dictionary<int, CollisionData> CollidersList;
	public string LastAnimeCommandId;
	public int Koma;
	public SsaeData (Script_SpriteStudio_Root ssae, string ud, string pauseCategory, int koma)
	{
		PauseCategory = pauseCategory;
		Ssae = ssae;
		OnTouched = () => {};
		State = -1;
		CommandsKeyDict = new List<string>();
		CollidersList = new Dictionary<int, CollisionData>();
		LastAnimeCommandId = string.Empty;
		Koma = koma;
	}
	public static SsaeData DefaultValue ()
	{
		return new SsaeData();
	}
}

/// <summary>
/// コマンドの情報
/// </summary>
public struct CommandInfo
{
	/// <summary> コマンド本体 </summary>
	public CommandGroup CmdGroup;
	/// <summary> アニメ終了時の処理 </summary>
	public Action OnEndAnime;
	/// <summary> 指定されたフレーム数 </summary>
	public int ReadedFrame;
	public CommandInfo(CommandGroup c)
	{
		CmdGroup = c;
		OnEndAnime = () => {};
		ReadedFrame = -1;
	}
}

/// <summary>
/// ステージサムネイルの情報
/// </summary>
public struct ThumbnailData
{
	/// <summary>
	/// 当たり判定とアニメーションを制御する
	/// </summary>
	public Script_SpriteStudio_Root Ssae;
	/// <summary>
	/// SSAEに登録されたコリジョンに割り振られたナンバー
	/// </summary>
	public int ColliderId;

	public ThumbnailData(Script_SpriteStudio_Root ssae, int colId)
	{
		Ssae = ssae;
		ColliderId = colId;
	}

	public static ThumbnailData DefaultValue()
	{
		return new ThumbnailData();
	}
}

/// <summary>
/// コマンドの判定用
/// </summary>
public class WaitCommandData
{
	/// <summary>
	/// 数字かどうかの判定
	/// </summary>
	public bool IsNumData;
	/// <summary>
	/// 監視対象
	/// </summary>
	public string Jouken = string.Empty;
	public int State;
	public WaitCommandData(string j, bool b, int s = 0)
	{
		Jouken = j;
		IsNumData = b;
		State = s;
	}
	public bool WaitForRemove;
}
