/*
 * Wraps a window's Animator. StartAnimateCloseWindow sets the IsOpen bool to false, while
 * OpenWindow and CloseWindow only raise their UnityEvents for listeners added in the Inspector or
 * from code.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Animator))]
public class WAnimationController : MonoBehaviour
{

    private Animator _windowAnimator;
    
    public UnityEvent OnAnimCompleteCloseWindow = new UnityEvent();
    public UnityEvent OnAnimCompleteOpenWindow = new UnityEvent();


    void Awake()
    {
        _windowAnimator = GetComponent<Animator>();
    }

    public void CloseWindow()
    {
        OnAnimCompleteCloseWindow.Invoke();
    }

    public void OpenWindow()
    {
        OnAnimCompleteOpenWindow.Invoke();
    }

    public void StartAnimateCloseWindow()
    {
        _windowAnimator.SetBool("IsOpen",false);
    }
}
