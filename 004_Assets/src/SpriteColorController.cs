/*
 * Drives the shader parameters of one renderer through a MaterialPropertyBlock, so values change
 * for this renderer without touching the shared material. Awake starts the renderer at brightness
 * -0.27 and saturation -1. Unlock tweens saturation and brightness to 0 and the tint to clear, and
 * Shine pulses brightness and saturation twice. The three tween fields let StopPreviousTweens kill
 * running tweens before new ones start.
 */
using DG.Tweening;

using System.Collections;

using UnityEngine;

public class SpriteColorController : ColorController, IShiningGraphic, IUnlockingGraphic
{
    [SerializeField]
    private Renderer _renderer;

    public float tweenDuration = 1f;

    private Tweener _tweenerSaturation;
    private Tweener _tweenerBrightness;
    private Tweener _tweenerTint;

    /// <summary>
    /// Kept in step with the renderer by applying it again with SetPropertyBlock after every
    /// change, since edits to the block alone do not reach the renderer.
    /// </summary>
    private MaterialPropertyBlock _matPropBlock;

    private const float ShineDuration = 0.3f;
    private const int ShineCount = 2;
    private const float StartBrightness = -0.27f;
    private const float StartSaturation = -1f;
    
    public override void SetShaderColors(Color baseColor, Color tintColor)
    {
        _matPropBlock.SetColor("_BaseColor", baseColor);
        _matPropBlock.SetColor("_TintColor", tintColor);

        _renderer.SetPropertyBlock(_matPropBlock);
    }

    public override void SetShaderParams(float brightness, float saturation)
    {
        _matPropBlock.SetFloat("_Brightness", brightness);
        _matPropBlock.SetFloat("_Saturation", saturation);

        _renderer.SetPropertyBlock(_matPropBlock);
    }

    public void Unlock(bool isTween = false)
    {
        // With isTween false the duration is 0, so the values reach their targets without a
        // visible fade.
        float duration = isTween ? tweenDuration : 0;

        StopPreviousTweens();

        // Argument order is saturation, brightness, tint, so both floats go to 0 here.
        TweenValues(0, 0, Color.clear, duration);
    }

    public void Shine()
    {
        StartCoroutine(Shining(ShineCount));
    }

    private void TweenValues(float toSat, float toBr, Color toTint, float duration)
    {
        // Each tween reads and writes one property in the block and applies the whole block again
        // on every update.
        _tweenerSaturation = DOTween.To(() => _matPropBlock.GetFloat("_Saturation"),
                                        x => _matPropBlock.SetFloat("_Saturation", x), toSat, duration)
                                    .OnUpdate(() => _renderer.SetPropertyBlock(_matPropBlock));

        _tweenerBrightness = DOTween.To(() => _matPropBlock.GetFloat("_Brightness"),
                                        x => _matPropBlock.SetFloat("_Brightness", x), toBr, duration)
                                    .OnUpdate(() => _renderer.SetPropertyBlock(_matPropBlock));

        _tweenerTint = DOTween.To(() => _matPropBlock.GetColor("_TintColor"),
                                  x => _matPropBlock.SetColor("_TintColor", x), toTint, duration)
                              .OnUpdate(() => _renderer.SetPropertyBlock(_matPropBlock));
    }

    /// <summary>
    /// Each pass raises brightness to 0.4 and saturation to 0.2 over 0.3 s, then delayed tweens
    /// bring both back to 0 over the next 0.3 s. The 0.6 s wait lets a pass finish before the next
    /// begins, so two passes take 1.2 s.
    /// </summary>
    private IEnumerator Shining(int replayCount)
    {
        for (int i = 0; i < replayCount; i++)
        {
            // This also stops a tint fade started by Unlock, which Shine does not restart.
            StopPreviousTweens();

            _tweenerBrightness = DOTween.To(() => _matPropBlock.GetFloat("_Brightness"),
                                            x => _matPropBlock.SetFloat("_Brightness", x), 0.4f, ShineDuration)
                                        .SetEase(Ease.InOutQuad)
                                        .OnUpdate(() => _renderer.SetPropertyBlock(_matPropBlock));

            _tweenerBrightness = DOTween.To(() => _matPropBlock.GetFloat("_Brightness"),
                                            x => _matPropBlock.SetFloat("_Brightness", x), 0f, ShineDuration)
                                        .SetDelay(ShineDuration).SetEase(Ease.InOutQuad)
                                        .OnUpdate(() => _renderer.SetPropertyBlock(_matPropBlock));

            _tweenerSaturation = DOTween.To(() => _matPropBlock.GetFloat("_Saturation"),
                                            x => _matPropBlock.SetFloat("_Saturation", x), 0.2f, ShineDuration)
                                        .SetEase(Ease.InOutQuad)
                                        .OnUpdate(() => _renderer.SetPropertyBlock(_matPropBlock));

            _tweenerSaturation = DOTween.To(() => _matPropBlock.GetFloat("_Saturation"),
                                            x => _matPropBlock.SetFloat("_Saturation", x), 0, ShineDuration)
                                        .SetDelay(ShineDuration).SetEase(Ease.InOutQuad)
                                        .OnUpdate(() => _renderer.SetPropertyBlock(_matPropBlock));

            yield return new WaitForSeconds(ShineDuration * 2);
        }
    }

    private void Awake()
    {
        if (_renderer == null)
        {
            // Falls back to a SpriteRenderer on the same object when none is assigned in the
            // inspector.
            _renderer = GetComponent<SpriteRenderer>();
        }

        _matPropBlock = new MaterialPropertyBlock();

        // Reads the renderer's current block first, so existing per-renderer values are kept.
        _renderer.GetPropertyBlock(_matPropBlock);

        SetShaderParams(StartBrightness, StartSaturation);
    }
    
    private void StopPreviousTweens()
    {
        if (_tweenerSaturation != null && _tweenerSaturation.IsActive())
        {
            _tweenerSaturation.Kill();
        }

        if (_tweenerBrightness != null && _tweenerBrightness.IsActive())
        {
            _tweenerBrightness.Kill();
        }

        if (_tweenerTint != null && _tweenerTint.IsActive())
        {
            _tweenerTint.Kill();
        }
    }
}
