/*
 * Serializable hint row holding a hint number, a stage name and text; HintNo defaults to -1.
 */
using UnityEngine;

[System.Serializable]
public class HintTextSettings
{
	public int HintNo = -1;
	public string StageName = string.Empty;
	public string Text = string.Empty;
}
