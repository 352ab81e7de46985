/*
 * Screen kinds, and a base screen whose enable and disable hooks do nothing until overridden.
 */
using UnityEngine;
public enum ScreenType
{
    Undefined = 0,
    Garden = 1,
    Metio = 2,
    Army = 3,
    Fertilizer = 4,
    Water = 5
}
public class ScreenBaseController : MonoBehaviour
{
    public virtual void EnableScreen()
    {

    }

    public virtual void DisableScreen()
    {

    }
}
