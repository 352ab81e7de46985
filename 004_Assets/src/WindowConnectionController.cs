/*
 * Persistent loading overlay that shows the progress of the SynchServerManager. Awake builds two
 * tables that map sync states to locale keys. Start shows the current state and then subscribes to
 * OnStateChange. For error states only the label changes. Other states also update the progress
 * bar and percent text, and at COMPLETE they run a one-shot handler and raise OnConnectComplete.
 * OnDestroy removes the camera and state subscriptions.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using JaltaBex.Client;

public class WindowConnectionController : MonoBehaviour
{
	public TMPro.TextMeshProUGUI stateTextFiled;
	public TMPro.TextMeshProUGUI DownloadProgressText;

	public ProgressLineController mainProgressController;

	/// <summary>
	/// Starts with an empty delegate, so it can be raised without a null check.
	/// </summary>
	public event EventListener OnConnectComplete = delegate { };

	private Canvas _canvas;
	private System.Action _retryAction;
	private Dictionary<SynchState,string> _stateTextByState;
	private Dictionary<SynchState,string> _stateTextByStateError;
	private SynchServerManager _synchServerManager;
	private System.Action _completeHandler;


	private void Awake()
	{
		// The overlay survives scene loads, so it stays up while scenes change during sync.
		DontDestroyOnLoad(gameObject);
		
		DownloadProgressText.gameObject.SetActive(false);

		_canvas = GetComponent<Canvas>();
		// Order 55 draws this canvas above the gate canvas, which uses 50, when both share a
		// sorting layer.
		_canvas.sortingOrder = 55;

		_synchServerManager = GameManager.Instance.synchServerManager;

		// Values are locale keys. Every non-error state that can occur must be listed, because the
		// lookup in StateChangeHandler uses the indexer, which throws KeyNotFoundException for a
		// missing key.
		_stateTextByState = new Dictionary<SynchState, string>
		{
			{SynchState.DEFAULT,                 "Loading"},
			{SynchState.CHECK_INTERNET,          "CHECK_INTERNET"},
			{SynchState.CHECK_INTERNET_CONNECTION, "CHECK_INTERNET_CONNECTION"},
			{SynchState.GET_ENTRY,               "GET_ENTRY"},
			{SynchState.GET_TOKEN,               "GET_TOKEN"},
			{SynchState.BULK_COMMAND,            "BULK_COMMAND"},
			{SynchState.GET_VERSION,             "GET_VERSION"},
			{SynchState.GET_STATIC_DATA,         "GET_STATIC_DATA"},
			{SynchState.GET_STATIC_DATA_LOADING, "GET_STATIC_DATA_LOADING"},
			{SynchState.GET_LOCALE_URL,          "GET_LOCALE_URL"},
			{SynchState.GET_LOCALE,              "GET_LOCALE"},
			{SynchState.GET_LOCALE_LOADING,      "GET_LOCALE_LOADING"},
			{SynchState.GET_TIME,                "GET_TIME"},
			{SynchState.GET_PROFILE,             "GET_PROFILE"},
			{SynchState.GET_RATING,              "GET_RATING"},
			{SynchState.SYNCH_ASSETS,            "SYNCH_ASSETS"},
			{SynchState.SYNCH_ASSETS_LOADING,    "SYNCH_ASSETS_LOADING"},			
			{SynchState.COMPLETE,                "COMPLETE"}
		};

		_stateTextByStateError = new Dictionary<SynchState, string>
		{
			{SynchState.CHECK_INTERNET_ERROR, "CHECK_INTERNET_ERROR"},
			{SynchState.CHECK_INTERNET_CONNECTION_ERROR, "CHECK_INTERNET_CONNECTION_ERROR"},
			{SynchState.GET_ENTRY_ERROR, "GET_ENTRY_ERROR"},
			{SynchState.GET_TOKEN_ERROR, "GET_TOKEN_ERROR"},
			{SynchState.BULK_COMMAND_ERROR, "BULK_COMMAND_ERROR"},
			{SynchState.GET_VERSION_ERROR, "GET_VERSION_ERROR"},
			{SynchState.GET_STATIC_DATA_ERROR, "GET_STATIC_DATA_ERROR"},
			{SynchState.GET_LOCALE_URL_ERROR, "GET_LOCALE_URL_ERROR"},
			{SynchState.GET_LOCALE_ERROR, "GET_LOCALE_ERROR"},
			{SynchState.GET_TIME_ERROR, "GET_TIME_ERROR"},
			{SynchState.GET_PROFILE_ERROR, "GET_PROFILE_ERROR"},
			{SynchState.GET_RATING_ERROR, "GET_RATING_ERROR"},
			{SynchState.SYNCH_ASSETS_ERROR, "SYNCH_ASSETS_ERROR"}
		};
	}

	private void Start()
	{
		GlobalsController.Instance.camerasController.OnCameraChange += cameraChangeHandler;
		cameraChangeHandler();

		// The bar starts at zero; the false argument is passed through to ProgressLineController.
		mainProgressController.setPercValue(0, false);

		// Shows the current state once before subscribing, so the label is right even if no
		// further change event arrives.
		StateChangeHandler(_synchServerManager, _synchServerManager.stateData);
		_synchServerManager.OnStateChange += StateChangeHandler;
	}

	/// <summary>
	/// Keeps the canvas rendering through whichever camera is Camera.main after each camera change.
	/// </summary>
	private void cameraChangeHandler(System.Object sender = null, System.Object data = null)
	{
		_canvas.worldCamera = Camera.main;
	}

	private void StateChangeHandler(SynchServerManager sender, SynchStateData stateData)
	{
		// Error states leave the progress bar and percent text as they were.
		if (_stateTextByStateError.ContainsKey(stateData.state))
		{
			stateTextFiled.text = LocaleManager.InstanceGetString(_stateTextByStateError[stateData.state]);
		}
		else
		{
			stateTextFiled.text = LocaleManager.InstanceGetString(_stateTextByState[stateData.state]);

			mainProgressController.setPercValue(stateData.totalProgress);

			// For a progress of 0.456, Floor gives 45, so the text reads "45%", or "45%  |  "
			// followed by Info when Info is set. At 1 or above the text is hidden.
			if (stateData.totalProgress < 1)
			{
				var intPerc = Mathf.Floor(stateData.totalProgress * 100);
				
				var newText = stateData.Info == null 
					? intPerc + "%" 
					: intPerc + "%  |  " + stateData.Info;

				if (!DownloadProgressText.gameObject.activeSelf)
				{
					DownloadProgressText.gameObject.SetActive(true);
				}
				DownloadProgressText.text = newText;
			}
			else
			{
				DownloadProgressText.gameObject.SetActive(false);
			}
			
			
			// The handler is cleared after one call, so a repeated COMPLETE does not run it again,
			// while OnConnectComplete fires every time.
			if (stateData.state == SynchState.COMPLETE)
			{
				if ( _completeHandler != null )
					_completeHandler();
				
				_completeHandler = null;
				OnConnectComplete(this);
			}
		}
	}

	/// <summary>
	/// Sign-in is handed to the sync manager along with the success callback.
	/// </summary>
	public void SignIn(System.Action successHandler)
	{
		_synchServerManager.SignIn(successHandler);
	}

	public void Desynch()
	{
	}


	public void Retry()
	{
	}

	/// <summary>
	/// Without force, the CanvasGroup alpha fades to 0 over one second before the object is
	/// destroyed, so a CanvasGroup must be on this object.
	/// </summary>
	public void Close(bool isForce=true)
	{
		if (isForce)
		{
			closeForce();
		}
		else
		{
			gameObject.GetComponent<CanvasGroup>().DOFade(0, 1).OnComplete(closeForce).SetAutoKill();
		}
	}


	private void closeForce()
	{
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Removing the subscriptions stops later camera or sync events from reaching this destroyed
	/// object.
	/// </summary>
	private void OnDestroy()
	{
		GlobalsController.Instance.camerasController.OnCameraChange -= cameraChangeHandler;

		_synchServerManager.OnStateChange -= StateChangeHandler;
		_synchServerManager = null;
		_canvas = null;
		_retryAction = null;
	}
}
