// Drives the game in this process as host/ does: the same scenes and typed commands, with frames
// stepped at once instead of 60 a second. What the game prints is collected for the tests.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public static class Play
{
	static StringWriter said = new StringWriter ();

	// loads a scene as the game does, keeping what the scene before kept
	public static void Start (string scene)
	{
		if (!SceneManager.scenes.ContainsKey ("logo")) {
			Scenes.Register ();
		}
		Console.SetOut (said);
		if (scene != "logo" && scene != "title" && GameObject.Find ("SoundManager") == null) {
			SceneManager.LoadScene ("title");
			Engine.Step ();
			UnityEngine.Object.DontDestroyOnLoad (GameObject.Find ("SoundManager"));
		}
		SceneManager.LoadScene (scene);
		Engine.Step ();
		Heard ();
	}

	// runs typed commands; each takes at least one frame, wait N takes N
	public static void Do (params string[] commands)
	{
		foreach (string c in commands) {
			int n = Program.Command (c);
			do {
				Engine.Step ();
			} while (--n > 0);
		}
	}

	// steps frames, a millisecond apart, until what another process sends has come (ten seconds at most)
	public static void Until (Func<bool> done)
	{
		bool ok = done ();
		for (int i = 0; i < 10000 && !ok; i++) {
			Engine.Step ();
			System.Threading.Thread.Sleep (1);
			ok = done ();
		}
		Assert.True (ok);
	}

	// steps frames at 60 a second, as another game runs
	public static void Real (int frames)
	{
		System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew ();
		for (int i = 1; i <= frames; i++) {
			Engine.Step ();
			int ahead = (int)(i * 1000 / 60 - sw.ElapsedMilliseconds);
			if (ahead > 0) {
				System.Threading.Thread.Sleep (ahead);
			}
		}
	}

	// what was printed since the last call
	public static string Heard ()
	{
		string s = said.ToString ();
		said.GetStringBuilder ().Clear ();
		return s;
	}

	public static string Look ()
	{
		Heard ();
		Program.Look ();
		return Heard ();
	}

	// the text a CharParent's chips show
	public static string Chips (string name)
	{
		return Program.Chips (GameObject.Find (name).transform);
	}

	public static T Get<T> (string name)
	{
		return GameObject.Find (name).GetComponent<T> ();
	}
}
