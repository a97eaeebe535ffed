/*
 * Holds one product ID per store and returns the one for the running platform. Any other platform,
 * including the editor, gets an empty string.
 */
using UnityEngine;

[System.Serializable]
public class LanreTiaIAPProductId  {

	public string iOSId;
	public string AndroidId;

	public LanreTiaIAPProductId()
	{
	
	}

	public string GetProductId()
	{
		if (Application.platform == RuntimePlatform.Android) 
		{
			return AndroidId;
		} 
		else if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			return iOSId;
		}

		return string.Empty;
	}
}
