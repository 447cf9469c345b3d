using UnityEngine;
using Xunit;

// The stand-in is one global scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene, the clock at zero, input released and fresh preferences.
public abstract class SceneTest
{
	protected SceneTest()
	{
		Host.Echo = false;
		Host.Reset();
	}
}
