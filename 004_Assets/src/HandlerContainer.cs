/*
 * Three holders each pair a success callback with an error callback. The plain one stores two
 * Action values. The one-type generic wraps both calls in null checks. The two-type generic
 * exposes separately typed delegates. The generic constructors take untyped objects and cast them
 * to the expected delegate types.
 */
using System;

public class HandlerContainer
{
	private Action _successHandler;
	private Action _errorHandler;

	public Action SuccessHandler => _successHandler;
	public Action ErrorHandler => _errorHandler;

	public HandlerContainer(Action success, Action error)
	{
		_successHandler = success;
		_errorHandler = error;
	}
}

public class HandlerContainer<THandlerData>
{
	private Action<THandlerData> _success;
	/// <summary>
	/// Invokes the success callback with data, or does nothing when no callback was given.
	/// </summary>
	public void SuccessHandler(THandlerData data)
	{
		if(_success != null)
		{
			_success.Invoke(data);
		}
	}

	private Action<THandlerData> _error;
	public void ErrorHandler(THandlerData data)
	{
		if (_error != null)
		{
			_error.Invoke(data);
		}
	}

	/// <summary>
	/// A null argument stays null. An object of any other delegate type throws InvalidCastException
	/// here, at construction, rather than later when it is invoked.
	/// </summary>
	public HandlerContainer(System.Object success, System.Object error)
	{
		_success = (Action<THandlerData>)success;
		_error = (Action<THandlerData>)error;
	}
}

public class HandlerContainer<TSuccessHandlerData, TErrorHandlerData>
{
	private Action<TSuccessHandlerData> _successHandler;
	private Action<TErrorHandlerData> _errorHandler;

	public Action<TSuccessHandlerData> SuccessHandler => _successHandler;
	public Action<TErrorHandlerData> ErrorHandler => _errorHandler;

	public HandlerContainer(System.Object success, System.Object error)
	{
		_successHandler = (Action<TSuccessHandlerData>)success;
		_errorHandler = (Action<TErrorHandlerData>)error;
	}
}
