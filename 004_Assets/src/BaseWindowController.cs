/*
 * Abstract base for windows that each own a Canvas. Awake and OnEnable point the canvas at the
 * main camera and set its sorting order to 2 plus the window order. The WindowOrder setter applies
 * a new order immediately. Close plays a sound and destroys the object, and OnDestroy then calls
 * Dispose and removes the window from WindowsStorage.
 */
using System;
using JaltaBex.Client;
using IAnalyticService = JaltaBex.Shared.IAnalyticService;
using TMPro;
using UnityEngine;

public abstract class BaseWindowController : MonoBehaviour, IDisposable
{
    public TextMeshProUGUI HeaderText;
    private int _windowOrderInLayer;

	public abstract void Dispose();

    public int WindowOrder
    {
        set
        {
            _windowOrderInLayer = value;

            var myCanvas = GetComponent<Canvas>();

            if(myCanvas != null)
                myCanvas.sortingOrder = 2 + _windowOrderInLayer;
        }
    }

    protected IAnalyticService AnalyticService
    {
        get { return GlobalsController.Instance.AnalyticService; }
    }

    protected virtual void Awake()
    {
        var myCanvas = GetComponent<Canvas>();
        if (myCanvas == null) return;
        myCanvas.worldCamera = Camera.main;
        // The order is applied again on every enable so that a re-shown window keeps its layer.
        myCanvas.sortingOrder = 2 + _windowOrderInLayer;
    }

    protected virtual void OnEnable()
    {
        var myCanvas = GetComponent<Canvas>();
        if (myCanvas == null) return;
        myCanvas.worldCamera = Camera.main;
        myCanvas.sortingOrder = 2 + _windowOrderInLayer;
    }

    protected virtual void OnDisable()
    {

    }

    public string SetTitleWindowText
    {
        set
        {
            HeaderText.text = value;
        }
    }

    public virtual object ManagerObject
    {
        get { return null; }
    }

    public virtual void Close()
    {
        SoundManager.PlaySound("close_window");
        Destroy(gameObject);
    }
	protected virtual void OnDestroy()
	{
        // Dispose runs before the window leaves WindowsStorage, so subclasses unsubscribe while
        // the window is still registered.
        Dispose();
		WindowsStorage.RemoveWindow(this);
	}
}
