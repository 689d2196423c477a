using UnityEngine;

/// <summary>
/// The battle's layer of the UI: what UIControl puts under gameui.
/// </summary>
public class BattlePanel : PopupPanel<BattlePanel>
{
    public void Clear()
    {
        foreach (Transform t in transform.FindChild("gameui"))
        {
            Object.Destroy(t.gameObject);
        }
    }
}
