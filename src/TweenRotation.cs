using UnityEngine;

public class TweenRotation : MonoBehaviour {


    public bool loop = false;
    private bool top = false;
    public float speed = 1;
    // Use this for initialization
    void Start () {
		
	}
	
	/// <summary>
	/// Turns speed * 60 degrees per second, so speed 1 gives 60.
	/// </summary>
	void FixedUpdate () {
        if (loop)
        {
            this.transform.localRotation = Quaternion.Euler(0, 0, this.transform.localRotation.eulerAngles.z + Time.deltaTime * speed * 60);
        }
        else
        {
            // eulerAngles.z reads back in 0 to 360, so the rock swings down below 330, then up
            // past 359 (or past 360, where it reads near 0), and repeats.
            if (!top)
            {
                this.transform.localRotation = Quaternion.Euler(0, 0, this.transform.localRotation.eulerAngles.z - Time.deltaTime * speed * 60);
                if (this.transform.localRotation.eulerAngles.z < 330)
                    top = true;
            }else
            {
                this.transform.localRotation = Quaternion.Euler(0, 0, this.transform.localRotation.eulerAngles.z + Time.deltaTime * speed * 60);
                if(this.transform.localRotation.eulerAngles.z>359||this.transform.localRotation.eulerAngles.z<180)
                    top = false;
            }
        }
	}
}
