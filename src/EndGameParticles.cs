/*
 * Stops all assigned particle systems on Awake; Show plays them and Hide stops them, with no
 * automatic timeout.
 */
using UnityEngine;

public class EndGameParticles : SingletonScript<EndGameParticles>
{
	public ParticleSystem[] systems;
	
	void  Awake()
	{
		Hide();
	}	
	public void Show()
	{
		foreach( ParticleSystem system in systems )
		{
			system.Play();
		}
	}
	public void Hide()
	{
		foreach( ParticleSystem system in systems )
		{
			system.Stop();
		}
	}
}
