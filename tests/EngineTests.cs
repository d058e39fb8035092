using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineTests
{
	class Log : MonoBehaviour
	{
		public List<string> calls = new List<string>();
		public string seen;
		void Awake() { calls.Add("Awake:" + seen); }
		void OnEnable() { calls.Add("OnEnable"); }
		void OnDisable() { calls.Add("OnDisable"); }
	}

	class Receiver : Log
	{
		void Ping() { calls.Add("Ping"); }
		void Opt(bool flag = true) { calls.Add("Opt:" + flag); }
		void Hit(string s) { calls.Add("Hit:" + s); }
		void OnTriggerEnter(Collider other) { calls.Add("Enter:" + other.name); }
	}

	[Serializable]
	public struct Link { public GameObject target; }

	class Holder : MonoBehaviour
	{
		public GameObject child, outside;
		public Transform childTransform;
		public Log childLog;
		public List<GameObject> list = new List<GameObject>();
		public Link[] links;
		int secret;
		public void SetSecret(int v) { secret = v; }
		public int Secret => secret;
	}

	[Fact]
	public void DestroyedObjectEqualsNullAfterTheFrame()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("a");
		UnityEngine.Object.Destroy(go);
		Assert.False(go == null);
		EngineHost.Step(0.1f);
		Assert.True(go == null);
		Assert.False(go);
	}

	[Fact]
	public void SendMessageReachesMethodsWithOrWithoutTheArgument()
	{
		EngineHost.Reset();
		Receiver r = new GameObject("r").AddComponent<Receiver>();
		r.gameObject.SendMessage("Ping", 5);
		r.gameObject.SendMessage("Opt", SendMessageOptions.DontRequireReceiver);
		r.gameObject.SendMessage("Opt", false);
		r.gameObject.SendMessage("Hit", "x");
		Assert.Equal(new[] { "Ping", "Opt:True", "Opt:False", "Hit:x" }, r.calls.GetRange(2, 4).ToArray());
	}

	[Fact]
	public void InstantiateCopiesFieldsAndRemapsInternalReferences()
	{
		EngineHost.Reset();
		GameObject outside = new GameObject("outside");
		GameObject prefab = new GameObject("prefab");
		GameObject child = new GameObject("child");
		child.transform.parent = prefab.transform;
		Holder h = prefab.AddComponent<Holder>();
		h.child = child;
		h.outside = outside;
		h.childTransform = child.transform;
		h.childLog = child.AddComponent<Log>();
		h.list.Add(child);
		h.links = new[] { new Link { target = child } };
		h.SetSecret(7);
		GameObject copy = (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(1, 2, 3), Quaternion.identity);
		Holder c = copy.GetComponent<Holder>();
		Transform copyChild = copy.transform.FindChild("child");
		Assert.Equal("prefab(Clone)", copy.name);
		Assert.Same(copyChild.gameObject, c.child);
		Assert.Same(copyChild, c.childTransform);
		Assert.Same(copyChild.GetComponent<Log>(), c.childLog);
		Assert.Same(copyChild.gameObject, c.list[0]);
		Assert.Same(copyChild.gameObject, c.links[0].target);
		Assert.Same(outside, c.outside);
		Assert.Equal(7, c.Secret);
		Assert.Equal(new Vector3(1, 2, 3).y, copyChild.position.y);
		Assert.NotSame(h.list, c.list);
	}

	[Fact]
	public void SetActiveFiresEnableAndDisableDownTheHierarchy()
	{
		EngineHost.Reset();
		GameObject parent = new GameObject("p");
		GameObject child = new GameObject("c");
		child.transform.parent = parent.transform;
		Log log = child.AddComponent<Log>();
		parent.SetActive(false);
		Assert.False(child.activeInHierarchy);
		Assert.True(child.activeSelf);
		parent.SetActive(true);
		log.enabled = false;
		Assert.Equal(new[] { "Awake:", "OnEnable", "OnDisable", "OnEnable", "OnDisable" }, log.calls.ToArray());
	}

	[Fact]
	public void AnimationTimePassesOneAndFiresItsEvent()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("anim");
		Receiver r = go.AddComponent<Receiver>();
		Animation anim = go.AddComponent<Animation>();
		AnimationClip clip = new AnimationClip { name = "intro", length = 1f, wrapMode = WrapMode.ClampForever };
		clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "Hit", stringParameter = "half" });
		anim.AddClip(clip, "intro");
		anim.Play();
		for (int i = 0; i < 4; i++)
			EngineHost.Step(0.3f);
		Assert.True(anim.isPlaying);
		Assert.True(anim[anim.clip.name].normalizedTime >= 1f);
		Assert.Single(r.calls.FindAll(s => s == "Hit:half"));
	}

	[Fact]
	public void OverlappingCollidersGetTriggerEnterOnce()
	{
		EngineHost.Reset();
		Receiver a = new GameObject("a").AddComponent<Receiver>();
		Receiver b = new GameObject("b").AddComponent<Receiver>();
		a.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		b.gameObject.AddComponent<BoxCollider>();
		b.transform.position = new Vector3(0.8f, 0, 0);
		EngineHost.Step(0.1f);
		EngineHost.Step(0.1f);
		Assert.Single(a.calls.FindAll(s => s == "Enter:b"));
		Assert.Single(b.calls.FindAll(s => s == "Enter:a"));
	}

	[Fact]
	public void LoadSceneAwakesAfterBuildAndKeepsDontDestroyOnLoad()
	{
		EngineHost.Reset();
		Log kept = new GameObject("kept").AddComponent<Log>();
		UnityEngine.Object.DontDestroyOnLoad(kept);
		Log built = null;
		EngineHost.RegisterScene("s", () => { built = new GameObject("scene").AddComponent<Log>(); built.seen = "set"; });
		EngineHost.LoadScene("s");
		Log first = built;
		EngineHost.LoadScene("s");
		Assert.True(first == null);
		Assert.False(kept == null);
		Assert.Equal("Awake:set", built.calls[0]);
		Assert.Same(built.gameObject, GameObject.Find("scene"));
		Assert.Equal(2, EngineHost.Roots().Length);
	}
}
