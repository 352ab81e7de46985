/*
 * Turns a raw WebResponse into a typed result. FromData copies the error flag and HTTP status, and
 * decodes the body as UTF-8 text only for non-error responses. The subclass also casts the integer
 * operation-state code. The typed body is parsed from that text with Json.NET when ResponseData is
 * first read.
 */
using UnityEngine;
using System.Text;
using System.Net;
using Newtonsoft.Json;

public class NetResponse<TResponseData>
{
    protected bool              _isError;
    protected HttpStatusCode    _statusCode;
    
    private string              _responseString;
    public  string              ResponseString => _responseString;
    private TResponseData       _responseData;

    public bool IsError                 => _isError;
    public HttpStatusCode StatusCode    => _statusCode;
    
    public TResponseData ResponseData
    {
        get
        {
            // Parsing runs whenever the cached value is still null. A failed parse is logged,
            // returns the default, and is tried again on the next read. Error responses keep no
            // text, so they never parse.
            if (_responseData == null && _responseString != null)
            {
                try
                {
                    _responseData = JsonConvert.DeserializeObject<TResponseData>(_responseString);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return _responseData;
        }
    }

    public virtual void FromData(WebResponse data)
    {
        _isError = data.IsError;
        _statusCode = (HttpStatusCode)data.StatusCode;
        if (!_isError)
        {
            _responseString = Encoding.UTF8.GetString(data.ResponseData);
        }
    }
}

public class NetResponse<TOperationState, TResponseData> : NetResponse<TResponseData>
    where TOperationState : struct
{
    private TOperationState     _operationState;
    public TOperationState OperationState => _operationState;

    public override void FromData(WebResponse data)
    {
        base.FromData(data);
        // The int is boxed first. Unboxing succeeds only when TOperationState is int or an enum
        // whose underlying type is int; otherwise InvalidCastException is thrown.
        _operationState = (TOperationState)(System.Object)data.OperationState;
    }
}
