/*
 * Holds a desaturation effect that Awake turns off. ToggleDesaturation acts only above quality
 * level 2, while SetDesaturation always sets the amount.
 */
using UnityEngine;

public class CameraEffects : SingletonScript<CameraEffects>
{
	public DesaturateEffect desaturate;

	void Awake()
	{
		desaturate.enabled = false;
	}

	void Start()
	{
		if( QualitySettings.GetQualityLevel() < 3)
		{
		
		}
	}

	public void ToggleDesaturation(bool en)
	{
		// At quality levels 0 to 2 the toggle is ignored, so the effect stays off there.
		if( QualitySettings.GetQualityLevel() <= 2)
		{
			return;
		}

		desaturate.enabled = en;
	}

	public void SetDesaturation(float val)
	{
		desaturate.saturationAmount = val;
	}
}
