/*
 * Tile graphic backed by a Spine skeleton, applying animations, tint, brightness, saturation and a
 * shine effect to the skeleton's mesh renderer. Awake caches the renderer, its starting material,
 * one property block per material and the skeleton's animation names. PlayAnimation checks names
 * against that list, falling back to per-tile overrides. Tint, brightness and saturation go
 * through the default property block, while shine swaps the default material for the shine
 * material through the skeleton's override map and drives its own block.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using Spine;
using Spine.Unity;

public class SpineTileGraphicController : TileGraphicController
{

    /// <summary>
    /// Replacement animation names, consulted by requested name only when the skeleton has no
    /// animation of that name.
    /// </summary>
    [Serializable]
    public class AnimationOverrides
    {
        public string Appear;
        public string BombDestroy;
        public string Bump;
        public string Crack;
        public string Drown;
        public string Emerge;
        public string EmptyAnimation;
        public string Fall;
        public string Flash;
        public string HintFlash;
        public string HintShake;
        public string Idle;
        public string InstantlyDestroy;
        public string Mix;
        public string MixAppear;
        public string MoveAside;
        public string MoveToField;
        public string MoveToSun;
        public string MoveToTarget;
        public string ProgressAnimation;
        public string SecondDefault;
        public string Shine;
        public string SunDestroy;
        public string SunFlash;

        /// <summary>
        /// Unknown names give null, and an unset field can be null or empty; PlayAnimation rejects
        /// both.
        /// </summary>
        public string Get(string animName)
        {
            switch(animName)
            {
                case "Appear":            return Appear;
                case "BombDestroy":       return BombDestroy;
                case "Bump":              return Bump;
                case "Crack":             return Crack;
                case "Drown":             return Drown;
                case "Emerge":            return Emerge;
                case "EmptyAnimation":    return EmptyAnimation;
                case "Fall":              return Fall;
                case "Flash":             return Flash;
                case "HintFlash":         return HintFlash;
                case "HintShake":         return HintShake;
                case "Idle":              return Idle;
                case "InstantlyDestroy":  return InstantlyDestroy;
                case "Mix":               return Mix;
                case "MixAppear":         return MixAppear;
                case "MoveAside":         return MoveAside;
                case "MoveToField":       return MoveToField;
                case "MoveToSun":         return MoveToSun;
                case "MoveToTarget":      return MoveToTarget;
                case "ProgressAnimation": return ProgressAnimation;
                case "SecondDefault":     return SecondDefault;
                case "Shine":             return Shine;
                case "SunDestroy":        return SunDestroy;
                case "SunFlash":          return SunFlash;
                default: return null;
            }
        }
    }

    [SerializeField]
    private SkeletonAnimation _skAnim;

    [SerializeField]
    private Material _shineMaterial;

    [SerializeField]
    private AnimationOverrides _overrides;

    [SerializeField]
    private bool _clearOnEnable = false;

    /// <summary>
    /// Local copies back the Brightness and Saturation getters instead of the base auto-properties.
    /// </summary>
    private float _brightness;
    private float _saturation;

    public override float Brightness
    {
        get
        {
            return _brightness;
        }
        set
        {
            // The shared block is reapplied on every set, so earlier values written to it stay on
            // the renderer.
            _brightness = value;
            _matPropBlock.SetFloat("_Brightness", _brightness);
            _renderer.SetPropertyBlock(_matPropBlock);
        }
    }

    public override float Saturation
    {
        get
        {
            return _saturation;
        }
        set
        {
            _saturation = value;
            _matPropBlock.SetFloat("_Saturation", _saturation);
            _renderer.SetPropertyBlock(_matPropBlock);
        }
    }

    public override Color TintColor
    {
        get
        {
            return base.TintColor;
        }
        set
        {
            // The base keeps the value for the getter while the shader receives it as _TintColor.
            base.TintColor = value;
            _matPropBlock.SetColor("_TintColor", value);
            _renderer.SetPropertyBlock(_matPropBlock);
        }
    }

    public override bool Shine
    {
        get
        {
            return base.Shine;
        }
        set
        {
            // The difference is read before base.Shine is assigned, because the getter returns the
            // base value.
            bool isDiff = Shine != value;
            base.Shine = value;
            // Only a real change touches the override map: on maps the starting material to the
            // shine material, off removes that entry.
            if(isDiff)
            {
                if(value)
                {
                    _skAnim.CustomMaterialOverride[_defaultMaterial] = _shineMaterial;
                }
                else
                {
                    _skAnim.CustomMaterialOverride.Remove(_defaultMaterial);
                }
            }
        }
    }

    public override float ShineLocation
    {
        get
        {
            return base.ShineLocation;
        }
        set
        {
            base.ShineLocation = value;
            // The location is always stored but reaches the shine block only while shine is on;
            // turning shine on does not push a stored value.
            if(Shine)
            {
                _shineMatPropBlock.SetFloat("_ShineLocation", value);
                _renderer.SetPropertyBlock(_shineMatPropBlock);
            }
        }
    }

    public override int SortingOrder
    {
        get
        {
            // Sorting order lives on the renderer rather than in the base auto-property.
            return _renderer.sortingOrder;
        }
        set
        {
            _renderer.sortingOrder = value;
        }
    }

    private Material       _defaultMaterial;
    private MaterialPropertyBlock _matPropBlock;
    private MaterialPropertyBlock _shineMatPropBlock;
    private Renderer       _renderer;
    private string[]       _animationList;

    /// <summary>
    /// Plays the name as given if the skeleton has it, otherwise its override, and silently does
    /// nothing if no override exists or the skeleton lacks it too; e.g. asking for Bump with
    /// override Hop plays Hop when only Hop exists.
    /// </summary>
    public override void PlayAnimation(int trackIndex, string animationName, bool loop)
    {
        if(Array.IndexOf(_animationList, animationName) < 0)
        {
            animationName = _overrides.Get(animationName);
            if(string.IsNullOrEmpty(animationName))
            {
                return;
            }
            if(Array.IndexOf(_animationList, animationName) < 0)
            {
                return;
            }
        }
        // The skeleton state is reset before the new animation is set on the requested track.
        _skAnim.ClearState();
        _skAnim.AnimationState.SetAnimation(trackIndex, animationName, loop);
    }

    private void Awake()
    {
        _matPropBlock = new MaterialPropertyBlock();
        _shineMatPropBlock = new MaterialPropertyBlock();
        if(_skAnim == null)
        {
            _skAnim = GetComponentInChildren<SkeletonAnimation>();
        }
        // The renderer comes from the skeleton's object, which may be a child found above.
        _renderer = _skAnim.GetComponent<MeshRenderer>();
        _defaultMaterial = _renderer.sharedMaterial;
        _renderer.GetPropertyBlock(_matPropBlock);
        // The shine material is set only between the two GetPropertyBlock calls, then the starting
        // material is restored, so _defaultMaterial is the key the Shine override uses.
        _renderer.sharedMaterial = _shineMaterial;
        _renderer.GetPropertyBlock(_shineMatPropBlock);
        _renderer.sharedMaterial = _defaultMaterial;
        // Names from the skeleton data let PlayAnimation reject animations the skeleton lacks.
        _animationList = _skAnim.skeletonDataAsset.GetSkeletonData(false).Animations.ConvertAll(x => x.Name).ToArray();
    }

    private void OnEnable()
    {
        // With _clearOnEnable set, re-enabling resets the skeleton rather than resuming the
        // animation it had when disabled.
        if(_clearOnEnable)
        {
            _skAnim.ClearState();
        }
    }
}
