/*
 * Returns a pooled item to its pool when NotifyLoadGameEnd is called, or on a physics step once
 * its top sinks below Spawner's Bottom. Its top is its y position plus the overridable Extent.
 */
using UnityEngine;

public class SpawnItem : PoolInstance
{
    protected virtual float Extent { get { return 0; } }

    float Top { get { return transform.position.y + Extent; } }

    void FixedUpdate()
    {
        if (Application.isPlaying && Top < Spawner.Instance.Bottom)
        {
            DestroyPoolInstance();
        }
    }

    void OnDestroy()
    {
    }

    public void NotifyGameOver()
    {
    }

    public void NotifyGameStart()
    {
    }

    public void NotifyLoadGame()
    {
    }

    public void NotifyLoadGameEnd()
    {
        DestroyPoolInstance();
    }
}
