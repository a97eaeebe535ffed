using UnityEngine;

/// <summary>
/// The level window that follows the chain. Bottom is the chain's height plus windowBottomOffset
/// (negative); SpawnItems below it go back to their pool. The main camera keeps the chain at the
/// same height on screen.
/// </summary>
public class Spawner : MonoBehaviour
{
	public float windowBottomOffset = -6f;

	[HideInInspector]
	public float windowBottomOffsetInitial;

	private static Spawner instance;

	private Camera mainCamera;

	private float cameraOffset;

	/// <summary>
	/// Last height of a live head. It stays put while there is none, as after a game over.
	/// </summary>
	private float chainHeight;

	public static Spawner Instance
	{
		get
		{
			return instance;
		}
	}

	public float ChainHeight
	{
		get
		{
			Ball head = (BallManager.Instance != null) ? BallManager.Instance.MainBall : null;
			if (head != null)
			{
				chainHeight = head.transform.position.y;
			}
			return chainHeight;
		}
	}

	public float Bottom => ChainHeight + windowBottomOffset;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		windowBottomOffsetInitial = windowBottomOffset;
	}

	private void Start()
	{
		// The snake is launched where the paddle stands.
		if (Paddle.Instance != null)
		{
			chainHeight = Paddle.Instance.transform.position.y;
		}
		mainCamera = Camera.main;
		if (mainCamera != null)
		{
			cameraOffset = mainCamera.transform.position.y - ChainHeight;
		}
	}

	private void LateUpdate()
	{
		if (mainCamera != null)
		{
			Vector3 position = mainCamera.transform.position;
			mainCamera.transform.position = new Vector3(position.x, ChainHeight + cameraOffset, position.z);
		}
	}
}
