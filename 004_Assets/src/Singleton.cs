/*
 * Gives one shared component of type T, found in the scene or created on a new GameObject, kept
 * across scene loads.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Component
{
	private static T _instance;

	private static bool _isApplicationQuiting = false;

	public static T Instance
	{
		get
		{
			if (_isApplicationQuiting)
			{
				return default(T);
			}

			if (_instance != null)
			{
				return _instance;
			}

			_instance = FindObjectOfType<T>();

			if (_instance != null)
			{
				DontDestroyOnLoad(_instance.gameObject);
				return _instance;
			}

			var go = new GameObject
			{
				name = typeof(T).Name,
			};
			_instance = go.AddComponent<T>();
			DontDestroyOnLoad(go);
			return _instance;
		}
	}

	protected void OnDestroy()
	{
		// From then on Instance returns null for this T, since the flag is static and never reset.
		_isApplicationQuiting = true;
	}
}
