/*
 * Shows the objects in namn one at a time: wait timer seconds, show the current object while this
 * renderer's color fades from clear to black, hold for length seconds, fade back to clear, hide it
 * and move to the next. Update only starts coroutines, and each coroutine sets the next state when
 * it ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class fader : MonoBehaviour {

	private enum state{ 
		waiting,
		fadingin,
		rendering,
		fadingout,
		dead
	}

	[SerializeField] private float timer;
	[SerializeField] private float length;
	[SerializeField] private float fadetime;
	private int number = 0;
	[SerializeField] private List<GameObject> namn = new List<GameObject>();

	private state currentState;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// During fadingin and fadingout Update does nothing, so a fade never starts twice.
		if(currentState == state.waiting){
			timer -= Time.deltaTime;
			if(timer <= 0f){
				currentState = state.fadingin;
				StartCoroutine("FadeIn");
			}
		}else if(currentState == state.rendering){
			length -= Time.deltaTime;
			if(length <= 0f){
				currentState = state.fadingout;
				StartCoroutine("FadeOut");
			}
		}else if(currentState == state.dead){
			// The reset values replace the inspector ones, so every later cycle waits 1 second and
			// holds for 2.
			currentState = state.waiting;
			timer = 1f;
			length = 2f;
		}
	}

	IEnumerator FadeIn(){
		namn[number].active = true;
		float t = 0;
		Color startingColor = Color.clear;
		Color targetColor = Color.black;

		while (t < 1.0) {
			t += Time.deltaTime * (Time.timeScale/fadetime);
			// Color.Lerp clamps t, so an overshoot past 1 still ends exactly on black.
			renderer.material.color = Color.Lerp (startingColor, targetColor, t);
			yield return 0;
		}
		currentState = state.rendering;
	}

	IEnumerator FadeOut()
	{
		float t = 0;
		Color startingColor = Color.black;
		Color targetColor = Color.clear;
		
		while (t < 1.0) {
			t += Time.deltaTime * (Time.timeScale/fadetime);
			renderer.material.color = Color.Lerp (startingColor, targetColor, t);
			yield return 0;
		}
		namn[number].active = false;
		number++;
		// The index wraps, so 3 objects show as 0, 1, 2, 0, and so on.
		if(number >= namn.Count){
			number = 0;
		}
		currentState = state.dead;
	}

}
