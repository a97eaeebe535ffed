/*
 * ScriptableObject asset type exposing PurgeNullItems, which Config calls during its Awake.
 */
using UnityEngine;

public class PrefabCollection : ScriptableObject
{
	public void PurgeNullItems()
	{

	}
}
