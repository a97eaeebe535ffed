/*
 * Singleton pool of Mixer objects; CreateMixer takes an instance from the pool, parents it under
 * mixersRoot keeping its local transform, and activates it.
 */
using UnityEngine;

public class MixerFactory : Pool<Mixer>
{
	public Transform mixersRoot;

	private static MixerFactory instance;

	public static MixerFactory Instance => instance;

	protected override void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Debug.LogWarning("A singleton can only be instantiated once!");
			Object.Destroy(gameObject);
			// Returning here keeps a duplicate from running the pool's base Awake.
			return;
		}
		base.Awake();
	}

	public Mixer CreateMixer()
	{
		Mixer mixer = CreatePoolInstance();
		mixer.transform.SetParent(mixersRoot, worldPositionStays: false);
		mixer.gameObject.SetActive(true);
		return mixer;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
