/*
 * Collects bundle assets to preload from its own list and nested requirers. GetPreloadAssets
 * appends each child's assets to this list, then ClearEquals leaves each bundle either once as a
 * whole or as its distinct assets.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BundleRequirer : MonoBehaviour
{
	[SerializeField] protected List<AssetInBundle> _preloadAssets = new List<AssetInBundle>();

	[SerializeField] private List<BundleRequirer> _preloadBundleRequirers = new List<BundleRequirer>();

	public void AddPreloadAsset(AssetInBundle assetInBundle)
	{
		if (assetInBundle != null)
		{
			_preloadAssets.Add(assetInBundle);
		}
	}

	public void AddPreloadAsset(string bundleName, string assetName)
	{
		var assetInBundle = new AssetInBundle {bundle = bundleName, asset = assetName};
		AddPreloadAsset(assetInBundle);
	}

	public void AddPreloadAssets(IEnumerable<AssetInBundle> assetInBundles)
	{
		foreach (AssetInBundle assetInBundle in assetInBundles)
		{
			AddPreloadAsset(assetInBundle);
		}
	}

	public IEnumerable<AssetInBundle> GetPreloadAssets()
	{
		foreach (BundleRequirer preloadBundleRequirer in _preloadBundleRequirers)
		{
			if (preloadBundleRequirer != null)
			{
				// Child assets are appended to this object's own list and remain there after the
				// call.
				AddPreloadAssets(preloadBundleRequirer.GetPreloadAssets());
			}
		}

		ClearEquals();
		return _preloadAssets;
	}

	private void ClearEquals()
	{
		List<AssetInBundle> result = new List<AssetInBundle>();
		foreach (IGrouping<string, AssetInBundle> assetInBundles in _preloadAssets.GroupBy(x => x.bundle))
		{
			// An entry with a null or blank asset stands for the whole bundle.
			var wholeBundle = assetInBundles
				.Where(x => x.asset == null || x.asset.Trim() == "");
			AssetInBundle wholeBundleFist = null;
			var needToUnload = true; 
			if (wholeBundle != null)
			{
				needToUnload = wholeBundle.FirstOrDefault(x => !x.needToUnload) == null;
				if (wholeBundle.Any())
				{
					wholeBundleFist = wholeBundle.ElementAt(0);
				}
			}

			// Example: gardens/null unloading, gardens/"a" and gardens/"" not unloading become one
			// gardens/null entry with needToUnload false, since a whole-bundle entry said false;
			// "a" is dropped.
			if (wholeBundleFist != null)
			{
				result.Add(new AssetInBundle
				{
					bundle = wholeBundleFist.bundle,
					asset = null,
					needToUnload = needToUnload
				});
			}
			else
				result.AddRange(
					assetInBundles.Distinct());
		}

		_preloadAssets = result;
	}
}
