/*
 * A pooled particle effect that returns itself to the pool once its particle system has finished,
 * with helpers to tint it.
 */
using UnityEngine;

public class BallFx : PoolInstance
{
	public ParticleSystem particleSystemComponent;

	void Awake ()
	{
	}
 
	void LateUpdate ()
	{
		if (!particleSystemComponent.IsAlive())
		{
			DestroyPoolInstance ();
		}
	}

	public void setFXColor (Color color, bool MinAsWell = true)
	{
		ParticleSystem.MainModule main = particleSystemComponent.main;
		// MinMaxGradient is a struct, so the copy is edited and then written back. With MinAsWell
		// false, only the upper colour of a random-between range changes.
		ParticleSystem.MinMaxGradient startCol = main.startColor;
		if (MinAsWell)
		{
			startCol.colorMin = color;
		}
		startCol.colorMax = color;
		main.startColor = startCol;
    }

    public void setBlockFXColor(Color color)
	{
        // Gives this system and every child system one solid start colour.
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particle in particles)
        {
            ParticleSystem.MainModule main = particle.main;
            main.startColor = color;
        }
	}

}
