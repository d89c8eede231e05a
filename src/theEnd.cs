using UnityEngine;
using System.Collections.Generic;

public class theEnd : MonoBehaviour {

	[SerializeField] private List<GameObject> names = new List<GameObject>();


	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Turns on every listed name. An empty list does nothing.
	/// </summary>
	public void activate(){
		foreach(GameObject i in names){
			i.active = true;
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
