using UnityEngine;

/// <summary>
/// A graphic whose shader colours and brightness can be set, as a built slot's sprites are
/// tinted.
/// </summary>
public abstract class ColorController : MonoBehaviour
{
    public abstract void SetShaderColors(Color baseColor, Color tintColor);

    public abstract void SetShaderParams(float brightness, float saturation);
}

public interface IShiningGraphic
{
    void Shine();
}

public interface IUnlockingGraphic
{
    void Unlock(bool isTween);
}
