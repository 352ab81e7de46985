/*
 * Starts loading "MainMenuScene" asynchronously on start and copies the operation's progress onto
 * a progress line each frame, setting 1 once loading is done.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScenePreloaderController : MonoBehaviour
{
    public ProgressLineController ProgressLine;
    private AsyncOperation _loadAsyncOperation;

    // Use this for initialization
    void Start()
    {
        ProgressLine.setPercValue(0, true);
        _loadAsyncOperation = SceneManager.LoadSceneAsync("MainMenuScene");
    }

    // Update is called once per frame
    void Update()
    {
        if (_loadAsyncOperation != null)
        {
            if (_loadAsyncOperation.isDone)
            {
                ProgressLine.setPercValue(1, true);
                // Dropping the operation stops further updates after the final value is set.
                _loadAsyncOperation = null;
            }
            else
            {
                Debug.Log(_loadAsyncOperation.progress);
                ProgressLine.setPercValue(_loadAsyncOperation.progress,true);
            }
        }
    }
}
