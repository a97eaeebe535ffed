using System;
using UnityEngine;

/// <summary>
/// An object handed out by a Pool. Destroying it gives it back to its pool; one that no pool made
/// is destroyed for real.
/// </summary>
public class PoolInstance : MonoBehaviour
{
	/// <summary>
	/// The pool that made this instance, or null.
	/// </summary>
	public PoolBase pool;

	public bool PoolInstanceIsDestroyed;

	public event Action onDestroyPoolInstance;

	/// <summary>
	/// Only a live instance made by a pool can go back to it.
	/// </summary>
	public bool CanDestroy
	{
		get
		{
			return pool != null && !PoolInstanceIsDestroyed;
		}
	}

	public virtual void OnDestroy_Pool()
	{
		if (onDestroyPoolInstance != null)
		{
			onDestroyPoolInstance();
		}
	}

	public void DestroyPoolInstance()
	{
		if (pool != null)
		{
			pool.DestroyPoolInstance(this);
		}
		else if (!PoolInstanceIsDestroyed)
		{
			PoolInstanceIsDestroyed = true;
			OnDestroy_Pool();
			Destroy(gameObject);
		}
	}

	public void RestoreParentBeforeDestroyPoolInstance()
	{
		if (pool != null)
		{
			pool.RestoreParentToInstance(this);
		}
	}
}
