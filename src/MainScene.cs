using UnityEngine;

/// <summary>
/// The main scene's start, on its UI root: builds the UI and gives the remote to the main panel.
/// </summary>
public class MainScene : MonoBehaviour
{
    void Start()
    {
        UIControl.GetInstance().Init(transform);
        UIControl.GetInstance().changeUIImmediatly(MainPanel.GetInstance().transform.gameObject);
        MainPanel.GetInstance().RefreshRedPoint();
    }
}
