/*
 * Holds a request's method name and its body as a string. The JSON variant serializes any object
 * with Json.NET's default settings before passing it on.
 */
using UnityEngine;
using Newtonsoft.Json;

public class WebRequest
{
    private string _method;
    public string method => _method;

    private string _requestData;
    public string requestData => _requestData;

    public WebRequest(string method, string requestData)
    {
        _method      = method;
        _requestData = requestData;
    }
}

public class JsonWebRequest : WebRequest
{
    public JsonWebRequest(string method, object requestData) : base(method, JsonConvert.SerializeObject(requestData))
    {

    }
}
