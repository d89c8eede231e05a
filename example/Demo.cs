// The host's part: builds the demo's scene in code, as a Unity scene would hold it, and plays it with the
// engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Demo {
	public const float FrameTime = 1f / 60;
	public static GameObject camera, waypoints, end, loading, credits;
	public static List<GameObject> endNames, creditNames;

	/// <summary>
	/// Engine.Clear empties the scene's objects, coroutines and pending destroys, so each call to
	/// Build starts a fresh scene; every test calls it first because the engine's state is static.
	/// </summary>
	public static void Build() {
		Engine.Clear();
		camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 2, -20);
		waypoints = new GameObject("Waypoints");
		foreach (Vector3 position in new[] { new Vector3(10, 2, 0), new Vector3(0, 4, 10), new Vector3(-10, 2, 0), new Vector3(0, 4, -10) }) {
			// The name is taken from the child count before the child is attached, so the four
			// waypoints are named "Waypoint 0" to "Waypoint 3". Setting parent appends to the
			// children list, so GetChild(i) follows the array's order.
			GameObject child = new GameObject("Waypoint " + waypoints.transform.GetChildCount());
			child.transform.position = position;
			child.transform.parent = waypoints.transform;
		}
		end = new GameObject("The End");
		end.transform.position = new Vector3(0, 30, 0);
		endNames = Names("End name", 2);
		Set(end.AddComponent<theEnd>(), "names", endNames);
		Mover mover = camera.AddComponent<Mover>();
		Set(mover, "par", waypoints);
		// theEnd is assigned directly because Set looks only for non-public fields.
		mover.theEnd = end;

		loading = new GameObject("Loading");
		loading.AddComponent<Renderer>();
		loadscreen screen = loading.AddComponent<loadscreen>();
		Set(screen, "one", new GameObject("Loading image one"));
		Set(screen, "two", new GameObject("Loading image two"));

		credits = new GameObject("Credits");
		credits.AddComponent<Renderer>();
		creditNames = Names("Credit", 3);
		fader credit = credits.AddComponent<fader>();
		Set(credit, "timer", 1f);
		Set(credit, "length", 2f);
		Set(credit, "fadetime", 2f);
		Set(credit, "namn", creditNames);
	}

	static List<GameObject> Names(string prefix, int count) {
		// Numbering starts at 1, giving for example "Credit 1" to "Credit 3". Each object is added
		// to Engine.objects by its constructor and is then set inactive.
		return Enumerable.Range(1, count).Select(i => new GameObject(prefix + " " + i) { active = false }).ToList();
	}

	// Sets a script's private [SerializeField] field, as Unity does from a scene.
	static void Set(MonoBehaviour script, string field, object value) {
		// If no private instance field has that name, GetField returns null and SetValue throws
		// NullReferenceException.
		script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
	}

	static void Main() {
		Build();
		// The gizmo pass runs once, before any frame, over every object, inactive ones included.
		Engine.DrawGizmos();
		// 3600 frames of FrameTime give 60 seconds of play.
		for (int frame = 1; frame <= 60 * 60; frame++) {
			Engine.Frame(FrameTime);
			// The status line is printed every 60th frame, once each second from 1 s to 60 s, and
			// frame / 60 is that whole second.
			if (frame % 60 == 0) {
				// Camera.main returns the first object in creation order that has a Camera, which
				// is "Main Camera" because Build makes it first.
				Console.WriteLine(frame / 60 + " s: camera " + Camera.main.transform.position + ", credits " + credits.GetComponent<Renderer>().material.color
					+ ", names on: " + string.Join(", ", endNames.Concat(creditNames).Where(n => n.active).Select(n => n.name)));
			}
		}
	}
}
