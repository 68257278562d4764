/*
 * Tests the lone test piece from LoadDeneme: its two GUI buttons, playerStart and addMass, the
 * mass decay with the scale, drag and body mass that follow it, and the reset when the piece is
 * disabled.
 */
using System;
using UnityEngine;
using Xunit;
using static Program;

public class DenemeTests {
	static DenemePlayer enabledPiece()
	{
		var deneme = LoadDeneme();
		deneme.gameObject.SetActive(true);
		return deneme;
	}

	[Fact]
	public void ButtonsSteerAndPushAndPlayerStartSetsTheStartMass()
	{
		var deneme = enabledPiece();
		var body = deneme.GetComponent<Rigidbody>();
		GUILayout.clicked = 0;
		Engine.Step(0.02f);
		Assert.Equal(Vector3.forward, deneme.direction);
		// A quarter turn about the y axis: y = -sin 45°, w = cos 45°.
		Assert.Equal(-0.70711f, deneme.attackPath.transform.localRotation.y, 4);
		Assert.Equal(0.70711f, deneme.attackPath.transform.localRotation.w, 4);
		Engine.Step(0.02f);
		Assert.True(body.velocity.z > 0);
		GUILayout.clicked = 1;
		Engine.Step(0.02f);
		Assert.True(body.velocity.z < 0);

		Assert.Equal(deneme.getID(), deneme.playerStart());
		Assert.Equal(10f, deneme.mass);
		Assert.True(deneme.massText.activeSelf);
		deneme.addMass(5);
		Assert.Equal(15f, deneme.mass);
		Engine.Step(0.02f);
		// Scale is sqrt(mass / 3.14), so mass 15 gives about 2.19.
		Assert.Equal(Mathf.Sqrt(15 / 3.14f), deneme.transform.localScale.x);
	}

	[Fact]
	public void MassDecaysEachSecondAndSizeAndDragFollowIt()
	{
		var deneme = enabledPiece();
		var start = deneme.mass;
		Assert.InRange(start, 5, 49);
		Assert.Equal(Math.Floor(start), start);
		Engine.Step(0.02f);
		// One frame cuts mass by 1/200, and the next 50 frames cut it only once more, so the decay
		// runs once a second: a start of 20 gives 19.9, then 19.8005.
		Assert.Equal(start * 199 / 200, deneme.mass, 4);
		Play(1f);
		Assert.Equal(start * 199 / 200 * 199 / 200, deneme.mass, 4);

		Engine.Step(0.02f);
		var scale = Mathf.Sqrt(deneme.mass / 3.14f);
		var body = deneme.GetComponent<Rigidbody>();
		Assert.Equal(new Vector3(scale, scale, scale), deneme.transform.localScale);
		Assert.Equal(6 * Mathf.Pow(scale, 0.35f), body.drag, 4);
		// Drag is 6 * scale^0.35 and body mass is a fifth of drag: at scale 2, drag is about 7.65
		// and mass about 1.53.
		Assert.Equal(body.drag / 5, body.mass, 4);
	}

	[Fact]
	public void DisablingResetsThePieceAndStopsTheDecay()
	{
		var deneme = enabledPiece();
		deneme.playerStart();
		deneme.goToDirection(Vector3.right);
		deneme.gameObject.SetActive(false);
		Assert.Equal(Vector3.zero, deneme.direction);
		// Reset to 1, less the last tick's 1/200.
		Assert.Equal(0.995f, deneme.mass, 4);
		Assert.Equal("00000", deneme.getID());
		Assert.Equal("00000", deneme.name);
		Assert.False(deneme.massText.activeSelf);
		Play(2f);
		Assert.Equal(0.995f, deneme.mass, 4);
	}
}
