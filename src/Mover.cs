using UnityEngine;
using System.Collections;

public class Mover : MonoBehaviour {

	[SerializeField] private GameObject par;	// parent deteknode
	private int number = -1;	// nuvarande mål nr.
	private bool demoRunning = false;	// kollar om demo kör.
	private bool transitionRunning = false; // kollar om flytt är pågår till destination
	private int counter = 0; // räknar hur många målen nått

	public GameObject theEnd; // slutmålet

	// Use this for initialization
	void Start () {
		for(int i = 0; i < par.transform.GetChildCount(); i++)	// prova alla child i par, hur många de finns.
		{
		}
	}
	
	// Update is called once per frame
	void Update () {	// kollar flytta etalla få demo åt rätt håll.
		if(!transitionRunning && demoRunning){
			// Eight waypoint moves run, then every later start goes to theEnd.
			if(counter < 8){
				StartCoroutine("MoveCamera"); // kör flytt till nästka.
			}else{
				StartCoroutine("GoToEnd"); // Gå till the end.
			}
		}
	}

	public void startDemo(){ // starta demon.
		demoRunning = true;
	}

	/// <summary>
	/// StartCoroutine runs this up to the first yield before returning, so the flag is set in the
	/// same frame and Update starts no second move.
	/// </summary>
	IEnumerator MoveCamera(){
		transitionRunning = true; // börja flytt
		Transform target = newTarget(); // hämta nya platsen tassa kameran till.
		Vector3 startPos = transform.position; // starta vektorn på vet platsen av ettan.
		Quaternion startRot = transform.rotation; // idem

		// t runs from 0 to 1 over the move. At timeScale 1 and 5 seconds, each 60 fps frame adds
		// about 0.0033, so about 300 frames.
		float t = 0 ; // döljer prozent sumian då längden av ur strena
		float transitionDuration = 5f; // tiden ur strären
		Vector3 vel = Vector3.zero;

		// The pass where t reaches 1 clears transitionRunning, and the loop then ends, letting
		// Update start the next move.
		while (t <= 1.0) {
			t += Time.deltaTime * (Time.timeScale/transitionDuration);
			if(t >= 1f){
				startPos = target.position;
				startRot = target.rotation;
				transitionRunning = false;
			}else{
				Vector3 newPos = Vector3.Slerp(startPos, target.position , t); // flytta med längden av t som bekrävs av strena
				
				// SmoothDamp trails the slerped point with a 0.1 s smoothing time, so the motion
				// eases instead of stepping frame by frame.
				transform.position = Vector3.SmoothDamp(transform.position, newPos, ref vel, 0.1f); // punktera flyttningen med ovansås längden. 
				transform.rotation = Quaternion.Slerp(startRot, target.rotation, t); // rotering visa strena vecktorn
				yield return 0;	
			}
		}
		// This counts only finished moves. Update compares it with 8 to decide when to head for
		// the end.
		counter++; // räkna hur många punkter sknae nå
	}
	/// <summary>
	/// counter stays at 8 after this, so Update starts this again each time a run finishes, and
	/// activate is called each time.
	/// </summary>
	IEnumerator GoToEnd(){ // gå till sluttet

		transitionRunning = true; // start streän
		Transform target = theEnd.transform; 
		theEnd.GetComponent<theEnd>().activate(); // aktivera slut textet
		Vector3 startPos = transform.position; // ta fast postionen av vektore 1
		Quaternion startRot = transform.rotation;

		float t = 0 ; // räkna längden
		float transitionDuration = 5f; // stweänmes längd
		Vector3 vel = Vector3.zero;
		
		while (t <= 1.0) {
			t += Time.deltaTime * (Time.timeScale/transitionDuration);
			if(t >= 1f){
				startPos = target.position;
				startRot = target.rotation;
				transitionRunning = false;
			}else{
				Vector3 newPos = Vector3.Slerp(startPos, target.position , t);
				
				transform.position = Vector3.SmoothDamp(transform.position, newPos, ref vel, 0.1f);
				transform.rotation = Quaternion.Slerp(startRot, target.rotation, t);
				yield return 0;	
			}
		}					
		}

	/// <summary>
	/// number starts at -1, so the first target is child 0. Past the last child it wraps to 0.
	/// </summary>
	Transform newTarget(){ // hämta platsen makt nuvadrade.
		number++;
		if(number >= par.transform.GetChildCount()){ // om till sluttet börja om.
			number = 0;
		}
		Debug.Log(number + " " + par.transform.GetChild(number).name);
		return par.transform.GetChild(number); // registra numret.
	}
	
	Transform lastTarget(){ // tillbaka funktion som inte används		
		if(number > 0){
			return par.transform.GetChild(number - 1);
		}
		return par.transform.GetChild(par.transform.GetChildCount() - 1);
	}
	
	Transform nextTarget(){ // fram funktion som inte används.		
		if(number < par.transform.GetChildCount() - 1){
			return par.transform.GetChild(number + 1);
		}
		return par.transform.GetChild(0);
	}

	/// <summary>
	/// Draws a red line between each pair of neighbouring children so the path shows in the editor.
	/// </summary>
	void OnDrawGizmos(){

		Gizmos.color = Color.red;
		for(int i = 0; i < par.transform.GetChildCount() -1 ; i++)	{
			if(i > par.transform.GetChildCount() -2){
				Gizmos.DrawLine(par.transform.GetChild(i).transform.position , par.transform.GetChild(0).transform.position);
			}else{	
				Gizmos.DrawLine(par.transform.GetChild(i).transform.position , par.transform.GetChild(i + 1).transform.position);
			}
		}
	}
}
