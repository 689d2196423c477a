/*
 * Each frame, moves the object's local position toward to at speed units per second. On arrival it
 * either restarts from from or swaps the two ends to ping-pong, or, without loop, jumps to the
 * local origin.
 */
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public bool loop = false;
    public bool loopreset = false;
    public float speed = 1.0f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Vector3 dir = (to - this.transform.localPosition).normalized;
        this.transform.localPosition = this.transform.localPosition + dir * Time.deltaTime * speed;
        // Vector2.Distance drops z, so only x and y count toward arrival.
        if (Vector2.Distance(this.transform.localPosition, to) <= 1.0f)
        {
            if (loop)
            {
                if (loopreset)
                    this.transform.localPosition = from;
                else
                {
                    Vector3 v = from;
                    from = to;
                    to = v;
                }
            }
            else
            {
                this.transform.localPosition = Vector3.zero;
            }
        }
    }
}
