/*
 * Holds a response object and an extra data object, both set by the constructor and exposed only
 * through getters.
 */
using System;
using UnityEngine.Events;

public class NetListenerData
{
	private System.Object _response;
	private System.Object _data;

	public System.Object response
	{
		get { return _response; }
	}

	public System.Object data
	{
		get { return _data; }
	}

	public NetListenerData(System.Object response, System.Object data)
	{
		_response = response;
		_data = data;
	}
}
