using UnityEngine;
using Xunit;

public class StateProcessorTests : SceneTest
{
	[Fact]
	public void AlphaBlinkFadesOutThenInOnTheFrameClockAndStopsAfterItsTimes()
	{
		alpha_blink blink = null;
		Host.Build(() =>
		{
			var arrow = new GameObject("arrow");
			arrow.AddComponent<SpriteRenderer>();
			blink = arrow.AddComponent<alpha_blink>();
			blink.times = 2;
			blink.fadeTime = 1;
		});

		Host.RunSeconds(0.9f);
		// The first state starts its fade once, on its first pass only.
		Assert.Single(blink.GetComponents<disappear_object>());
		Assert.Empty(blink.GetComponents<appear_object>());
		Assert.InRange(blink.renderer.material.color.a, 0f, 0.3f);

		Host.RunSeconds(0.3f);
		Assert.Empty(blink.GetComponents<disappear_object>());
		Assert.Single(blink.GetComponents<appear_object>());

		Host.RunSeconds(1f);
		Assert.False(blink.enabled);
		Assert.Equal(1f, blink.renderer.material.color.a);
	}

	[Fact]
	public void InsertedStatesComeNextAndMovesRestartTheClock()
	{
		var states = new state_processor();
		states.addStates("task", "input", "done");
		states.nextState();
		states.insertState("play_number");
		states.moveTo("play_number");
		Assert.Equal(new object[] { "play_number", 2 }, new object[] { states.stateName(), states.stateNumber() });

		Assert.True(states.firstPass());
		Assert.True(states.firstPass());
		states.updateTime(0.5f);
		Assert.False(states.firstPass());
		states.checkStateTime(1f);
		Assert.Equal("play_number", states.stateName());
		states.updateTime(0.5f);
		states.checkStateTime(1f);
		Assert.Equal("done", states.stateName());
		Assert.True(states.firstPass());
		Assert.Equal(0f, states.stateTime());

		states.prevState();
		states.removeCurrentState();
		states.prevState();
		Assert.Equal("input", states.stateName());
		states.nextState();
		states.nextState();
		Assert.True(states.noStates());
	}
}
