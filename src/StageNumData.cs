/*
 * ScriptableObject asset that stores a single integer, StageNum.
 */
using UnityEngine;

public class StageNumData : ScriptableObject
{

	public int StageNum;

}
