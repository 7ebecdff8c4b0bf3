/// <summary>
/// 当たり判定上でのコマンド
/// </summary>
[System.Serializable]
public class CommandGroup
{
    /// <summary> コマンド群を発動するための条件判定用文字列 </summary>
    public string jouken;
    /// <summary> このコマンド群による変化の影響を受ける対象レイヤ名 </summary>
    public string target;
    /// <summary> 当たり対象スロット番号 </summary>
    public string collision;
    /// <summary> 処理コマンド群 </summary>
    public Command[] commands;

    /// <summary> メモ書き </summary>
    public string memo;
}

/// <summary>
/// 個々のコマンドの内容
/// </summary>
[System.Serializable]
public class Command
{
    /// <summary> フラグの判定（単体） </summary>
    public string ifFlag;
    /// <summary> フラグの判定（いずれか） </summary>
    public string ifFlagAny;
    /// <summary> フラグの判定（反転）（単体） </summary>
    public string ifFlagNot;
    /// <summary> フラグの判定（反転）（全て） </summary>
    public string ifFlagAllNot;
    /// <summary> フラグの判定（順番） </summary>
    public string ifFlagOrder;

    /// <summary> 回数の条件判定 </summary>
    public string ifCount;

    /// <summary> アイテムのチェック判定 </summary>
    public string ifItemNum;

    /// <summary> Countで数を取得して一致したときにチェックしたいSE再生判定指定のための変数 </summary>
    public int ifSoundSetting;

    /// <summary> ステージ状態のチェック判定 </summary>
    public string ifStageState;

    /// <summary>
    /// 作成するフラグ
    /// ","区切りで複数指定可能
    /// </summary>
    public string addFlag;
    /// <summary>
    /// 消すフラグ
    /// ","区切りで複数指定可能
    /// </summary>
    public string removeFlag;

    public int addCount;

    /// <summary> 条件判定 </summary>
    public string ifState;
    /// <summary> 条件判定（反転） </summary>
    public string ifStateNot;
    /// <summary>
    /// 参照する他のステージ
    /// </summary>
    public string reference;
    /// <summary>
    /// 実行するコマンド
    /// </summary>
    public string command;

    public string commandElse;

    /// <summary>
    /// コマンドの対象
    /// </summary>
    public string target;

    /// <summary>
    /// コマンドに予め設定されている動作
    /// </summary>
    public string animeName;

    /// <summary>
    /// アニメーションコマンド・・・ループ回数
    /// </summary>
    public int loop;

    /// <summary>
    /// アニメーションコマンド・・・スタートオフセット(ミリ秒:1/1000秒単位)
    /// </summary>
    public int startOffset;

    /// <summary>
    /// アニメーションコマンド・・・エンドオフセット(ミリ秒:1/1000秒単位)
    /// </summary>
    public int endOffset;

    /// <summary>
    /// アニメーションコマンド・・・終了時表示状態
    /// </summary>
    public bool visibleAtEnd;

    /// <summary>
    /// ジグソーアニメーション用の移動先
    /// </summary>
    public string position;

    /// <summary>
    /// 何コマ目にジグソーのスタートを始めるか
    /// </summary>
    public int startAtKoma;
}
