/*
 * A hill slot on the alley screen. Init stores the logic hill and its 1-based stage index, loads
 * the hill prefab by id into contentContainer, and initializes the prefab's Hill component with
 * the logic hill and this slot. Stage entry and exit are forwarded to events configured in the
 * inspector.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AlleyHillController : MonoBehaviour
{
    public Transform       contentContainer;

    public int             Index;

    [SerializeField]
    private StageEvent _onEnableStage = new StageEvent();

    [SerializeField]
    private StageEvent _onDisableStage = new StageEvent();
    
    private JaltaBex.Shared.Bl.Hill    _hillManager;
    /// <summary>
    /// Null until the prefab load callback runs, which is why SetShaderColors checks it.
    /// </summary>
    private Hill _hillController;

    public StageEvent OnEnableStage
    {
        get
        {
            return _onEnableStage;
        }
    }

    public JaltaBex.Shared.Bl.Hill Hill
    {
        get
        {
            return _hillManager;
        }
    }

    public Hill HillController
    {
        get
        {
            return _hillController;
        }
    }

    public void Init(JaltaBex.Shared.Bl.Hill manager, int index)
    {
        _hillManager = manager;
        // In AlleyController this equals the scroller stage at which the slot is shown.
        Index        = index;

        InitContent();
    }

    public void SetShaderColors(Color baseColor, Color tintColor)
    {
        if (_hillController != null)
        {
            _hillController.SetShaderColors(baseColor, tintColor);
        }
    }

    public void EnableStage()
    {
        _onEnableStage.Invoke();
    }

    public void DisableStage()
    {
        _onDisableStage.Invoke();
    }

    private void InitContent()
    {
        BundleRequirer requirer = contentContainer.GetComponent<BundleRequirer>();

        AssetsLoader.LoadAsset($"Hills/{_hillManager.Id}", _hillManager.Id, hill =>
                                                                            {
                                                                                GameObject newHill = Instantiate(hill, contentContainer);

                                                                                _hillController = newHill.GetComponent<Hill>();

                                                                                _hillController.Initialize(_hillManager, this);
                                                                            }, requirer);
    }
}

/// <summary>
/// Concrete, serializable subclass of the parameterless UnityEvent, so the stage events can be set
/// up in the inspector.
/// </summary>
[Serializable]
public class StageEvent : UnityEvent {}
