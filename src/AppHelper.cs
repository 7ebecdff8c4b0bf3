using System;

using UnityEngine;
using LocalExt;

/// <summary>
/// アプリのヘルパークラス
/// </summary>
public static class AppHelper
{
	/// <summary>
	/// アプリのバージョン
	/// </summary>
	public static readonly string AppVersion = "1.0.0";
	/// <summary>
	/// メニューバーのゲームオブジェクト名
	/// </summary>
	public static readonly string MenuBarName = "name4_UI";
	/// <summary>
	/// コマ割マンゲームオブジェクト名
	/// </summary>
	public static readonly string KomaMoverName = "komaMover";
	/// <summary>
	/// タイトルのシーン名
	/// </summary>
	public static readonly string TitleSceneName = "Title";

	/// <summary>
	/// ユーザーデータを取得する
	/// </summary>
	/// <returns>
	/// ユーザーデータ
	/// </returns>
	public static UserData GetUserData()
	{
		return GameDataInstance.TryLoad().CurrentData;
	}

	/// <summary>
	/// タイトルかどうかを調べる
	/// </summary>
	/// <returns>
	/// タイトルならばtrue
	/// タイトル以外ならばfalse
	/// </returns>
	/// <param name='str'>
	/// 調べる文字列
	/// </param>
	public static bool GetIsTitle(string str) {
		if (str.Contains (AppHelper.TitleSceneName) || str.Contains (AppHelper.TitleSceneName.ToLower ())) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// リソース表示のシーンかどうかを調べる
	/// </summary>
	/// <returns>
	/// リソース表示のシーンならばtrue
	/// リソース表示のシーン以外ならばfalse
	/// </returns>
	/// <param name='str'>
	/// 調べる文字列
	/// </param>
	public static bool GetIsResourceScene(string str) {
		if (GetIsStageSelect (str) || GetIs4komaView (str) || str.Contains ("DebugScene")) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// 4コマ表示のシーンかどうかを調べる
	/// </summary>
	/// <returns>
	/// 4コマ表示のシーンならばtrue
	/// 4コマ表示のシーン以外ならばfalse
	/// </returns>
	/// <param name='str'>
	/// 調べる文字列
	/// </param>
	public static bool GetIs4komaView(string str) {
		if (str.Contains ("4viewer")) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// ステージかどうかを調べる
	/// </summary>
	/// <returns>
	/// ステージならばtrue
	/// ステージ以外ならばfalse
	/// </returns>
	/// <param name='str'>
	/// 調べる文字列
	/// </param>
	public static bool GetIsStage(string str) {
		if(str.Contains("Stage") || str.Contains("stage")) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// ステージ選択のシーンかどうかを調べる
	/// </summary>
	/// <returns>
	/// ステージ選択のシーンならばtrue
	/// ステージ選択のシーン以外ならばfalse
	/// </returns>
	/// <param name='str'>
	/// 調べる文字列
	/// </param>
	public static bool GetIsStageSelect(string str) {
		if (str.Contains ("stgSelect") || str.Contains ("stgselect")) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// ステージ名から次のステージ名を取得する
	/// </summary>
	/// <returns>
	/// 次のシーン名
	/// </returns>
	/// <param name='str'>
	/// 現在のシーンの名前
	/// </param>
	public static string GetNextStageName(string str) {
		// 現在のステージ名から、次のステージ名を算出
		// stage001 ⇔ stage002
		// 現在のステージ名から数字だけを取り出す
		string pureStr = str.Replace ("stage", string.Empty);
		int i = 0;
		bool isError = false;
		try	{
			// 数値に変換する
			i = pureStr.ToInt ();
		} catch (Exception ex) {
			isError = true;
			Debug.Log ("ステージ名「" + str + "」から数字を取り出せませんでした　" + ex.ToString ());
		}

		if (isError) {
			return string.Empty;
		}
	
		i++;
		
		pureStr = string.Format ("{0:000}", i);
		pureStr = "stage" + pureStr;
		
		return pureStr;
	}
	
	/// <summary>
	/// ステージ名からステージ番号を取得する
	/// </summary>
	/// <returns>
	/// The stage no from stage name.
	/// ステージ番号
	/// 失敗したらマイナス
	/// </returns>
	/// <param name='str'>
	/// ステージ名
	/// </param>
	public static int GetStageNoFromStageName(string str) {
		// stage001 ⇔ stage002
		// 現在のステージ名から数字だけを取り出す
		string pureStr = str.Replace ("stage", string.Empty);
		int i = 0;
		bool isError = false;
		try	{
			// 数値に変換する
			i = pureStr.ToInt ();
		} catch (Exception ex) {
			isError = true;
			Debug.Log ("ステージ名「" + str + "」から数字を取り出せませんでした　" + ex.ToString ());
		}
		
		if (isError) {
			return -1;
		}
	
		return i - 1;
	}
	
	public static string GetStageNameFromStageNo( int i) {
		if( i < 0) { return string.Empty; }
		int inc	= i + 1;
		string str	= string.Format( "stage{0:000}", inc);
		return str;
	}
}
