// The start: does the host program's part. Builds the scenes (Scenes.cs), runs 60 frames a second,
// takes the mouse from typed commands and shows the screen as text.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	public static void Main (string[] args)
	{
		BlockingCollection<string> lines = new BlockingCollection<string> ();
		new Thread (() => {
			for (string line; (line = Console.ReadLine ()) != null;) {
				lines.Add (line);
			}
			lines.CompleteAdding ();
		}) { IsBackground = true }.Start ();

		Scenes.Register ();
		SceneManager.LoadScene ("logo");
		Stopwatch sw = Stopwatch.StartNew ();
		string cmd;
		for (long frame = 1, wait = 0; ; frame++) {
			if (wait == 0) {
				if (lines.TryTake (out cmd)) {
					wait = Command (cmd);
				} else if (lines.IsCompleted) {
					return;
				}
			}
			if (wait < 0) {
				return;
			}
			Engine.Step ();
			if (wait > 0) {
				wait--;
			}
			long ahead = frame * 1000 / 60 - sw.ElapsedMilliseconds;
			if (ahead > 0) {
				Thread.Sleep ((int)ahead);
			}
		}
	}

	// one typed command; returns how many frames pass before the next (-1: quit)
	public static int Command (string line)
	{
		string[] a = line.Trim ().Split (' ');
		float x = 0, y = 0;
		bool xy = a.Length == 3 && float.TryParse (a [1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
		          & float.TryParse (a [2], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
		switch (a [0]) {
		case "click":
			GameObject g = a.Length == 2 ? GameObject.Find (a [1]) : null;
			if (g == null && !xy) {
				Console.WriteLine ("no such object: " + line.Substring (5).Trim ());
				return 0;
			}
			Input.mousePosition = g != null ? g.transform.position : new Vector3 (x, y, 0);
			Input.click = true;
			return 0;
		case "mouse":
			if (xy) {
				Input.mousePosition = new Vector3 (x, y, 0);
				return 0;
			}
			break;
		case "type":
			InputField f = UnityEngine.Object.FindObjectsOfType<InputField> ().FirstOrDefault ();
			if (f != null) {
				f.text = line.Trim ().Length > 4 ? line.Trim ().Substring (5) : "";
				f.onEndEdit ();
			}
			return 0;
		case "look":
			Look ();
			return 0;
		case "wait":
			int n;
			if (a.Length == 2 && int.TryParse (a [1], out n) && n > 0) {
				return n;
			}
			break;
		case "quit":
			return -1;
		}
		Console.WriteLine ("commands: click NAME | click X Y | mouse X Y | type TEXT | look | wait N | quit");
		return 0;
	}

	// the text a CharParent's chips show: each chip's glyph, blank where it shows none
	public static string Chips (Transform parent)
	{
		return string.Concat (parent.Cast<Transform> ().Select (k => k.GetComponent<SpriteRenderer> ().sprite?.name ?? " "));
	}

	// each active object that shows something: its position, then its text or sprite and colour
	public static void Look ()
	{
		Console.WriteLine ("-- look: " + SceneManager.GetActiveScene ().name);
		foreach (GameObject g in GameObject.all.Where (g => g.activeInHierarchy && (g.transform.parent == null || g.transform.parent.GetComponent<CharParent> () == null))) {
			SpriteRenderer sr = g.GetComponent<SpriteRenderer> ();
			string shown = g.GetComponent<Text> ()?.text ?? g.GetComponent<InputField> ()?.text;
			if (g.GetComponent<CharParent> () != null && g.transform.childCount > 0) {
				shown = Chips (g.transform);
				sr = g.transform.GetChild (0).GetComponent<SpriteRenderer> ();
			} else if (shown == null && sr != null && sr.sprite != null) {
				shown = "[" + sr.sprite.name + "]";
			}
			if (!string.IsNullOrEmpty (shown)) {
				Console.WriteLine (FormattableString.Invariant ($"{g.name} ({g.transform.position.x:0.00}, {g.transform.position.y:0.00}) {shown}")
				+ (sr == null ? "" : FormattableString.Invariant ($" rgba({sr.color.r:0.##}, {sr.color.g:0.##}, {sr.color.b:0.##}, {sr.color.a:0.##})")));
			}
		}
	}
}
