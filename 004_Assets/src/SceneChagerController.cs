/*
 * Moves the app between its scenes from public entry points that each start a coroutine. Most
 * transitions close the gate, pass through the empty scene so the previous scene's assets and
 * flagged bundles can be released, load the target scene, then reopen the gate. The main-menu path
 * instead waits for sign-in, and the desync paths end on an error window with the gate left
 * closed. LoadScene optionally loads the scene's own bundle, then asks the new scene's
 * SceneController which assets to preload and records them so the next trip through the empty
 * scene can unload them.
 */
using System.Collections;
using System.Collections.Generic;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Dto;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChagerController : MonoBehaviour
{
    public string emptySceneName = "EmptyScene";
    public string mainMenuSceneName = "MainMenuScene";
    public string citySceneName = "CityScene";
    public string citySceneBundleName;
    public string match3SceneName = "Match3Scene";
    public string match3SceneBundleName;
    public string gardenSceneName = "GardenScene";
    public string gardenSceneBundleName;
    public string augmentSceneName = "ARScene";
    public string augmentSceneBundleName;


    private AsyncContainerController _asyncContainer;
    private WindowGateController _windowGateController;
    private bool _isLoading = false;
    private WindowConnectionController _windowConnectionController;
    private GateController _gate;
    private LocalAssetBundleManager _localBundleManager;
    private Coroutine _sceneLoadCoroutine;
    /// <summary>
    /// Preload entries gathered by LoadScene. UnloadResources unloads those flagged needToUnload
    /// and then empties the list.
    /// </summary>
    private List<AssetInBundle> _loadedBundles = new List<AssetInBundle>();

    private void Awake()
    {
        _asyncContainer = GetComponent<AsyncContainerController>();
        // The GameManager and GlobalsController instances must already exist when this component
        // wakes, since their managers are cached here.
        _localBundleManager = GameManager.Instance.localManager.localBundleManager;
        _gate = GlobalsController.Instance.gateController;
    }

    IEnumerator LoadScene(string sceneName, System.Action completeHandler, string sceneBundleName = null)
    {
        // A null, empty or whitespace-only bundle name skips bundle loading; "  " trims to "" and
        // is skipped.
        if (sceneBundleName != null && sceneBundleName.Trim() != "")
        {
            yield return _localBundleManager.LoadAssetBundleToMemory(sceneBundleName, GetAssetBundleSuccessHandler,
                GetAssetBundleErrorHandler);
        }

        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        yield return operation;


        // The controller is looked up by the exact object name SceneController in the newly loaded
        // scene. Scenes without it load with nothing preloaded.
        var sceneControllerGO = GameObject.Find("SceneController");
        if (sceneControllerGO != null)
        {
            var sceneController = sceneControllerGO.GetComponent<SceneController>();
            if (sceneController != null)
            {
                var assetsInBundle = sceneController.GetPreloadAssets();
                // Every listed entry is recorded before loading starts, so UnloadResources later
                // sees all of them even if loading stops partway.
                _loadedBundles.AddRange(assetsInBundle);
                foreach (var assetInBundle in assetsInBundle)
                {
                    if (assetInBundle.asset != null)
                    {
                        yield return _localBundleManager.LoadAssetToMemory<Object>(assetInBundle.bundle,
                            assetInBundle.asset, GetAssetSuccessHandler, GetAssetErrorHandler);
                    }
                    else // if there is not asset in bundle, we need to download whole bundle.
                    {
                        yield return _localBundleManager.LoadAssetBundleToMemory(assetInBundle.bundle,
                            GetAssetBundleSuccessHandler, GetAssetBundleErrorHandler);
                    }
                }
            }
        }

        completeHandler?.Invoke();
    }

    private void GetAssetSuccessHandler(Object obj)
    {
    }

    private void GetAssetErrorHandler(Object obj)
    {
        // Both error handlers stop the coroutine held in _sceneLoadCoroutine, if one is set, and
        // clear the field so a second error does not stop it again.
        if (_sceneLoadCoroutine != null)
        {
            StopCoroutine(_sceneLoadCoroutine);
            _sceneLoadCoroutine = null;
        }
    }

    private void GetAssetBundleSuccessHandler()
    {
        Debug.Log("GetAssetBundleSuccessHandler ");
    }

    private void GetAssetBundleErrorHandler()
    {
        Debug.Log("GetAssetBundleErrorHandler");

        if (_sceneLoadCoroutine != null)
        {
            StopCoroutine(_sceneLoadCoroutine);
            _sceneLoadCoroutine = null;
        }
    }

    private void UnloadResources()
    {
        Resources.UnloadUnusedAssets();
        foreach (var assetInBundle in _loadedBundles)
        {
            if (assetInBundle.needToUnload)
                _localBundleManager.UnloadAssetBundleFromMemory(assetInBundle.bundle);
        }

        _loadedBundles.Clear();
    }


    private IEnumerator ToEmptyScene()
    {
        yield return SceneManager.LoadSceneAsync(emptySceneName);
        // Runs only after the empty scene has finished loading. By then the previous scene's
        // objects are gone, and its assets count as unused for Resources.UnloadUnusedAssets.
        UnloadResources();
    }

    private IEnumerator ToAlleyScene()
    {
        // Alley and garden start the same music track before loading, while the match-3 and AR
        // paths stop the music instead.
        SoundManager.PlayMusic("player_tree");
        // Only the alley passes a bundle name, so only it loads a scene bundle before the scene
        // itself.
        yield return LoadScene(citySceneName, null, citySceneBundleName);
    }

    private IEnumerator ToMatch3Scene()
    {
        SoundManager.StopMusic();
        yield return LoadScene(match3SceneName, null);
    }

    private IEnumerator ToGardenScene()
    {
        SoundManager.PlayMusic("player_tree");
        
        yield return LoadScene(gardenSceneName, null);
    }

    private IEnumerator ToAugmentScene()
    {
        SoundManager.StopMusic();
        yield return LoadScene(augmentSceneName, null);
    }


    public void MainMenuToAlley()
    {
        StartCoroutine(MainMenuToAlleyCoroutine());
    }

    private IEnumerator MainMenuToAlleyCoroutine()
    {
        // No gate is involved here: the app goes to the empty scene, shows the connection window
        // and signs in there.
        yield return ToEmptyScene();

        var isEnd = false;
        var windowConnectionController = WindowsStorage.OpenWindowConnection();

        windowConnectionController.SignIn(() => { isEnd = true; });

        // WaitUntil checks the flag every frame. If SignIn never calls back, the alley is never
        // loaded and the window stays open.
        yield return new WaitUntil(() => isEnd);
        
        yield return ToAlleyScene();

        windowConnectionController.Close();
    }

    private void ErrorHandler(NetManager.ChangeCountryResponseNetResponse obj)
    {
        // Logs the failed response's operation state as an error; nothing else reacts to the
        // failure.
        Debug.LogError("ErrorHandler(NetManager.ChangeCountryResponseNetResponse obj)" +
                       obj.OperationState.ToString());
    }

    private void SuccessHandler(NetManager.ChangeCountryResponseNetResponse obj)
    {
    }


    #region Alley ToScene

    public void AlleyToAlley()
    {
        StartCoroutine(AlleyToAlleyCoroutine());
    }

    private IEnumerator AlleyToAlleyCoroutine()
    {
        // Closing the gate first hides the scene swap. OpenGate runs only after the target scene
        // and its preloads are done.
        yield return _gate.CloseGate();
        yield return ToEmptyScene();
        yield return ToAlleyScene();
        yield return _gate.OpenGate();
    }


    public void AlleyToMatch3()
    {
        StartCoroutine(AlleyToMatch3Coroutine());
    }

    public void Match3ToMatch3(Match3Controller match3Controller)
    {
        StartCoroutine(Match3ToMatch3Coroutine(match3Controller));
    }

    private IEnumerator Match3ToMatch3Coroutine(Match3Controller match3Controller)
    {
        yield return _gate.CloseGate();

        // The level is re-initialized behind the closed gate without changing scene, and
        // StartLevel waits until the gate has fully opened.
        match3Controller.InitLevel();

        yield return _gate.OpenGate();

        match3Controller.StartLevel();
    }

    private IEnumerator AlleyToMatch3Coroutine()
    {
        Debug.Log("====! AlleyToMatch3Coroutine Start");

        yield return _gate.CloseGate();
        yield return ToEmptyScene();
        yield return ToMatch3Scene();
        yield return _gate.OpenGate();

        Debug.Log("====! AlleyToMatch3Coroutine End");
    }


    public void Match3ToAlley(System.Action exitHandler)
    {
        StartCoroutine(Match3ToAlleyCoroutine(exitHandler));
    }

    private IEnumerator Match3ToAlleyCoroutine(System.Action exitHandler)
    {
        yield return _gate.CloseGate();

        // The exit handler runs while the gate is closed but before the match-3 scene is unloaded,
        // so the scene's objects still exist when it is called.
        if (exitHandler != null)
            exitHandler();

        yield return ToEmptyScene();
        yield return ToAlleyScene();
        yield return _gate.OpenGate();
    }

    public void AlleyToGarden()
    {
        StartCoroutine(AlleyToGardenCoroutine());
    }

    private IEnumerator AlleyToGardenCoroutine()
    {
        yield return _gate.CloseGate();
        yield return ToEmptyScene();
        yield return ToGardenScene();
        yield return _gate.OpenGate();
    }

    public void GardenToAlley()
    {
        StartCoroutine(GardenToAlleyCoroutine());
    }

    private IEnumerator GardenToAlleyCoroutine()
    {
        yield return _gate.CloseGate();
        yield return ToEmptyScene();
        yield return ToAlleyScene();
        yield return _gate.OpenGate();
    }

    public void AlleyToAugment()
    {
        StartCoroutine(AlleyToAugmentCoroutine());
    }

    private IEnumerator AlleyToAugmentCoroutine()
    {
        yield return _gate.CloseGate();
        yield return ToEmptyScene();
        yield return ToAugmentScene();
        yield return _gate.OpenGate();
    }

    public void AugmentToAlley()
    {
        StartCoroutine(AugmentToAlleyCoroutine());
    }

    private IEnumerator AugmentToAlleyCoroutine()
    {
        yield return _gate.CloseGate();
        yield return ToEmptyScene();
        yield return ToAlleyScene();
        yield return _gate.OpenGate();
    }


    #endregion


    public void DesynchReloadApp()
    {
        StartCoroutine(DesynchReloadAppCoroutine());
    }

    private IEnumerator DesynchReloadAppCoroutine()
    {
        // The gate is closed and not reopened here; the reload window opens over the empty scene.
        yield return _gate.CloseGate();
        yield return ToEmptyScene();

        WindowsStorage.OpenWindowErrorReloadApp();
    }


    public void DesynchUpdateApp()
    {
        StartCoroutine(DesynchUpdateAppCoroutine());
    }

    private IEnumerator DesynchUpdateAppCoroutine()
    {
        yield return _gate.CloseGate();
        yield return ToEmptyScene();

        WindowsStorage.OpenWindowErrorUpdateApp();
    }


    public void DesynchServerUnavailable()
    {
        StartCoroutine(DesynchServerUnavailableCoroutine());
    }

    private IEnumerator DesynchServerUnavailableCoroutine()
    {
        yield return _gate.CloseGate();
        yield return ToEmptyScene();

        // Passes Application.Quit as the error window's callback.
        WindowsStorage.OpenWindowError(WindowErrorController.ErrorText.ServerUnavailable, Application.Quit);
    }


    private void OnApplicationFocus(bool hasFocus)
    {
    }


    #region Force Handlers

    private void BulkCommandForceErrorHandler(NetManager.BulkCommandNetResponse response)
    {
        // Only logs the error flag, status code and operation state of the failed bulk command.
        Debug.Log("BulkCommandForceErrorHandler | response: " + response.IsError + ", " + response.StatusCode +
                  ", " + response.OperationState);
    }

    private void BulkCommandForceSuccessHandler(NetManager.BulkCommandNetResponse response)
    {
    }

    #endregion
}
