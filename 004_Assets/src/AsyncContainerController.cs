/*
 * Polls Unity async operations each frame and passes progress and completion to callbacks. Each
 * AddOperation wraps one in an AsyncOperationData; Update drives them, drops finished ones and
 * disables the component when none remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AsyncContainerController : MonoBehaviour
{
	private List<AsyncOperationData> _operations = new List<AsyncOperationData>();

	private void Update()
	{
		// Walking backwards lets finished entries be removed without skipping the next one.
		for (int i = _operations.Count - 1; i >= 0; i--)
		{
			AsyncOperationData operation = _operations[i];
			operation.Update();
			if (operation.isComplete)
			{
				// Removal follows the Update call that ran the completion handler, so here each
				// handler sees completion once.
				_operations.Remove(operation);
				operation.Dispose();
				operation = null;
			}
		}

		if (_operations.Count <= 0)
		{
			enabled = false;
		}
	}

	public void AddOperation(AsyncOperation operation, Action<float> updateHandler)
	{
		// With no update handler this overload adds nothing.
		if (updateHandler != null)
		{
			var operationData = new AsyncOperationData(operation, updateHandler);
			_operations.Add(operationData);
			enabled = true;
		}
	}

	public void AddOperation(AsyncOperation operation, Action<float> updateHandler,
		AsyncOperationListener completeHandler)
	{
		if (updateHandler != null || completeHandler != null)
		{
			var operationData = new AsyncOperationData(operation, completeHandler, updateHandler);
			_operations.Add(operationData);
			enabled = true;
		}
	}

	public void AddOperation(AsyncOperation operation, Action<float> updateHandler, Action completeHandler)
	{
		if (updateHandler != null || completeHandler != null)
		{
			var operationData = new AsyncOperationData(operation, completeHandler, updateHandler);
			_operations.Add(operationData);
			enabled = true;
		}
	}

	private void OnDestroy()
	{
		// Pending operations are released without their completion handlers being called.
		foreach (AsyncOperationData operation in _operations)
		{
			operation.Dispose();
		}

		_operations.Clear();
	}
}
