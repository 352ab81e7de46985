/*
 * Keeps a single canvas object that UI windows are parented under. The Instance getter uses a
 * canvas already in the scene or instantiates the "Canvas" resource; Init, also run from Awake,
 * registers the first canvas and destroys later duplicates, and OnDestroy clears the reference so
 * the next access searches again.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUICanvas : MonoBehaviour
{
    private static MainUICanvas _instance;

    public static MainUICanvas Instance
    {
        get
        {
            if (_instance == null)
            {
                MainUICanvas instance = FindObjectOfType<MainUICanvas>();
                if (instance == null)
                {
                    MainUICanvas prefab = Resources.Load<MainUICanvas>("Canvas");
                    // If the "Canvas" resource is missing, instance stays null and the getter
                    // returns null.
                    instance = prefab != null ? Instantiate(prefab) : null;
                }
                if (instance != null)
                {
                    instance.Init();
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        Init();
    }

    void Init()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
    }

    public void AddChildWindow(GameObject window)
    {
        // Passing false keeps the window's local position, rotation and scale under the canvas.
        window.transform.SetParent(this.transform, false);
    }

    public void RemoveChildWindow(GameObject window)
    {
        Transform TargetTransform = window.transform;
        // Only direct children are checked, so a window nested deeper stays attached.
        foreach (Transform child in transform)
        {
            if (child == TargetTransform)
            {
                child.parent = null;
            }
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
