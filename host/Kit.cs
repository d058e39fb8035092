using UnityEngine;

namespace Host
{
	/// <summary>
	/// Builds scene objects from blank placeholders with plain engine calls, as the editor would
	/// have held them: named objects at slash paths, components, labels, buttons wired to their
	/// handlers by name, sprites and animation clips.
	/// </summary>
	public static class Kit
	{
		/// <summary>
		/// The object at a slash path under parent (a root when parent is null), made where missing.
		/// </summary>
		public static GameObject Go(GameObject parent, string path)
		{
			GameObject go = parent;
			foreach (string name in path.Split('/'))
			{
				Transform found = null == go ? null : go.transform.FindChild(name);
				if (null == found)
				{
					GameObject child = new GameObject(name);
					if (null != go)
						child.transform.parent = go.transform;
					go = child;
				}
				else
				{
					go = found.gameObject;
				}
			}
			return go;
		}

		public static T Add<T>(GameObject parent, string path) where T : Component
		{
			return Go(parent, path).AddComponent<T>();
		}

		public static GameObject Off(GameObject go)
		{
			go.SetActive(false);
			return go;
		}

		public static UITextField Text(GameObject parent, string path)
		{
			return Add<UITextField>(parent, path);
		}

		/// <summary>
		/// A text that fades (UITextFader beside it).
		/// </summary>
		public static UITextField FadingText(GameObject parent, string path)
		{
			UITextField text = Text(parent, path);
			text.gameObject.AddComponent<UITextFader>();
			return text;
		}

		/// <summary>
		/// A button whose release sends handler to target. With a label, its child "txt" holds it.
		/// </summary>
		public static UIButton Btn(GameObject parent, string path, GameObject target, string handler, bool label = false)
		{
			UIButton button = Add<UIButton>(parent, path);
			if (label)
				Text(button.gameObject, "txt");
			if (null != handler)
				button.onReleaseEvent.AddTarget(target, handler);
			return button;
		}

		public static SpriteRenderer Sprite(GameObject parent, string path)
		{
			return Add<SpriteRenderer>(parent, path);
		}

		/// <summary>
		/// A sprite that fades (UISpriteFader beside it).
		/// </summary>
		public static UISpriteFader Fader(GameObject parent, string path)
		{
			GameObject go = Sprite(parent, path).gameObject;
			return go.AddComponent<UISpriteFader>();
		}

		/// <summary>
		/// A sprite asset; art is blank, only the name is read.
		/// </summary>
		public static Sprite SpriteAsset(string name)
		{
			Sprite sprite = new Sprite();
			sprite.name = name;
			return sprite;
		}

		public static AudioClip Clip(string name)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			return clip;
		}

		/// <summary>
		/// Adds a clip of the given length to the object's Animation (made if missing); the first
		/// clip is the default one. Events come as "time:function:argument".
		/// </summary>
		public static Animation Anim(GameObject go, string clipName, float length, WrapMode wrap, params string[] events)
		{
			Animation anim = go.GetComponent<Animation>();
			if (null == anim)
				anim = go.AddComponent<Animation>();

			AnimationClip clip = new AnimationClip();
			clip.name = clipName;
			clip.length = length;
			clip.wrapMode = wrap;
			foreach (string evt in events)
			{
				string[] parts = evt.Split(':');
				AnimationEvent animEvent = new AnimationEvent();
				animEvent.time = float.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture);
				animEvent.functionName = parts[1];
				animEvent.stringParameter = parts.Length > 2 ? parts[2] : "";
				clip.AddEvent(animEvent);
			}
			anim.AddClip(clip, clipName);
			return anim;
		}

		/// <summary>
		/// A page: an inactive object of that name under parent with UIPage and its script.
		/// </summary>
		public static T Page<T>(GameObject parent, string name) where T : Component
		{
			GameObject go = Go(parent, name);
			go.SetActive(false);
			go.AddComponent<UIPage>();
			return go.AddComponent<T>();
		}

		/// <summary>
		/// A popup: an inactive object of that name under parent with UIPopup and its script.
		/// </summary>
		public static T Popup<T>(GameObject parent, string name, bool pausesGame) where T : Component
		{
			GameObject go = Go(parent, name);
			go.SetActive(false);
			go.AddComponent<UIPopup>().pausesGame = pausesGame;
			return go.AddComponent<T>();
		}

		/// <summary>
		/// The sound on and off buttons, both sending the page's Signal_OnSoundsButtonsRelease.
		/// </summary>
		public static UIButton[] SoundButtons(GameObject page)
		{
			return new UIButton[] {
				Btn(page, "SoundOnButton", page, "Signal_OnSoundsButtonsRelease"),
				Btn(page, "SoundOffButton", page, "Signal_OnSoundsButtonsRelease")
			};
		}

		/// <summary>
		/// Objects that show one of the worlds, easy / medium / hard.
		/// </summary>
		public static GameObject[] Worlds(GameObject parent)
		{
			return new GameObject[] {
				Sprite(parent, "world_easy").gameObject,
				Sprite(parent, "world_medium").gameObject,
				Sprite(parent, "world_hard").gameObject
			};
		}
	}
}
