/*
 * Serializable settings row found by StageName and Name, carrying IsFirst, Priority, Koma,
 * vertical and horizontal layout values, and PauseCategory.
 */
using UnityEngine;

[System.Serializable]
public class SsaeSettings
{
	public bool IsFirst = false;
	public string StageName = string.Empty;
	public string Name = string.Empty;
	public int Priority = 0;
	public int Koma = 0;
	public LayoutManager.LayoutVertical LayoutVertical = LayoutManager.LayoutVertical.None;
	public LayoutManager.LayoutHorizonal LayoutHorizonal = LayoutManager.LayoutHorizonal.None;
	public string PauseCategory = string.Empty;
}
