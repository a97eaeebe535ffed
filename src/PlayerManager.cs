/*
 * Singleton that seeds shop data and the chosen skin on Awake and changes the saved money total.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
	private static PlayerManager instance;

	public static PlayerManager Instance
	{
		get
		{
			if (instance != null)
			{
				return instance;
			}
			return null;
		}
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		if (PlayerDataManager.playerData.shopValues == null)
		{
			PlayerDataManager.playerData.shopValues = new List<int>();
			// A missing shop list is filled with the values 0 to 59 and saved right away.
			for (int i = 0; i < 60; i++)
			{
				PlayerDataManager.playerData.shopValues.Add(i);
			}
			PlayerDataManager.SavePlayerData();
		}
		// A skin index of 0 leaves MainLoop.currentSkin unchanged.
		if (PlayerDataManager.playerData.currentSkinIndex > 0)
		{
			MainLoop.currentSkin = ShopManager.Instance.skins[PlayerDataManager.playerData.currentSkinIndex];
		}
	}

	public void updateMoney(int delta)
	{
		PlayerDataManager.playerData.money += delta;
		// Money is clamped at zero: 50 with a delta of -80 is stored as 0, then saved.
		if (PlayerDataManager.playerData.money < 0)
		{
			PlayerDataManager.playerData.money = 0;
		}
		PlayerDataManager.SavePlayerData();
	}
}
