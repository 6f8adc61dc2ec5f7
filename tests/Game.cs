using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine with its own save folder.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest() {
		Engine.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
		UnityEngine.Random.InitState(1);
		Console.SetOut(output);
	}

	public void Dispose() {
		Console.SetOut(console);
		Engine.Reset();
	}

	/// <summary>Loads a scene the way the start does and runs its first frame.</summary>
	protected static void load(string scene) => Host.start(scene);
	protected static void wait(float seconds) => Host.wait(seconds);
	protected static void run(params string[] commands) { foreach (var c in commands) Host.run(c); }
	protected static T find<T>(string name) => Host.find(name).GetComponent<T>();

	/// <summary>A fresh object with one component, its fields set before Awake as a scene file does.</summary>
	protected static T make<T>(params object[] fields) where T : Component {
		T c = null;
		Engine.Build(() => c = Scenes.add<T>(new GameObject(typeof(T).Name), fields));
		return c;
	}
}
