/*
 * Holds the player's saved progress: per-stage unlock states, per-stage hint states, tutorial and
 * sound flags, and a cleared-stage count. InitData builds defaults from the stage count and hint
 * table that SystemScene provides, and StageClear advances progress during play. SaveData writes a
 * version and then every field in a fixed order; LoadData reads that order back, or falls back to
 * InitData when the version differs, so the two must change together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UserData : AppSerializable
{
    public SystemScene SysScene;


    // Contant
    public const int IntMax = int.MaxValue;
    public const int StageNumMax = 256;


    // Param
    public DateTime PrevSaveTime { get; set; }
    /// <summary>
    /// Written first in every save; a stored value that differs from this makes LoadData reset
    /// progress to defaults.
    /// </summary>
    private int version = 1;


    // Object
    private StageState[] stageStateList = new StageState[StageNumMax];
    /// <summary>
    /// Indexed by stage number alongside the state array; SaveData expects one entry per stage
    /// slot, each holding as many states as the hint table's maximum count.
    /// </summary>
    public List<HintData> HintDataList = new List<HintData>();

    public int ClearStageNum = 0;

    public bool TitleToNext = false;

    public bool TutoStart = false;
    public bool TutoKomaMoveNext = false;
    public bool TutoKomaMovePrev= false;
    public bool TutoOpenCloset = false;
    public bool TutoGetItem = false;
    public bool TutoUseItem = false;

    
    public bool SoundOnFlg = true;

    public bool FirstPlayFlg = true;

    public enum StageState
    {
        None,
        NotFound = None, // 存在しないステージ
        Lock,   // 鍵マーク表示
        Unlock, // プレイ可能サムネ
        Clear,  // クリア済みサムネ
    }

    public enum HintState
    {
        None,
        Hide,
        Lock,   // 鍵マーク表示
        Unlock, // ヒント可能
    }

    public struct HintData
    {
        public List<HintState> hintState;

        /// <summary>
        /// The argument is unused; a constructor is needed because a default struct leaves the list
        /// null.
        /// </summary>
        public HintData(bool b)
        {
            hintState = new List<HintState>();
        }
    }


    public void Awake()
    {

    }


    private SystemScene getSystemScene()
    {
        if (SysScene == null)
        {
            SysScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();

        }
        return SysScene;
    }

    /// <summary>
    /// セーブを削除した時にのみ呼び出す
    /// </summary>
    public void InitData()
    {
        getSystemScene();

        HintDataList.Clear();


        SoundOnFlg = true;
        ClearStageNum = 0;
        FirstPlayFlg = true;

        for (int i = 0; i < StageNumMax; ++i)
        {
            // With 10 stages, for example: slot 0 starts unlocked, slots 1 to 9 locked, and slots
            // 10 to 255 empty.
            if ( i==0 ) stageStateList[i] = StageState.Unlock;
            else if (SysScene.GetStageNum() > i) stageStateList[i] = StageState.Lock;
            else stageStateList[i] = StageState.None;

            var hintDataList = SysScene.HintTextSettingsListProp;
            var stageName = AppHelper.GetStageNameFromStageNo(i);

            var hintData = new HintData(true);
            hintData.hintState = new List<HintState>();

            for (int helpNo = 0; helpNo < hintDataList.GetHintCountMax(); ++helpNo)
            {
                var dat = hintDataList.GetData(stageName, helpNo);

                if (dat != null)
                {
                    // Only the first hint of a stage starts locked; later hints that exist start
                    // hidden, and missing ones are marked None.
                    if (helpNo == 0) hintData.hintState.Add(HintState.Lock);
                    else hintData.hintState.Add(HintState.Hide);
                }
                else
                {
                    hintData.hintState.Add(HintState.None);
                }
            }

            HintDataList.Add(hintData);

        }
    }

    /// <summary>
    /// ステージのクリアをユーザデータに伝える
    /// </summary>
    /// <param name="stageName">クリアしたステージ名</param>
    public void StageClear(string stageName)
    {
        var stageNo = AppHelper.GetStageNoFromStageName(stageName);

        // The stage number comes from the name, and numbers past the last slot are ignored.
        if (stageNo >= stageStateList.Length) return;
        stageStateList[stageNo] = StageState.Clear;

        if (stageNo + 1 >= stageStateList.Length) return;
        // Clearing stage 3 unlocks stage 4 only if it is Lock or Unlock, so empty slots stay empty
        // and a cleared stage is not downgraded.
        if (stageStateList[stageNo + 1] != StageState.None
            && stageStateList[stageNo + 1] != StageState.Clear)
        {
            stageStateList[stageNo + 1] = StageState.Unlock;
        }

        // Clearing stage 3 raises the count to 4 only if it was lower, so replaying earlier stages
        // never lowers it; analytics are sent only on an increase.
        if (stageNo + 1 > ClearStageNum)
        {
            ClearStageNum = stageNo + 1;

            SysScene.AnalyticsSetUserPropertyCompleteStage(ClearStageNum);
        }
    }

    public StageState[] GetStageStateList()
    {
        // Returns the live array, so writes by callers change the progress that gets saved.
        return this.stageStateList;
    }

    /// <summary>
    /// セーブデータを保存する
    /// </summary>
    /// <param name="bs"></param>
    public void SaveData(ByteStorage bs)
    {
        PrevSaveTime = DateTime.UtcNow;
        var hintTextData = getSystemScene().HintTextSettingsListProp;

        // 全ステージ分のステート
        bs.Store(this.version);
        bs.Store(PrevSaveTime.ToBinary());

        bs.Store(this.SoundOnFlg);

        bs.Store(this.FirstPlayFlg);

        bs.Store(this.ClearStageNum);

        bs.Store(this.TitleToNext);

        bs.Store(this.TutoStart);
        bs.Store(this.TutoKomaMoveNext);
        bs.Store(this.TutoKomaMovePrev);
        bs.Store(this.TutoOpenCloset);
        bs.Store(this.TutoGetItem);
        bs.Store(this.TutoUseItem);

        for (int i = 0; i < StageNumMax; ++i)
        {
            bs.Store((int)stageStateList[i]);
            // Each stage's state int is followed directly by its hint state ints, whose count
            // comes from the current hint table and is not itself stored.
            for (int j = 0; j < hintTextData.GetHintCountMax(); ++j)
            {
                bs.Store((int)HintDataList[i].hintState[j]);
            }

        }
    }


    /// <summary>
    /// セーブデータを読み込む
    /// </summary>
    /// <param name="bs"></param>
    public void LoadData(ByteStorage bs, bool isParamSet)
    {
        int saveVersion = bs.LoadInt();
        load(saveVersion, bs, isParamSet);
    }


    private void load(int ver, ByteStorage bs, bool isParamSet)
    {
        if (ver == version)
        {
            load(bs, isParamSet);
        }
        else
        {
            // On a version mismatch the rest of the stream is left unread and progress is rebuilt
            // from defaults.
            InitData();
        }
    }

    private void load(ByteStorage bs, bool isParamSet)
    {
        // Reads in the same order SaveData writes, starting after the version that LoadData
        // already consumed.
        PrevSaveTime = DateTime.FromBinary(bs.LoadLong());
        SoundOnFlg = bs.LoadBool();
        FirstPlayFlg = bs.LoadBool();
        ClearStageNum = bs.LoadInt();
        TitleToNext = bs.LoadBool();
        TutoStart = bs.LoadBool();
        TutoKomaMoveNext = bs.LoadBool();
        TutoKomaMovePrev = bs.LoadBool();
        TutoOpenCloset = bs.LoadBool();
        TutoGetItem = bs.LoadBool();
        TutoUseItem = bs.LoadBool();

        var hintTextData = getSystemScene().HintTextSettingsListProp;

        Debug.Log("***load::PrevSaveTime = " + PrevSaveTime + "");

        for (int i = 0; i < StageNumMax; ++i)
        {
            int stageState = bs.LoadInt();
            // A stored 0 is an empty slot; it becomes Lock when that stage exists now, so stages
            // added after the save show as locked.
            if (stageState == 0)
            {
                if (SysScene.GetStageNum() > i)
                {
                    stageStateList[i] = StageState.Lock;
                }
            }
            else
            {
                stageStateList[i] = (StageState)stageState;
            }

            var hintData = new HintData(true);

            // The number read per stage must match the number used when saving, because the data
            // has no hint count of its own.
            for (int j = 0; j < hintTextData.GetHintCountMax(); ++j)
            {
                hintData.hintState.Add((HintState)bs.LoadInt());
            }
            HintDataList.Add(hintData);
        }
    }

}
