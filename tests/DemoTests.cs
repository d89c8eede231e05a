// The demo's jobs, through the scene that the example builds. One class, so that the tests run one at a time:
// the engine's state is static.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DemoTests {
	/// <summary>
	/// Console.SetOut is never restored, so Debug.Log and Gizmos lines reach this writer and later
	/// tests read only their own writer.
	/// </summary>
	static StringWriter CaptureOutput() {
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		return output;
	}

	static string[] Lines(StringWriter output) {
		// RemoveEmptyEntries drops the empty piece after the final newline.
		return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>
	/// Events are seen only at frame ends, so a time may run up to one FrameTime late; for 0.95 the
	/// accepted range is about 0.949 to 0.968.
	/// </summary>
	static void AssertAbout(float expected, float seconds) {
		Assert.InRange(seconds, expected - 0.001f, expected + Demo.FrameTime + 0.001f);
	}

	/// <summary>
	/// OrderBy is stable, so on equal distances the lower index wins.
	/// </summary>
	static int Nearest(Transform par, Vector3 position) {
		return Enumerable.Range(0, par.GetChildCount()).OrderBy(i => (par.GetChild(i).position - position).magnitude).First();
	}

	[Fact]
	public void TheEndActivateTurnsOnEachName() {
		Demo.Build();
		Demo.end.GetComponent<theEnd>().activate();
		Assert.All(Demo.endNames, name => Assert.True(name.active));
	}

	[Fact]
	public void LoadingScreenStepsHidesThenStartsTheTour() {
		Demo.Build();
		Vector3 cameraStart = Demo.camera.transform.position;
		List<float> steps = new List<float>();
		float time = 0;
		// Destroy takes effect at the end of the frame, so the loop ends after the frame that
		// removes the loading object.
		while (Engine.objects.Contains(Demo.loading)) {
			Assert.Equal(cameraStart, Demo.camera.transform.position);
			Engine.Frame(Demo.FrameTime);
			time += Demo.FrameTime;
			// A step is counted once z passes halfway to the next multiple of 0.1; for example,
			// after 2 steps the threshold is 0.25. The exact check below then fails if z ever
			// jumps two steps in one frame.
			if (Demo.loading.transform.position.z > steps.Count * 0.1f + 0.05f) steps.Add(time);
			Assert.Equal(steps.Count * 0.1f, Demo.loading.transform.position.z, 4);
			// The renderer must stay enabled through the first 10 steps and be disabled from the
			// 11th step on.
			Assert.Equal(steps.Count < 11, Demo.loading.GetComponent<Renderer>().enabled);
		}
		Assert.Equal(13, steps.Count);
		AssertAbout(0.95f, steps[0]);
		for (int i = 1; i < steps.Count; i++) AssertAbout(0.49f, steps[i] - steps[i - 1]);
		Assert.DoesNotContain(Engine.objects, o => o.name.StartsWith("Loading"));
		Engine.Frame(Demo.FrameTime);
		Assert.NotEqual(cameraStart, Demo.camera.transform.position);
	}

	[Fact]
	public void TourFliesThroughTheChildrenInOrderThenToTheEnd() {
		StringWriter output = CaptureOutput();
		Demo.Build();
		Transform par = Demo.waypoints.transform;
		Vector3 before = Demo.camera.transform.position;
		int moves = 0;
		for (int frame = 0; frame < 60 * 60; frame++) {
			// Read before the frame, so endComesOn is true only on the frame where the first end
			// name turns on.
			bool endWasOn = Demo.endNames[0].active;
			Engine.Frame(Demo.FrameTime);
			string[] lines = Lines(output);
			bool endComesOn = Demo.endNames[0].active && !endWasOn;
			if (lines.Length > moves || endComesOn) {	// the move before has ended
				// The position before this frame must be nearest the child that the previous move
				// aimed at, for example child 3 when moves is 4.
				if (moves > 0) Assert.Equal((moves - 1) % 4, Nearest(par, before));
				if (endComesOn) {
					Assert.Equal(8, moves);
				} else {
					Assert.Equal(moves % 4 + " " + par.GetChild(moves % 4).name, lines[moves]);
					moves++;
				}
			}
			before = Demo.camera.transform.position;
		}
		Assert.Equal(8, moves);
		Assert.All(Demo.endNames, name => Assert.True(name.active));
		Assert.InRange((Demo.camera.transform.position - Demo.end.transform.position).magnitude, 0, 0.5f);
	}

	[Fact]
	public void FaderFadesEachNameInAndOutInTurn() {
		Demo.Build();
		Material credits = Demo.credits.GetComponent<Renderer>().material;
		float time = 0;
		// (seconds, the name that is on or -1, alpha): the first comes on at 1 s and is black from 3 s, fades
		// out from 5 s and is off from 7 s; each next one 7 s later, and the first again after the last.
		foreach (var (at, on, alpha) in new[] { (0.5f, -1, 0f), (2f, 0, 0.5f), (4f, 0, 1f), (6f, 0, 0.5f), (7.5f, -1, 0f), (11f, 1, 1f), (18f, 2, 1f), (25f, 0, 1f) }) {
			// Whole frames are played until the summed time reaches the checkpoint.
			for (; time < at; time += Demo.FrameTime) Engine.Frame(Demo.FrameTime);
			Assert.Equal(on, Demo.creditNames.FindIndex(name => name.active));
			// FindIndex gives -1 when no name is on, and this count requires that at most one name
			// is on at once.
			Assert.Equal(on < 0 ? 0 : 1, Demo.creditNames.Count(name => name.active));
			Assert.InRange(credits.color.a, alpha - 0.1f, alpha + 0.1f);
		}
	}

	[Fact]
	public void GizmosDrawARedLineBetweenNeighbouringWaypoints() {
		StringWriter output = CaptureOutput();
		Demo.Build();
		Engine.DrawGizmos();
		Transform par = Demo.waypoints.transform;
		// Four children give exactly three lines, 0 to 1, 1 to 2 and 2 to 3, with none from the
		// last child back to the first and no other output.
		Assert.Equal(Enumerable.Range(0, 3).Select(i => "Gizmo line " + Color.red + " " + par.GetChild(i).position + " " + par.GetChild(i + 1).position), Lines(output));
	}
}
