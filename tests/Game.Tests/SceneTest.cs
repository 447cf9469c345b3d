using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in is one global scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene, the clock at zero, input released and fresh preferences,
// and with the game's static fields as a new start of the program has them.
public abstract class SceneTest
{
	static List<KeyValuePair<FieldInfo, object>> startStatics;

	protected SceneTest()
	{
		Host.Echo = false;
		Host.Reset();
		if (startStatics == null)
			startStatics = typeof(visual_manager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral && !f.IsInitOnly)
				.Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
		foreach (var s in startStatics)
			// A collection starts empty again; anything else gets its first value back.
			s.Key.SetValue(null, s.Value is ICollection c && c.Count == 0 ? Activator.CreateInstance(s.Value.GetType()) : s.Value);
	}
}
