/*
 * Destroys its own GameObject once the assigned particle system is no longer alive.
 */
using UnityEngine;

public class UIParticuleVFX : MonoBehaviour
{
    public ParticleSystem particleSystemComponent;

    void LateUpdate()
    {
        if (particleSystemComponent.IsAlive() == false)
        {
            Destroy(gameObject);
        }
    }
}
