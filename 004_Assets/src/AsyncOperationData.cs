/*
 * Wraps an AsyncOperation with optional progress and completion callbacks, reporting to them when
 * Update is called. Each constructor records the current progress, so the first Update reports
 * only a rise or completion.
 */
using System;
using UnityEngine;

public class AsyncOperationData
{
	public bool isComplete
	{
		// Reads the wrapped operation directly, so it needs the operation still set, before
		// Dispose.
		get { return _operation.isDone; }
	}

	private AsyncOperation _operation;

	private AsyncOperationListener _completeOperationHandler;

	private Action _completeHandler;

	private Action<float> _updateHandler;

	private float _progress;

	public AsyncOperationData(AsyncOperation operation, Action<float> updateHandler)
	{
		_operation = operation;
		_updateHandler = updateHandler;
		_progress = _operation.progress;
	}

	public AsyncOperationData(AsyncOperation operation, AsyncOperationListener completeHandler,
		Action<float> updateHandler)
	{
		_operation = operation;
		_completeOperationHandler = completeHandler;
		_updateHandler = updateHandler;
		_progress = _operation.progress;
	}

	public AsyncOperationData(AsyncOperation operation, Action completeHandler, Action<float> updateHandler)
	{
		_operation = operation;
		_completeHandler = completeHandler;
		_updateHandler = updateHandler;
		_progress = _operation.progress;
	}

	public void Update()
	{
		float progress = _operation.progress;
		// Handlers fire when progress rises above the last reported value, or once the operation
		// is done, so completion is reported even without a last rise.
		if (_progress < progress || _operation.isDone)
		{
			// Example: last reported 0.3, now 0.5, so updateHandler receives 0.5; once the
			// operation is done, every later call runs the handlers again.
			_progress = progress;
			if (_updateHandler != null)
			{
				_updateHandler.Invoke(_progress);
			}

			if (_operation.isDone)
			{
				// The AsyncOperationListener handler takes precedence; no constructor sets both it
				// and the Action handler.
				if (_completeOperationHandler != null)
				{
					_completeOperationHandler.Invoke(_operation);
				}
				else if (_completeHandler != null)
				{
					_completeHandler.Invoke();
				}
			}
		}
	}

	public void Dispose()
	{
		_operation = null;
		_completeOperationHandler = null;
		_completeHandler = null;
		_updateHandler = null;
	}
}
