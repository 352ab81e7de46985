/*
 * Represents one reward booster in the scene. Init binds it to a booster once, positions its view,
 * and subscribes to that booster's claim event. A click opens a booster reward window for the same
 * booster. A claim unsubscribes and destroys the object, and OnDestroy unsubscribes again so the
 * booster holds no handler into a destroyed object.
 */
using UnityEngine;
using JaltaBex.Shared.Bl;
using Random = UnityEngine.Random;
public class RewardController : MonoBehaviour
{
    [HideInInspector] public Transform viewTransform;

    private RewardBooster _manager;
    public  RewardBooster manager => _manager;
    private RewardStorageController _storage;

    private void Awake()
    {
    }

    public void Init(RewardStorageController storage, RewardBooster rewardManager, Vector2 initPosition)
    {
        // A second Init is rejected while a booster is bound, so the claim handler is subscribed
        // at most once.
        if (_manager != null)
        {
            Debug.LogError($"{nameof(RewardController)} | Init | manager already inited");
            return;
        }
        
        _manager = rewardManager;
        _storage = storage; 

        // viewTransform must be assigned before Init runs, or this line throws.
        viewTransform.localPosition = initPosition;
        
        _manager.OnClaim += RewardOnClaim;
    }

    void RewardOnClaim(RewardBooster rewardBooster)
    {
        _manager.OnClaim -= RewardOnClaim;  
        Complete();
    }


    public void ClickHandler()
    {
        var window = WindowsStorage.OpenWindowBoosterReward();
        window.Init(_manager);         
    }

    public void Complete()
    {
        Debug.Log($"Reward Complete");
        Destroy(gameObject);
    }


    private void OnDestroy()
    {
        if (_manager != null)
        {
            _manager.OnClaim -= RewardOnClaim;  
        }

        _manager = null;
        _storage = null;
    }

}
