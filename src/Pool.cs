using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes copies of model (kept inactive in the scene) and hands back returned copies before making
/// new ones. An instance comes out inactive; the factory activates it.
/// </summary>
public class Pool<T> : PoolBase where T : PoolInstance
{
	public T model;

	private readonly Stack<T> returned = new Stack<T>();

	protected virtual void Awake()
	{
		if (model != null)
		{
			model.gameObject.SetActive(false);
		}
	}

	protected T CreatePoolInstance()
	{
		T instance = null;
		while (instance == null && returned.Count > 0)
		{
			instance = returned.Pop();
		}
		if (instance == null)
		{
			instance = Instantiate(model, transform);
			instance.pool = this;
		}
		instance.PoolInstanceIsDestroyed = false;
		return instance;
	}

	public override void DestroyPoolInstance(PoolInstance instance)
	{
		if (instance.CanDestroy)
		{
			base.DestroyPoolInstance(instance);
			returned.Push((T)instance);
		}
	}
}
