/*
 * Bundles a success and an error NetListener with caller data, all fixed by the constructor. The
 * response and IsError have public setters and start as null and false, so they are filled in
 * after construction.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class NetResponseListenerData
{
	private NetListener _successHandler;
	private NetListener _errorHandler;

	public NetListener SuccessHandler
	{
		get { return _successHandler; }
	}

	public NetListener ErrorHandler
	{
		get { return _errorHandler; }
	}

	private System.Object _response;
	public System.Object response
	{
		get { return _response; }
		set { _response = value; }
	}

	private System.Object _data;

	public System.Object data
	{
		get { return _data; }
	}

	private bool _isError;
	public bool IsError
	{
		get { return _isError; }
		set { _isError = value; }
	}

	public NetResponseListenerData(NetListener successHandler, NetListener errorHandler, System.Object data)
	{
		_successHandler = successHandler;
		_errorHandler = errorHandler;
		_data = data;
	}
}
