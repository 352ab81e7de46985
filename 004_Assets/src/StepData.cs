/// <summary>
/// A mutable bag of flags that step coroutines read and write to signal retry, pause, completion
/// and results to their caller. inData creates one nested instance on first access and returns that
/// same instance afterwards.
/// </summary>
public class StepData
{
    public string name;
    public bool retryAvailable;
    public bool retryReady;
    public bool isRetry;
    public bool isRetryParent;
    public bool isEnd;
    public object result;
    public bool isPause;
    public string moveTo;
    public bool completeIn;
    public bool completeOut;
    public bool isSuccess;
    public bool isError;

    public StepData _inData;
    public StepData inData
    {
        get
        {
            if (_inData == null)
            {
                _inData = new StepData("asd");
            }
            return _inData;
        }
    }

    private object _data;
    public object data { get => _data; set => _data = value; }

    public StepData()
    {
    }

    public StepData(string name)
    {
        _data = data;
        this.name = name;
    }
}
