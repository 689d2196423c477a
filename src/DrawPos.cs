using UnityEngine;

public class DrawPos : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Editor only: a blue wire sphere of radius 0.25 marks each direct child.
	/// </summary>
	void OnDrawGizmos()
	{
		foreach (Transform child in transform){
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(child.position, 0.25f);
		}
	}
}
