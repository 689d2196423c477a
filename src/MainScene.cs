using UnityEngine;

/// <summary>
/// The main scene's start, on its UI root: builds the UI, shows the main panel with its locks and
/// red dots, and gives it the remote.
/// </summary>
public class MainScene : MonoBehaviour
{
    void Start()
    {
        UIControl.GetInstance().Init(transform);
        MainPanel.GetInstance().Show(true);
        UIControl.GetInstance().changeUIImmediatly(MainPanel.GetInstance().transform.gameObject);
        MainPanel.GetInstance().RefreshRedPoint();
    }
}
