/*
 * Root scene object. On Awake it caps the frame rate, starts Catalogue with a load callback and
 * plays the main music. It also polls the screen size every 0.2 s through an EndlessTimer and
 * raises a resize event on change. Other objects subscribe with addResizeListener and build
 * display objects and level UI through its factory methods.
 */
using Assets.Match3.Scripts;
using Assets.Match3.Scripts.Graphic;
using Assets.Match3.Scripts.Managers;
using Assets.Match3.Scripts.Utilities;
using Assets.Match3.Scripts.Utilities.Tutorial;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Stage : DisplayObject
{
    UnityEvent _resizeEvent = new UnityEvent();

    public Dropdown levelSelector;

    public Canvas canvas;
    public Canvas UICanvas;
    public Transform backContainer;
    public DisplayObject popups;
    public SpriteRenderer shadow;
    public GameObject levelUI;
    public TutorialWindowMatch3 tutorialWindowPrefab;


    private Vector2 _size;

    public override void Awake()
    {
        Application.targetFrameRate = 60;
        base.Awake();
        name = "Stage";
        init();

        _size = new Vector2(Screen.width, Screen.height);

        Timers.addTimer(new EndlessTimer(0.2f, resizeHandler), this);
        
        SoundManager.PlayMusic("Match3/MainTheme");

    }

    public void OnDestroy()
    {
        Catalogue.dispose();
    }

    private void resizeHandler(object sender)
    {
        int width = Screen.width;
        int height = Screen.height;
        // Only a real change in width or height raises the event, so listeners such as
        // DisplayGrid.updateSize run once per change rather than every 0.2 s.
        if (_size.x != width
            ||
            _size.y != height)
        {
            _size.x = width;
            _size.y = height;
            _resizeEvent.Invoke();
        }
    }

    public void addResizeListener(UnityAction listener)
    {
        _resizeEvent.AddListener(listener);
    }

    public void removeResizeListener(UnityAction listener)
    {
        _resizeEvent.RemoveListener(listener);
    }

    private void init()
    {
        var loadHandler = new UnityEvent();
        loadHandler.AddListener(start);

        Catalogue.init(this, loadHandler);
    }

    public GameObject instantiate(GameObject prefab, GameObject parent = null)
    {
        return Instantiate(prefab, parent != null ? parent.transform : null);
    }

    public DisplayLevelUI createUI(Level level)
    {
        var levelStateIconParent = Instantiate(levelUI, canvas.transform, false);
        var displayLevelUI = levelStateIconParent.GetComponent<DisplayLevelUI>();

        displayLevelUI.init(level);

        return displayLevelUI;
    }

    public T createDisplayObject<T>(DisplayObject parent = null) where T : DisplayObject
    {
        var obj = new GameObject();
        if (parent != null)
        {
            // With worldPositionStays false, the new object keeps an identity local position,
            // rotation and scale relative to the parent.
            obj.transform.SetParent(parent.transform, false);
        }

        obj.AddComponent<T>();
        return obj.GetComponent<T>();
    }

    public void start()
    {
        Debug.Log("Assets loading complete.");
    }
}
