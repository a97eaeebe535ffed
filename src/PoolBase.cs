/*
 * Base pool behaviour that retires an instance by resetting, flagging, notifying and deactivating
 * it, and can reparent it under the pool.
 */
using UnityEngine;

public abstract class PoolBase : MonoBehaviour
{
	public virtual void DestroyPoolInstance(PoolInstance instance)
	{
		if (instance.CanDestroy)
		{
			instance.transform.localPosition = Vector3.zero;
			instance.PoolInstanceIsDestroyed = true;
			// The instance's hook runs before deactivation, while it is still active.
			instance.OnDestroy_Pool();
			instance.gameObject.SetActive(false);
		}
	}

	public virtual void RestoreParentToInstance(PoolInstance instance)
	{
		if (instance.CanDestroy)
		{
			instance.transform.SetParent(transform, worldPositionStays: false);
		}
	}
}
