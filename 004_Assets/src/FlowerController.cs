/*
 * Shows one plant figure for a garden phase, loaded from an asset bundle by name. SetPhaseFlower
 * records the phase, moves the current asset name to PrevAssetName and picks a new one; a cleared
 * name unloads the previous bundle at once, while a set name is loaded and SuccessHandler swaps
 * the children before unloading the previous one. OnDestroy unloads whichever names are still
 * held.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Dto.Entity;
using UnityEngine;

public class FlowerController : MonoBehaviour
{
    public string NameSeed;
    
    public string CurrentAssetName { get; private set; }
    private string PrevAssetName { get; set; }

    private bool _isInit;

    private GardenSlotPhases _currentPlantPhase;
    private LocalAssetBundleManager _bundleManager;
    private BundleRequirer _bundleRequirer;

    /// <summary>
    /// Имя ассета запечённого в бандл
    /// </summary>
    string _assetBaseName = "garden/stages/";

    /// <summary>
    /// _assetBaseName + _phase0Name
    /// </summary>
    string _phase0Name = "phase_0";

    /// <summary>
    /// _assetBaseName + _phase1Name
    /// </summary>
    string _phase1Name = "phase_1";

    /// <summary>
    /// _assetBaseName + _phase2Name
    /// </summary>
    string _phase2Name = "_phase_2";

    /// <summary>
    /// _assetBaseName + _phase3Name
    /// </summary>
    string _phase3Name = "_phase_3";

    void Awake()
    {
        _bundleManager = GameManager.Instance.localManager.localBundleManager;
    }

    /// <summary>
    /// Checks each name on its own; either may be null, and a null or empty name is skipped.
    /// </summary>
    void OnDestroy()
    {
        if (!string.IsNullOrEmpty(CurrentAssetName))
        {
            _bundleManager.UnloadAssetBundleFromMemory(CurrentAssetName);
        }
        if (!string.IsNullOrEmpty(PrevAssetName))
        {
            _bundleManager.UnloadAssetBundleFromMemory(PrevAssetName);
        }
    }

    public void SetPhaseFlower(GardenSlotPhases gardenSlotPhases)
    {
        // Repeating the current phase does nothing, so nothing is reloaded.
        if(_currentPlantPhase==gardenSlotPhases)
            return;
        _currentPlantPhase=gardenSlotPhases;
        
        PrevAssetName = CurrentAssetName;
        _isInit = true;
        switch (gardenSlotPhases)
        {
            // Only Empty is mapped; it clears the name, and any other phase throws
            // ArgumentOutOfRangeException.
            case GardenSlotPhases.Empty:
                CurrentAssetName = null;
                break;
            default:
                throw new System.ArgumentOutOfRangeException("gardenSlotPhases", gardenSlotPhases, null);
        }
        
		if (string.IsNullOrEmpty(CurrentAssetName))
		{
			if (!string.IsNullOrEmpty(PrevAssetName))
			{
				_bundleManager.UnloadAssetBundleFromMemory(PrevAssetName);
			}
		}
		else
		{
			_bundleManager.LoadAssetToMemory<GameObject>(CurrentAssetName, "plant", SuccessHandler, ErrorHandler);
		}
    }

    private void ErrorHandler(GameObject gameObject)
    {
    }

    /// <summary>
    /// Old children go first so only the new figure stays; the previous bundle is unloaded only
    /// after the new one is placed.
    /// </summary>
    private void SuccessHandler(GameObject gameObject)
    {
        this.transform.ClearChildren();
        Instantiate(gameObject, this.transform, false);
        

        if (!string.IsNullOrEmpty(PrevAssetName))
        {
            _bundleManager.UnloadAssetBundleFromMemory(PrevAssetName);
        }
    }
}
