/*
 * Keeps one stage object as a child of this transform: a stage prefab replaces the old instance,
 * then every bundle named in _loadedStageBundles is unloaded and the list emptied. Both error
 * handlers only log.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreeClanStageController : MonoBehaviour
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
        // The new instance is placed before the recorded bundles are unloaded, and the list is
        // cleared so no name is unloaded twice.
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
