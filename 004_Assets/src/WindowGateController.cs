/*
 * Persistent gate overlay driven by the Animator booleans IsForce and IsClose. Four flags track
 * the state, and each method leaves exactly one of them set. OpenGate and CloseGate set a
 * transitional state and keep a one-shot handler. OpenComplete and CloseComplete, reached through
 * WGateAnimatorController, set the final state, run that handler once and raise OnGateOpen or
 * OnGateClose. The force variants jump straight to the final state and neither run a handler nor
 * raise an event.
 */
using System;
using DG.Tweening;
using JaltaBex.Client;
using UnityEngine;

public class WindowGateController : MonoBehaviour
{
	public Animator Animator;

	public bool isOpening
	{
		get { return _isOpening; }
	}

	public bool isOpened
	{
		get { return _isOpened; }
	}

	public bool isClosing
	{
		get { return _isClosing; }
	}

	public bool isClosed
	{
		get { return _isClosed; }
	}

	/// <summary>
	/// Both events start with an empty delegate, so they can be raised without null checks.
	/// </summary>
	public event EventListener OnGateOpen = delegate { };
	public event EventListener OnGateClose = delegate { };

	private Action _openHandler;
	private Action _closeHandler;
	
	private bool _isOpening;
	private bool _isOpened;
	private bool _isClosing;
	private bool _isClosed;

	private Canvas _canvas;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		_canvas = GetComponent<Canvas>();
		// Order 50 places the gate below the connection overlay, which uses 55.
		_canvas.sortingOrder = 50;
	}

	private void Start()
	{
		GlobalsController.Instance.camerasController.OnCameraChange += cameraChangeHandler;
		cameraChangeHandler();
	}

	private void cameraChangeHandler(System.Object sender = null, System.Object data = null)
	{
		_canvas.worldCamera = Camera.main;
	}
	
	/// <summary>
	/// Only the first handler is kept until OpenComplete clears it, so a handler passed on a second
	/// call before then is dropped.
	/// </summary>
	public void OpenGate(Action completeHandler = null)
	{
		if (_openHandler == null)
		{
			_openHandler = completeHandler;
		}
		_isOpening = true;
		_isOpened = false;
		_isClosing = false;
		_isClosed = false;
		Animator.SetBool("IsForce", false);
		Animator.SetBool("IsClose", false);
	}

	/// <summary>
	/// A pending _openHandler is left in place and runs at the next OpenComplete.
	/// </summary>
	public void OpenGateForce()
	{
		_isOpening = false;
		_isOpened = true;
		_isClosing = false;
		_isClosed = false;
		Animator.SetBool("IsForce", true);
		Animator.SetBool("IsClose", false);
	}

	/// <summary>
	/// The same first-handler-wins rule as OpenGate applies, with CloseComplete clearing the
	/// handler.
	/// </summary>
	public void CloseGate(Action completeHandler = null)
	{
		if (_closeHandler == null)
		{
			_closeHandler = completeHandler;
		}
		_isOpening = false;
		_isOpened = false;
		_isClosing = true;
		_isClosed = false;
		Animator.SetBool("IsForce", false);
		Animator.SetBool("IsClose", true);
	}

	public void CloseGateForce()
	{
		_isOpening = false;
		_isOpened = false;
		_isClosing = false;
		_isClosed = true;
		Animator.SetBool("IsForce", true);
		Animator.SetBool("IsClose", true);
	}
	
	/// <summary>
	/// The handler is cleared after it runs, so a later OpenComplete only raises OnGateOpen.
	/// </summary>
	public void OpenComplete()
	{
		_isOpening = false;
		_isOpened = true;
		_isClosing = false;
		_isClosed = false;
		if (_openHandler != null)
		{
			_openHandler();
			_openHandler = null;
		}
		OnGateOpen(this);
	}

	public void CloseComplete()
	{
		_isOpening = false;
		_isOpened = false;
		_isClosing = false;
		_isClosed = true;
		if (_closeHandler != null)
		{
			_closeHandler();
			_closeHandler = null;
		}
		OnGateClose(this);
	}

	public void CloseForce()
	{
		Close(true);
	}

	public void Close(bool isForce = false)
	{
		Destroy(gameObject);
	}
	
	private void OnDestroy()
	{
		GlobalsController.Instance.camerasController.OnCameraChange -= cameraChangeHandler;
		_canvas = null;
		_closeHandler = null;
		_openHandler = null;
	}
}
