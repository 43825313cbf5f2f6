using UnityEngine;

/// <summary>
/// The effects and sounds that every basket shares.
/// </summary>
public class BasketManager : SingletonScript<BasketManager>
{
	public Transform dunkParticlesPrefab;
	public ParticleSystem scorePUParticlesPrefab;
	public ParticleSystem scoreBigPUParticlesPrefab;
	public PowerupUI powerupUIPrefab;
	public AudioCrumb bendCrumb;
	public AudioCrumbs dunkCrumbs;
	public AudioClip flamingClip;
}
