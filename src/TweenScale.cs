/*
 * Animates x and y scale, with z forced to 1, at (to - start) * 10 * speed per second from the
 * current scale. With once it only grows until x reaches to; otherwise it goes up to to and back
 * down to start, repeating if loop is set and removing itself if not. For start 1, to 1.2 and
 * speed 1 the rate is 2 per second, about 0.1 s per leg.
 */
using UnityEngine;

public class TweenScale : MonoBehaviour {

	public bool loop;
	public bool once;
	public float start;
	public float to;
	bool top;
	public float speed=1;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(once)
		{
			if(transform.localScale.x<to)
			{
				float range=to-start;
				transform.localScale=new Vector3(transform.localScale.x+range*Time.deltaTime*10*speed,transform.localScale.y+range*Time.deltaTime*10*speed,1);
			}

		}
		else
		{
			float range=to-start;
			if(!top)
			{
				transform.localScale=new Vector3(transform.localScale.x+range*Time.deltaTime*10*speed,transform.localScale.y+range*Time.deltaTime*10*speed,1);
				if(transform.localScale.x>=to)
				{
					top=true;
				}
			}
			else
			{
				transform.localScale=new Vector3(transform.localScale.x-range*Time.deltaTime*10*speed,transform.localScale.y-range*Time.deltaTime*10*speed,1);
				if(transform.localScale.x<=start)
				{
					if(loop)
					{top=false;}
					else
					{Destroy(this);}
				}
			}
		}
	}
}
