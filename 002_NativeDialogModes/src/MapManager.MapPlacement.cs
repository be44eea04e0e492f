/*
 * One gimmick slot on a chip grid: row, column and '@'-separated gimmick IDs.
 */
using UnityEngine;
using System;

[Serializable]
public class MapPlacement
{
	public float Row;
	public float Col;
	public string GimmickIDs;
}
