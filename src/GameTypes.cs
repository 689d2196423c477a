using UnityEngine;

public enum RoleType
{
    hero,
    monster
}

public enum Quality
{
    white,
    green,
    blue,
    purple,
    orange
}

public enum RewardType
{
    coin,
    diamond
}

public class Reward
{
}

public class timemonsterStruct
{
}

public class HpSlider : MonoBehaviour
{
}

/// <summary>
/// Keeps its UI object over the world object taget.
/// </summary>
public class MoveToWorldPos : MonoBehaviour
{
    public Transform taget;

    void Update()
    {
        if (taget)
        {
            transform.position = UIControl.GetInstance().WorldToUIPoint(taget);
        }
    }
}
