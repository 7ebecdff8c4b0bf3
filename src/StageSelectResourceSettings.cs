/*
 * Serializable row that pairs a page number with a texture name.
 */
using UnityEngine;

[System.Serializable]
public class StageSelectResourceSettings
{
	public int Page = -1;
	public string TextureName = string.Empty;
}
