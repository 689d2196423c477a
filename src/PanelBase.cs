using UnityEngine;

/// <summary>
/// A panel is a plain class steering the GameObject under transform.
/// </summary>
public class PanelBase
{
    public Transform transform;

    public virtual void Show(bool b)
    {
        transform.gameObject.SetActive(b);
    }
}
