/*
 * Gives global access, through Instance, to this scene's coin and star animation controllers,
 * screen scroll dragger and navigate buttons; Instance is null before Awake and after OnDestroy.
 */
using UnityEngine;

public class GlobalsCityController : MonoBehaviour
{
    private static GlobalsCityController _instance;

    public static GlobalsCityController Instance
    {
        get
        {
            return _instance;
        }
    }

    public AnimResController CoinAnimResController;
    public AnimResController StarsController;
    public ScreenScrollDraggerController ScreenScrollDraggerController;
    public NavigateButtonsController NavigateButtonsController;

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        _instance = null;
    }

}
