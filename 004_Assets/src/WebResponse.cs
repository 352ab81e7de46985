/*
 * The immutable raw result of a request: error flag, numeric HTTP status, an integer
 * operation-state code and the body bytes. NetResponse.FromData converts these into typed fields.
 */
using UnityEngine;

public class WebResponse
{

    private bool _isError;
    public bool IsError => _isError;

    private int _statusCode;
    public int StatusCode => _statusCode;

    private int _operationState;
    public int OperationState => _operationState;

    private byte[] _responseData;
    public byte[] ResponseData => _responseData;

    public WebResponse(bool isError, int statusCode, int operationState, byte[] responseData)
    {
        _isError        = isError;
        _statusCode     = statusCode;
        _operationState = operationState;
        _responseData   = responseData;
    }
}
