/*
 * Figure for one ActionBooster: the storage calls Init to bind it once, Complete when the booster
 * ends, and OnDestroy then drops both references.
 */
using JaltaBex.Shared.Bl;
using UnityEngine;

public class BoosterController : MonoBehaviour
{
    public Transform viewTransForm;

    public ActionBooster manager {
        get { return _manager; }
    }

    private BoosterStorageController _storage;
    private ActionBooster _manager;

    private void Awake() {
    }

    /// <summary>
    /// A second call keeps the first binding and only logs an error.
    /// </summary>
    public void Init(BoosterStorageController storage, ActionBooster manager) {
        if (this._manager != null) {
            Debug.LogError("BoosterController | Init | manager already inited");
            return;
        }
        this._manager = manager;
        _storage = storage;
        Debug.Log("Init | id = " + _manager.Id + " manager.BoosterId" + _manager.BoosterId);
    }
public void Complete() {
        Debug.Log("Complete | id = " + _manager.Id + " manager.BoosterId" + _manager.BoosterId);
        // Unity destroys the object at the end of the frame, so the references stay readable until
        // then.
        Destroy(this.gameObject);
    }

    private void OnDestroy() {
        this._manager = null;
        _storage = null;
    }
}
