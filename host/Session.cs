using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Runs the game at a fixed step of game time and carries out the typed commands: click,
	/// press / hold / release, wait, screen, quit. It only sends what Unity would send (mouse
	/// messages, key and axis state, frames) and reads what is on screen.
	/// </summary>
	public sealed class Session
	{
		/// <summary>
		/// Frames run after each action, so the game reacts before the next command.
		/// </summary>
		const int ReactFrames = 2;

		readonly float step;
		readonly TextWriter output;
		bool leftHeld, rightHeld;

		public bool Quitted { get; private set; }

		public Session(float step, TextWriter output)
		{
			this.step = step;
			this.output = output;
		}

		/// <summary>
		/// Loads "startup" and runs frames until the first page is shown (at most 20 s of game time).
		/// </summary>
		public void Start()
		{
			EngineHost.LoadScene("startup");
			for (float t = 0f; t < 20f && (null == UIManager.Instance || null == UIManager.Instance.ActivePageName); t += step)
				EngineHost.Step(step);
		}

		/// <summary>
		/// Carries out one command line; false once the game has quit.
		/// </summary>
		public bool Run(string line)
		{
			string[] words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
			if (0 == words.Length || words[0].StartsWith("#"))
				return true;

			string arg = words.Length > 1 ? words[1].Trim() : "";
			KeyCode key;
			float seconds;
			switch (words[0].ToLowerInvariant())
			{
				case "click":
					Click(arg);
					break;
				case "press":
				case "hold":
				case "release":
					if (!Key(arg, out key))
					{
						output.WriteLine("no key " + arg + " (Space, P, X, Left, Right)");
						break;
					}
					if ("release" != words[0].ToLowerInvariant())
						SetKey(key, true);
					if ("press" == words[0].ToLowerInvariant())
					{
						Frames(1);
						SetKey(key, false);
					}
					else if ("release" == words[0].ToLowerInvariant())
						SetKey(key, false);
					Frames(ReactFrames);
					break;
				case "wait":
					if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
						output.WriteLine("wait takes seconds, e.g. wait 2.5");
					else
						Frames((int)Math.Round(seconds / step));
					break;
				case "screen":
					Screen();
					break;
				case "quit":
					Quit();
					return false;
				default:
					output.WriteLine("unknown command " + words[0] + " (click, press, hold, release, wait, screen, quit)");
					break;
			}
			return true;
		}

		/// <summary>
		/// The player closes the game: OnApplicationQuit runs (the game saves) and prefs are written.
		/// </summary>
		public void Quit()
		{
			EngineHost.Quit();
			Quitted = true;
		}

		void Frames(int count)
		{
			for (int i = 0; i < count; i++)
				EngineHost.Step(step);
		}

		/// <summary>
		/// The pointer enters the button and presses it, a frame passes, and it is released over it.
		/// </summary>
		void Click(string path)
		{
			UIButton button = FindButton(path);
			if (null == button)
			{
				output.WriteLine("no button at " + path);
				return;
			}

			GameObject go = button.gameObject;
			EngineHost.SetMouse(go.transform.position, true);
			EngineHost.SendMouse(go, "OnMouseEnter");
			EngineHost.SendMouse(go, "OnMouseDown");
			Frames(1);
			EngineHost.SetMouse(go.transform.position, false);
			EngineHost.SendMouse(go, "OnMouseUpAsButton");
			EngineHost.SendMouse(go, "OnMouseUp");
			EngineHost.SendMouse(go, "OnMouseExit");
			Frames(ReactFrames);
		}

		static bool Key(string name, out KeyCode key)
		{
			switch (name.ToLowerInvariant())
			{
				case "space": key = KeyCode.Space; return true;
				case "p": key = KeyCode.P; return true;
				case "x": key = KeyCode.X; return true;
				case "left": key = KeyCode.LeftArrow; return true;
				case "right": key = KeyCode.RightArrow; return true;
			}
			key = KeyCode.None;
			return false;
		}

		/// <summary>
		/// The arrow keys also set the "Horizontal" axis: -1 left, +1 right, 0 for both or none.
		/// </summary>
		void SetKey(KeyCode key, bool held)
		{
			EngineHost.SetKey(key, held);
			if (KeyCode.LeftArrow == key)
				leftHeld = held;
			else if (KeyCode.RightArrow == key)
				rightHeld = held;
			else
				return;
			EngineHost.SetAxis("Horizontal", (rightHeld ? 1f : 0f) - (leftHeld ? 1f : 0f));
		}

		// --- The screen ------------------------------------------------------------------------

		/// <summary>
		/// Prints the active page, the popup stack (front last), then every visible button and text:
		/// the page's, each popup's in stack order, then any others.
		/// </summary>
		void Screen()
		{
			UIManager ui = UIManager.Instance;
			GameObject page = null != ui && null != ui.ActivePage ? ui.ActivePage.gameObject : null;
			List<GameObject> popups = PopupStack(ui);

			output.WriteLine("page " + (null != page ? page.name : "-"));
			StringBuilder names = new StringBuilder();
			foreach (GameObject popup in popups)
				names.Append(' ').Append(popup.name);
			output.WriteLine("popups" + (0 == popups.Count ? " -" : names.ToString()));

			List<GameObject> owners = new List<GameObject>();
			if (null != page)
				owners.Add(page);
			owners.AddRange(popups);
			List<string>[] lines = new List<string>[owners.Count + 1];
			for (int i = 0; i < lines.Length; i++)
				lines[i] = new List<string>();

			foreach (GameObject root in EngineHost.Roots())
				Collect(root, owners, lines);
			foreach (List<string> group in lines)
				foreach (string l in group)
					output.WriteLine(l);
		}

		/// <summary>
		/// The popups in the stack, the front one last (the others in scene order).
		/// </summary>
		static List<GameObject> PopupStack(UIManager ui)
		{
			List<GameObject> stack = new List<GameObject>();
			if (null == ui)
				return stack;
			UIPopup front = ui.FrontPopup;
			foreach (UIPopup popup in ui.GetComponentsInChildren<UIPopup>(true))
				if (popup != front && ui.IsPopupInStack(popup.name))
					stack.Add(popup.gameObject);
			if (null != front)
				stack.Add(front.gameObject);
			return stack;
		}

		void Collect(GameObject go, List<GameObject> owners, List<string>[] lines)
		{
			if (!go.activeInHierarchy)
				return;

			UIButton button = go.GetComponent<UIButton>();
			if (null != button && button.enabled)
			{
				List<string> labels = new List<string>();
				Labels(go, labels);
				string line = "button " + PathOf(go) + " " + StateName(button.State);
				if (labels.Count > 0)
					line += " \"" + string.Join(" | ", labels) + "\"";
				lines[Group(go, owners)].Add(line);
				return;
			}

			UITextField text = go.GetComponent<UITextField>();
			if (null != text && text.enabled && !string.IsNullOrEmpty(text.text))
				lines[Group(go, owners)].Add("text " + PathOf(go) + " \"" + Shown(text.text) + "\"");

			foreach (Transform child in go.transform)
				Collect(child.gameObject, owners, lines);
		}

		static void Labels(GameObject go, List<string> labels)
		{
			foreach (UITextField text in go.GetComponentsInChildren<UITextField>())
				if (text.enabled && !string.IsNullOrEmpty(text.text))
					labels.Add(Shown(text.text));
		}

		static string Shown(string text)
		{
			return text.Replace("\r", "").Replace("\n", "\\n");
		}

		static int Group(GameObject go, List<GameObject> owners)
		{
			for (Transform t = go.transform; null != t; t = t.parent)
			{
				int index = owners.IndexOf(t.gameObject);
				if (index >= 0)
					return index;
			}
			return owners.Count;
		}

		static string StateName(UIButton.StateType state)
		{
			switch (state)
			{
				case UIButton.StateType.Over: return "Over";
				case UIButton.StateType.Select: return "Pressed";
				case UIButton.StateType.Disabled: return "Disabled";
			}
			return "Normal";
		}

		/// <summary>
		/// The path from the page or popup the object is on (its name first), else from its root.
		/// </summary>
		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform; null != t.parent && !IsUiRoot(t); t = t.parent)
				path = t.parent.name + "/" + path;
			return path;
		}

		static bool IsUiRoot(Transform t)
		{
			return null != t.GetComponent<UIPage>() || null != t.GetComponent<UIPopup>();
		}

		/// <summary>
		/// The visible button whose path (as the screen prints it) is the given one.
		/// </summary>
		static UIButton FindButton(string path)
		{
			foreach (GameObject root in EngineHost.Roots())
				foreach (UIButton button in root.GetComponentsInChildren<UIButton>())
					if (button.enabled && PathOf(button.gameObject) == path)
						return button;
			return null;
		}
	}
}
