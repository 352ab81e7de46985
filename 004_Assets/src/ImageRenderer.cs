/*
 * UI Image that swaps its material for a per-object copy, so changes to that copy stay on this
 * image. The copy is made in Awake during play or on the first read of materialInstance, and
 * OnDestroy puts the original material back.
 */
using UnityEngine.UI;
using UnityEngine;

public class ImageRenderer : UnityEngine.UI.Image
{
	private           Material _material;
	private           Material _materialInstance;
	public Material materialInstance
	{
		get
		{
			InitMateralInstance();
			return _materialInstance;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		if (Application.isPlaying)
		{
			InitMateralInstance();
		}
	}

	private void InitMateralInstance()
	{
		if (_materialInstance == null)
		{
			_material = this.material;
			_materialInstance = new Material(this.material);
			_materialInstance.name += "_Instance";
			this.material = _materialInstance;
		}
	}

	protected override void OnDestroy()
	{
		if (Application.isPlaying && _material != null)
		{
			this.material = _material;
			_materialInstance = null;
		}

		base.OnDestroy();
	}
}
