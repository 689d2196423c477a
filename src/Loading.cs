using UnityEngine;

/// <summary>
/// The loading scene: it goes on to the scene named LoadName.
/// </summary>
public class Loading : MonoBehaviour
{
    public static string LoadName;

    void Start()
    {
        Application.LoadLevel(LoadName);
    }
}
