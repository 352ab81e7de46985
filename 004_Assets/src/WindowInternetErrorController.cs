/*
 * Persistent connection-error panel with a status label and a retry button. The status methods set
 * fixed text and enable the button, and Retry disables it.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowInternetErrorController : MonoBehaviour
{
    public Text State;

    public Button RetryButton;

    private const string INTERNET_PROBLEM = "INTERNET PROBLEM";
    private const string BAD_INTERNET = "BAD INTERNET CONNECTION";

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // The camera is assigned only here and is not updated on later camera changes.
        GetComponent<Canvas>().worldCamera = Camera.main;
    }

    public void Init()
    {
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    public void Retry()
    {
        RetryButton.interactable = false;
    }

    public void StatusInternetProblem()
    {
        State.text = INTERNET_PROBLEM;
        RetryButton.interactable = true;
    }

    public void StatusBadInternet()
    {
        State.text = BAD_INTERNET;
        RetryButton.interactable = true;
    }

    /// <summary>
    /// A call to Close() binds to the parameterless overload, so this one runs only when a bool is
    /// passed; with false it does nothing.
    /// </summary>
    public void Close(bool isForce = true)
    {
        if (isForce)
        {
            closeForce();
        }
    }


    private void closeForce()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
    }
}
