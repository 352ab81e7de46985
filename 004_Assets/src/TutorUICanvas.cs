/*
 * Keeps one TutorUICanvas as a shared parent for window objects. Instance finds a canvas in the
 * scene or instantiates the "TutCanvas" resource, and Init, also run from Awake, registers it or
 * destroys a duplicate.
 */
using UnityEngine;

public class TutorUICanvas : MonoBehaviour
{
    private static TutorUICanvas _instance;
    public static TutorUICanvas Instance
    {
        get
        {
            if (_instance == null)
            {
                TutorUICanvas instance = GameObject.FindObjectOfType<TutorUICanvas>();

                if (instance == null)
                {
                    // Null when no such prefab exists, leaving Instance null.
                    TutorUICanvas prefab = UnityEngine.Resources.Load<TutorUICanvas>("TutCanvas");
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

    private void Init()
    {
        // A later canvas destroys its own GameObject, so the first registered one stays as
        // _instance.
        if (_instance != null && _instance != this)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
        _instance = this;
    }

    public void AddChildWindow(GameObject window)
    {
        // Passing false keeps the window's local position, rotation and scale relative to the
        // canvas.
        window.transform.SetParent(transform, false);
    }
    /// <summary>
    /// Detaches the window only if it is a direct child; otherwise nothing changes.
    /// </summary>
    public void RemoveChildWindow(GameObject window)
    {
        // get trans from window
        Transform trans = window.transform;
        // loop till we have found it
        foreach (Transform child in transform)
        {
            // if we have found the trans
            if (child == trans)
            {
                // drop the parent
                child.parent = null;
            }
        }
    }

    void OnDestroy()
    {
        // A destroyed duplicate leaves the registered canvas reference intact.
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
