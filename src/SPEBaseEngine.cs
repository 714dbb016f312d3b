using UnityEngine;

/// <summary>
/// define a interface for different kind of Special Effect Engine
/// </summary>
public class SPEBaseEngine : MonoBehaviour
{
    /// <summary>
    /// turn engine off by default
    /// </summary>
    void Awake()
    {
        // Engines start disabled so Update runs only between Play and Stop.
        this.enabled = false;
    }

    /// <summary>
    /// turn the engine on
    /// </summary>
    public virtual void Play()
    {
        this.enabled = true;
    }

    /// <summary>
    /// turn the engine off
    /// </summary>
    public virtual void Stop()
    {
        this.enabled = false;
    }

    /// <summary>
    /// reset data when has been stopped
    /// </summary>
    public virtual void Reset()
    {
    }

    /// <summary>
    /// The enabled flag is the only running state this base class keeps.
    /// </summary>
    public bool IsPlaying()
    {
        if (this.enabled) return true;

        return false;
    }
}
