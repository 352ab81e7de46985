/*
 * Loads a prefab by bundle and id, taking it from Resources first and falling back to the local
 * bundle manager, which is fetched lazily on first use.
 */
using System;
using JaltaBex.Client;
using UnityEngine;

public class AssetsLoader
{
	public const string HillsPath = "Hills/";

	public const string BackPath = "BackGrounds/";

	public const string GardenBundle = "gardens";


	private static LocalAssetBundleManager _bundleManager;

	private static bool _inited;


	private static void Init()
	{
		_bundleManager = GameManager.Instance.localManager.localBundleManager;
		_inited = true;
	}

	public static void LoadAsset(string bundleName, string objectId, Action<GameObject> initHandler,
		BundleRequirer bundleRequirer = null)
	{
		if (!_inited)
		{
			Init();
		}

		// A Resources hit calls initHandler at once and records nothing in bundleRequirer.
		var preload = Resources.Load<GameObject>($"{bundleName}/{objectId}");
		if (preload != null)
		{
			initHandler(preload);
			return;
		}
		
		if (bundleRequirer != null)
		{
			bundleRequirer.AddPreloadAsset(bundleName.ToLower(), objectId.ToLower());
		}

		// Bundle and asset names are lowercased both here and in the requirer; on failure an error
		// naming the object id is logged.
		_bundleManager.LoadAssetToMemory<GameObject>(bundleName.ToLower(), objectId.ToLower(), initHandler,
			delegate(GameObject go) { Debug.LogError("Can't load asset staticData.id = " + objectId); });
	}
}
