using UnityEngine;

/// <summary>
/// One live component of type T. Instance finds it in the scene, or makes it on a new GameObject.
/// </summary>
public class GenericSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Object.FindObjectOfType<T>();
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// True keeps the singleton across scene loads.
	/// </summary>
	protected virtual bool IsPersistant
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// The first instance is kept; a later duplicate destroys its GameObject.
	/// </summary>
	protected virtual void Awake()
	{
		if (instance == null)
		{
			instance = this as T;
		}
		else if (instance != this)
		{
			Debug.LogWarning("A singleton can only be instantiated once!");
			Destroy(gameObject);
			return;
		}
		if (IsPersistant)
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
