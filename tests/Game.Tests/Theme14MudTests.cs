using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// J38: the mud theme, from the boat to the end of part 1.
public class Theme14MudTests : SceneTest
{
	[Fact]
	public void ARandomHeightInsideTheCameraSpreadsOverThePartOfTheViewsHeightItIsAskedFor()
	{
		HintsTests.MainCamera();
		Camera.main.orthographicSize = 5;
		Random.seed = 1;
		var heights = Enumerable.Range(0, 200).Select(i => camera_utils.calculateRandomYCoordinateInsideMainCamera(0.8f)).ToList();

		// 0.8 of a view 10 high is a band of 8 about the camera.
		Assert.All(heights, y => Assert.InRange(y, -4f, 4f));
		Assert.True(heights.Max() - heights.Min() > 7, "spread " + (heights.Max() - heights.Min()));
	}
}
