/*
 * Drives a knight_movement_script along a two-leg path with a one-second moveDuration and samples
 * its position at 0.25, 0.75 and 1.25 seconds on the host's frame clock.
 */
using UnityEngine;
using Xunit;

public class CoroutinesTests : SceneTest
{
	[Fact]
	public void AKnightWalksEachLegOfItsPathInTurnOnTheFrameClock()
	{
		knight_movement_script knight = null;
		Host.Build(() =>
		{
			var camera = new GameObject("camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			camera.transform.position = new Vector3(0, 0, -10);
			knight = new GameObject("knight").AddComponent<knight_movement_script>();
			knight.transform.position = new Vector3(0, 0, 2);
			knight.moveDuration = 1;
		});

		// At 0.25 s the knight is halfway up the first leg, so y rounds to 1. At 0.75 s it is
		// halfway along the second leg, so x lies near 0.5.
		knight.MoveToPositions(new Vector2(0, 2), new Vector2(1, 2));
		// Each of the two legs takes half the move; the knight is in front while it moves.
		Host.RunSeconds(0.25f);
		Assert.Equal(new float[] { 0, 1, -9 }, new[] { knight.transform.position.x, (float)System.Math.Round(knight.transform.position.y), knight.transform.position.z });

		Host.RunSeconds(0.5f);
		Assert.Equal(2f, knight.transform.position.y);
		Assert.InRange(knight.transform.position.x, 0.2f, 0.8f);

		Host.RunSeconds(0.5f);
		// By 1.25 s both legs are done and z is back at its starting 2.
		Assert.Equal(new Vector3(1, 2, 2), knight.transform.position);
	}
}
