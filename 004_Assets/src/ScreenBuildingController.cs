/*
 * A building screen that, on enable or disable, flips the animator's IsEnable flag when an
 * animator is set and then raises the matching UnityEvent, so listeners run even without an
 * animator.
 */
using DG.Tweening;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.StaticData.Constants;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScreenBuildingController : ScreenBaseController
{
    public ColorController filterController;
    public Animator buttonsAnimator;

    private Hill _hill;

    public UnityEvent OnScreenEnable = new UnityEvent();
    public UnityEvent OnScreenDisable = new UnityEvent();

    private void Awake()
    {
    }

    private void unlockedChange(Hill sender, bool value)
    {
        // Both arguments are ignored; every call plays the same sound.
        SoundManager.PlaySound("unlock_build"); 
    }

    private void SetUnlock(bool value, bool isForce = false)
    {
        // Only an unlock reaches the graphic, and only if the filter implements IUnlockingGraphic;
        // a forced unlock passes false.
        if (value && filterController is IUnlockingGraphic)
        {
            (filterController as IUnlockingGraphic).Unlock(!isForce);
        }
    }

    public override void EnableScreen()
    {
        if (buttonsAnimator != null )
        {
            buttonsAnimator.SetBool("IsEnable", true);
        }

        OnScreenEnable.Invoke();
    }

    public override void DisableScreen()
    {
        if (buttonsAnimator != null)
        {
            buttonsAnimator.SetBool("IsEnable", false);
        }

        OnScreenDisable.Invoke();
    }

    public void OpenLockedBuilding()
    {
    }

    public void OpenBuilding()
    {
    }

    public void OnDestroy() {
        if (_hill != null) {
        }
    }
}
