/*
 * A worker view with a nested WorkerStaticType, Default unless set in the inspector; SetUnlock
 * shows or hides its GameObject, and OnDestroy routes through Clear.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Common;
using JaltaBex.Shared.Dto.Entity.ConversionRates;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Constants;
using UnityEngine;
using UnityEngine.Events;

public class WorkerController : MonoBehaviour
{
	public enum WorkerStaticType {
		Default,
		Metio1,
		Metio2,
		Metio3,
		Army1,
		Army2,
		Army3,
		Fertilizer1,
		Fertilizer2,
		Fertilizer3,
		Water1,
		Water2,
		Water3
	};
	
    public WorkerStaticType staticType = WorkerStaticType.Default;

    public Transform upgradeTab;
    public Transform pointsContainer;
    public Transform startPositionSource;
    public GameObject pointPrefab;

    private float _minPointsInterval = 1f;
    private float _pointsInterval = 1f;
    private float _currentPointsTime;
    private float _productivity = -1f;

    private void Awake() {

    }

    private void SetUnlock(bool value) {

        // False deactivates the whole GameObject, so its children are hidden too.
        this.gameObject.SetActive(value);
    }


    void UpdatePoints(float deltaTime) {
    }

    void Clear()
    {
        
    }

    void OnDestroy()
    {
        // Cleanup goes through Clear, so anything added there also runs on destroy.
        Clear();
    }
}
