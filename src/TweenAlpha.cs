/*
 * Pulses the alpha of an Image and/or Text on the same object: alpha rises at speed per second
 * until it reaches 1, then falls until 0.3, and repeats. The top and round flags are shared, so
 * when both components exist they run on one pulse state.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TweenAlpha : MonoBehaviour {

	bool top;
	Image image;
	Text text;
	public float speed=1;
	int round;

	// Use this for initialization
	void Start () {
		image=GetComponent<Image>();
		text=GetComponent<Text>();
	}

	// Update is called once per frame
	void Update () {

		if(image)
		{imageupdate();}
		if(text)
		{textupdate();}
	}

	void imageupdate()
	{
		if(!top)
		{
			image.color=new Color(image.color.r,image.color.g,image.color.b,image.color.a+Time.deltaTime*speed);
			// round counts completed falls; after two, the next rise climbs to 1.5 before falling,
			// and round resets to 0.
			if(round>1)
			{
				if(image.color.a>=1.5f)
				{
					top=true;
					round=0;
				}
			}
			else
			{
				if(image.color.a>=1f)
				{
					top=true;
				}
			}
		}
		else
		{
			image.color=new Color(image.color.r,image.color.g,image.color.b,image.color.a-Time.deltaTime*speed);
			if(image.color.a<=0.3f)
			{
				top=false;
				round++;

			}
		}
	}

	void textupdate()
	{
		if(!top)
		{
			text.color=new Color(text.color.r,text.color.g,text.color.b,text.color.a+Time.deltaTime*speed);
			if(round>1)
			{
				if(text.color.a>=1.5f)
				{
					top=true;
					round=0;
				}
			}
			else
			{
				if(text.color.a>=1f)
				{
					top=true;
				}
			}
		}
		else
		{
			text.color=new Color(text.color.r,text.color.g,text.color.b,text.color.a-Time.deltaTime*speed);
			if(text.color.a<=0.3f)
			{
				top=false;
				round++;
				
			}
		}
	}

}
