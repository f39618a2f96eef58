using UnityEngine;

public class StartPosition : MonoBehaviour 
{
	void Start () 
	{
	
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
