using UnityEngine;

/// <summary>
/// The engine's messages as virtual hooks, for components that hand them on.
/// </summary>
public class BaseMono : MonoBehaviour
{
    public virtual void FixedUpdate() { }

    public virtual void Update() { }

    public virtual void OnTriggerEnter2D(Collider2D c) { }

    public virtual void OnBecameInvisible() { }

    public virtual void OnDrawGizmos() { }
}
