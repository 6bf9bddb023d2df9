/*
 * Runs the game headless from a console. Main registers the scenes, loads the first one (or the
 * one named in the first argument), runs one frame and prints the screen. It then reads one
 * command per line, carries it out and prints the screen again. Commands act by sending messages
 * to scene objects, setting the fields of Input and running frames through PlayerLoop. Objects are
 * found through the same slash-joined paths that Screen prints. Quit is called when the input ends
 * or on "quit".
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: loads the first scene, runs the player loop and reads typed commands (see README).
/// </summary>
public static class Program
{
	const int SettleFrames = 10;

	public static void Main(string[] args)
	{
		// UTF-8 output keeps non-ASCII label text, such as the loading screen's, readable in the
		// printed screen.
		Console.OutputEncoding = Encoding.UTF8;
		// Scenes are registered before any load, since LoadLevelNow looks the scene up by its
		// registered name.
		Scenes.Register();
		PlayerLoop.LoadLevelNow(args.Length > 0 ? args[0] : Scenes.First);
		PlayerLoop.RunFrame();
		Console.Write(Screen());
		string line;
		// ReadLine gives null at the end of input, which ends the loop the same way as "quit".
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0) continue;
			if (line == "quit") break;
			// Any exception from a command, such as a bad number in "frames" or "tilt", is printed
			// and the loop goes on.
			try { Console.WriteLine(Command(line)); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			Console.Write(Screen());
		}
		Quit();
	}

	public static void Quit()
	{
		// Distinct sends the message once per object, even when an object carries several
		// MonoBehaviours.
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Select(b => b.gameObject).Distinct())
			go.SendMessage("OnApplicationQuit", null, SendMessageOptions.DontRequireReceiver);
		PlayerLoop.Reset();
	}

	public static void Frames(int n) { for (int i = 0; i < n; i++) PlayerLoop.RunFrame(); }

	/// <summary>Carries out one typed command and says what it did.</summary>
	public static string Command(string line)
	{
		// Splitting into at most two parts keeps the argument whole, so the text given to "input"
		// may contain spaces.
		string[] w = line.Split(new[] { ' ' }, 2);
		string arg = w.Length > 1 ? w[1].Trim() : "";
		switch (w[0])
		{
			case "show":
				return "";
			case "frames":
				Frames(int.Parse(arg));
				return "ran " + arg + " frames, time " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + "s";
			case "click":
				GameObject go = Find(arg);
				if (go == null) return "no active object at " + arg;
				go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
				// The click's effects are given SettleFrames frames to show up before the next
				// screen is printed.
				Frames(SettleFrames);
				return "clicked " + Path(go);
			case "input":
				// The path ends at the first space, so "input" can only reach objects whose path
				// has no spaces.
				string[] p = arg.Split(new[] { ' ' }, 2);
				UIInput input = Find(p[0])?.GetComponent<UIInput>();
				if (input == null) return "no input at " + p[0];
				input.value = p.Length > 1 ? p[1] : "";
				return "typed into " + p[0];
			case "swipe":
				Swipe(arg);
				Frames(SettleFrames);
				return "swiped " + arg;
			case "tilt":
				float[] t = arg.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				// Only X and Y come from the command; Z is always -1. Fewer than two numbers
				// throw, and the error is printed.
				Input.acceleration = new Vector3(t[0], t[1], -1f);
				Frames(SettleFrames);
				return "tilted " + arg;
			default:
				return "commands: show | frames N | click PATH | input PATH TEXT | swipe left|right|up|down | tilt X Y | quit";
		}
	}

	/// <summary>A swipe as a touch and a mouse drag over three frames, and as a FingerGestures swipe.</summary>
	public static void Swipe(string dir)
	{
		// Each direction is a 300-pixel move; any other word throws before any input is changed.
		Vector2 d = dir == "left" ? new Vector2(-300, 0) : dir == "right" ? new Vector2(300, 0) : dir == "up" ? new Vector2(0, 300) : dir == "down" ? new Vector2(0, -300) : throw new ArgumentException("swipe left, right, up or down");
		Vector2 from = new Vector2(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2);
		for (int i = 0; i < 3; i++)
		{
			// The three frames put the finger at the start, the middle and the end. For example,
			// "right" on an 800 by 600 screen gives x 400, 550 and 700 at y 300.
			Vector2 at = from + d * (i / 2f);
			Input.touchList.Clear();
			Input.touchList.Add(new Touch { position = at, deltaPosition = d / 2f, phase = i == 0 ? TouchPhase.Began : i == 1 ? TouchPhase.Moved : TouchPhase.Ended });
			Input.mousePosition = at;
			// The mouse is held on the first two frames, pressed only on the first and released
			// only on the last, matching the touch phases.
			Input.mouseHeld[0] = i < 2;
			Input.mouseDown[0] = i == 0;
			Input.mouseUp[0] = i == 2;
			PlayerLoop.RunFrame();
		}
		// The touch is cleared so that it does not stay in Input during later frames.
		Input.touchList.Clear();
		// The direction word is parsed case-insensitively as a SwipeDirection name after the
		// simulated drag.
		FingerGestures.RaiseSwipe((FingerGestures.SwipeDirection)Enum.Parse(typeof(FingerGestures.SwipeDirection), dir, true));
	}

	/// <summary>An active object by its full path, or by the end of its path.</summary>
	public static GameObject Find(string path)
	{
		// Inactive objects are left out, so a hidden object can never be found.
		var all = Scene.rootObjects.SelectMany(r => r.GetComponentsInChildren<Transform>()).Where(t => t.gameObject.activeInHierarchy).ToList();
		Transform exact = all.FirstOrDefault(t => Path(t.gameObject) == path);
		// An exact path wins, and the first one is taken. Otherwise the last object whose path
		// ends in "/" plus the given text is taken. For example, "Button" finds
		// "UIRoot/Panel/Button".
		return exact != null ? exact.gameObject : all.LastOrDefault(t => Path(t.gameObject).EndsWith("/" + path))?.gameObject;
	}

	public static string Path(GameObject go)
	{
		// The names of the object and its ancestors are joined with "/", from the root down.
		return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
	}

	/// <summary>The screen: the active UI objects with their labels' text, sprites' names and slider values.</summary>
	public static string Screen()
	{
		var sb = new StringBuilder("== " + Application.loadedLevelName + " ==\n");
		foreach (GameObject root in Scene.rootObjects)
			if (root.activeInHierarchy && root.GetComponentInChildren<UIWidget>() != null) Print(root.transform, 0, sb);
		if (KSoundManager.Instance) sb.Append("music ").Append(KSoundManager.Instance.musicName).Append('\n');
		if (KPlayer.Instance && KPlayer.Instance.gameObject.activeInHierarchy) sb.Append(string.Format(CultureInfo.InvariantCulture, "player {0} at {1:F1},{2:F1},{3:F1} mover {4}\n", KPlayer.Instance.playerName, KPlayer.Instance.transform.position.x, KPlayer.Instance.transform.position.y, KPlayer.Instance.transform.position.z, KPlayer.Instance.kPlayerController.moveType));
		return sb.ToString();
	}

	static void Print(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy) return;
		// Each level of depth indents by two spaces.
		sb.Append(new string(' ', depth * 2)).Append(t.name);
		foreach (Component c in t.GetComponents<Component>())
		{
			if (c is UILabel l) sb.Append(" \"").Append(l.text).Append('"');
			else if (c is UISprite s) sb.Append(" [").Append(s.spriteName).Append(']');
			else if (c is UISlider sl) sb.Append(" slider=").Append(sl.value.ToString("F2", CultureInfo.InvariantCulture));
			else if (c is UIInput i) sb.Append(" input=\"").Append(i.value).Append('"');
			else if (c is UIEventListener) sb.Append(" (button)");
		}
		sb.Append('\n');
		// Children are printed after their parent's line, and the check at the top skips inactive
		// subtrees whole.
		foreach (Transform child in t) Print(child, depth + 1, sb);
	}
}
