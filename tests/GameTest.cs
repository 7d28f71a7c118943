// Shared test base: a fresh stand-in host, and the game's static state as it was at start.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	static readonly List<(FieldInfo field, object value)> statics = typeof(Constansts).Assembly.GetTypes()
		.Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => (f, f.GetValue(null))).ToList();

	protected GameTest()
	{
		foreach (var (field, value) in statics)
			field.SetValue(null, value);
		Host.Reset();
	}

	/// <summary>A new object under parent; inactive ones get no Awake until activated.</summary>
	protected static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		GameObject obj = new GameObject(name);
		if (parent != null)
			obj.transform.SetParent(parent);
		obj.SetActive(active);
		return obj;
	}

	protected static void NoErrors()
	{
		Assert.DoesNotContain(Host.Log, line => line.StartsWith("Error"));
	}

	protected static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}
}
