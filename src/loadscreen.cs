using UnityEngine;

public class loadscreen : MonoBehaviour {	
	
	private int counter = 0; // rärana hur många steg bildn har kommit
	[SerializeField] private GameObject one; // första texturen som ska tasas bort
	[SerializeField] private GameObject two; // Andra texturen som ska tassas bort.
	private float timer = 0.95f; // Hur lång tid imelan stegen

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// The first step comes after 0.95 s, then one every 0.49 s, each pushing the screen 0.1
		// along z.
		timer -= Time.deltaTime;
		if(timer < 0){
			transform.position += new Vector3(0,0,0.1f);
			timer = 0.49f;
			counter ++;
		}
		// Steps 11 and 12 only hide the image. At step 13, about 6.8 s in, the demo starts and the
		// loading objects are removed.
		if(counter > 10){
			if(counter > 12){
				Camera.main.GetComponent<Mover>().startDemo();
				Destroy(one);
				Destroy(two);
				Destroy(gameObject);
			}
			renderer.enabled = false;
		}
	}
}
