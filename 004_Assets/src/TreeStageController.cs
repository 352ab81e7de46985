/*
 * Keeps one stage object as a child of this transform, and updateLevelStage asks the bundle
 * manager for the common tree stage bundle, whose success handler does nothing and whose error
 * handler only logs.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreeStageController : MonoBehaviour
{
    GameObject _stageInstance;

    List<string> _loadedStageBundles = new List<string>();
    private BundleRequirer _bundleRequirer;
    private LocalAssetBundleManager _bundleManager;
    private void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    void updateLevelStage()
    {
        _bundleManager.LoadAssetBundleToMemory("city/tree_stages/common", CommonSuccessHandler, CommonErrorHandler);
    }

    private void CommonErrorHandler()
    {
        Debug.LogError("CommonErrorHandler");
    }

    private void CommonSuccessHandler()
    {
        
    }

    private void LevelStageErrorHandler(GameObject stagePrefab = null)
    {
        Debug.LogError("LevelStageErrorHandler");
    }

    private void LevelStageSuccessHandler(GameObject stagePrefab)
    {
        if (_stageInstance != null)
        {
            Destroy(_stageInstance);
        }
        // Destroying the old instance first leaves one stage child; the recorded bundles are then
        // unloaded and forgotten so none is unloaded twice.
        _stageInstance = Object.Instantiate(stagePrefab, transform, false);
        Debug.Log("LevelStageSuccessHandler: " + _stageInstance);

        foreach (string bundleName in _loadedStageBundles)
        {
            _bundleManager.UnloadAssetBundleFromMemory(bundleName);
        }

        _loadedStageBundles.Clear();
    }

    void OnDestroy()
    {
        
    }
}
