using System.IO;
using DALTETEC.Core;
using DALTETEC.XML;
using UnityEngine;
using Xunit;

// The maker's core framework, on the rules the game rests on.
public class CoreFrameworkTests
{
	/// <summary>
	/// Both handlers are private and are reached only by the method name passed to AddTarget, so
	/// renaming one breaks the tests that name it. Bare takes no argument, which checks that a
	/// signal carrying a string can still call a handler without parameters.
	/// </summary>
	class Receiver : MonoBehaviour
	{
		public int calls;
		public object last;

		void Bare() { calls++; }
		void WithArg(string value) { calls++; last = value; }
	}

	[Fact]
	public void SignalReachesLiveTargetsWithOrWithoutTheArgument()
	{
		EngineHost.Reset();
		Receiver a = new GameObject("a").AddComponent<Receiver>();
		Receiver b = new GameObject("b").AddComponent<Receiver>();
		GameObject gone = new GameObject("gone");
		gone.AddComponent<Receiver>();
		Signal signal = Signal.Create<string>();
		signal.AddTarget(a.gameObject, "Bare");
		signal.AddTarget(b.gameObject, "WithArg");
		signal.AddTarget(gone, "Bare");
		// The third target is destroyed after it was added, so Invoke has to get past a dead
		// object without throwing. Only a and b are checked afterwards.
		Object.DestroyImmediate(gone);

		// One Invoke reaches both live handlers. Bare drops the argument, and WithArg gets "x".
		signal.Invoke("x");
		Assert.Equal(1, a.calls);
		Assert.Equal("x", b.last);

		// After RemoveAllTargets, a second Invoke must leave both counts at 1.
		signal.RemoveAllTargets();
		signal.Invoke("y");
		Assert.Equal(1, a.calls);
		Assert.Equal(1, b.calls);
	}

	[Fact]
	public void ManagerGetIsTheLiveInstanceOrNullAndNeverCreatesOne()
	{
		EngineHost.Reset();
		// No TimeManager exists yet, so both lookups give null, and the second lookup still
		// doesn't create one.
		Assert.Null(TimeManager.Instance);
		Assert.Null(Manager.Get<TimeManager>());
		TimeManager tm = new GameObject("time").AddComponent<TimeManager>();
		Assert.Same(tm, Manager<TimeManager>.Get());
		Object.DestroyImmediate(tm.gameObject);
		// Once its GameObject is destroyed, the instance has to read as == null.
		Assert.True(TimeManager.Instance == null);
	}

	[Fact]
	public void PausedClockDoesNotAdvanceAndPauseSignalsReachNoArgHandlers()
	{
		EngineHost.Reset();
		TimeManager tm = new GameObject("time").AddComponent<TimeManager>();
		Receiver paused = new GameObject("p").AddComponent<Receiver>();
		Receiver resumed = new GameObject("r").AddComponent<Receiver>();
		tm.onGamePaused.AddTarget(paused.gameObject, "Bare");
		tm.onGameResumed.AddTarget(resumed.gameObject, "Bare");
		TimeSource clock = tm.MasterSource;

		// Trace: one 0.5 s step while running makes TotalTime 0.5. The 3 asks xUnit to compare to
		// three decimal places.
		EngineHost.Step(0.5f);
		Assert.Equal(0.5f, clock.TotalTime, 3);

		// Pausing twice must send onGamePaused only once, which is why paused.calls is 1.
		tm.Pause();
		tm.Pause();
		EngineHost.Step(0.5f);
		Assert.True(clock.IsPaused);
		Assert.Equal(0.5f, clock.TotalTime, 3);
		Assert.Equal(0f, clock.DeltaTime);
		Assert.Equal(1, paused.calls);

		tm.Resume();
		// With a multiplier of 0.5, a 0.5 s step adds 0.25, so 0.5 + 0.25 = 0.75. Resuming fires
		// onGameResumed once.
		clock.TimeMultiplier = 0.5f;
		EngineHost.Step(0.5f);
		Assert.Equal(0.75f, clock.TotalTime, 3);
		Assert.Equal(1, resumed.calls);
	}

	[Fact]
	public void SoundSwitchesMuteWhatAlreadyPlays()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("sounds");
		SoundsManager sm = go.AddComponent<SoundsManager>();
		AudioSource main = go.AddComponent<AudioSource>();
		AudioSource layer = go.AddComponent<AudioSource>();
		AudioSource loop = go.AddComponent<AudioSource>();
		sm.PlayMusicSource(main);
		sm.PlayMusicSource(layer);
		sm.PlaySource(loop);

		// The music switch mutes only the two sources started as music. The sounds switch mutes
		// the loop and leaves it playing.
		sm.MusicActive = false;
		Assert.True(main.mute && layer.mute && !loop.mute);
		sm.SoundsActive = false;
		Assert.True(loop.mute && loop.isPlaying);
		sm.MusicActive = true;
		Assert.False(main.mute || layer.mute);

		// StopMusicSource stops both music sources. Switching music off afterwards leaves main
		// unmuted, so stopped sources are no longer affected by the switch.
		sm.StopMusicSource();
		Assert.False(main.isPlaying || layer.isPlaying);
		sm.MusicActive = false;
		Assert.False(main.mute);
	}

	[Fact]
	public void PrefsSurviveAReload()
	{
		EngineHost.Reset();
		// The temp file is the prefs store for this test. The finally block puts the old path back
		// and deletes the file, even when an assert fails.
		string path = Path.GetTempFileName();
		string before = EngineHost.PrefsPath;
		try
		{
			EngineHost.PrefsPath = path;
			EncryptedPlayerPrefs.SetInt("currentLevel", 7);
			EncryptedPlayerPrefs.SetBool("unlocked_boost_anim_seen", true);
			EncryptedPlayerPrefs.Save();

			// Reset between the writes and the reads simulates a fresh start. PrefsPath is set
			// again so the reads come from the saved file.
			EngineHost.Reset();
			EngineHost.PrefsPath = path;
			Assert.Equal(7, EncryptedPlayerPrefs.GetInt("currentLevel", 0));
			Assert.True(EncryptedPlayerPrefs.GetBool("unlocked_boost_anim_seen", false));

			EncryptedPlayerPrefs.DeleteAll();
			// After DeleteAll the key is gone, so the default of 3 comes back.
			Assert.Equal(3, EncryptedPlayerPrefs.GetInt("currentLevel", 3));
		}
		finally
		{
			EngineHost.PrefsPath = before;
			File.Delete(path);
		}
	}

	[Fact]
	public void XmlReadsTheShapesTheDataLoaderWalks()
	{
		// The input has a byte order mark, a declaration, a comment, whitespace between tags, text
		// inside Level and a CDATA section. None of these may show up as extra child nodes.
		string text = "\uFEFF<?xml version=\"1.0\"?><Levels version=\"3\">\n  <!-- note -->\n"
			+ "  <Level id=\"12\">text<BLOCK blocktype=\"START\"><COINS_angle> 45 </COINS_angle><SPECIAL_LAYERS><![CDATA[A;B]]></SPECIAL_LAYERS></BLOCK></Level>\n</Levels>";
		// read gives a document node whose first child is the Levels element.
		XMLNode root = new XMLReader().read(text).children[0] as XMLNode;

		Assert.Equal("Levels", root.tagName);
		Assert.Equal(3, root.GetAttributeAsInt("version", 0));
		Assert.Equal(9, root.GetAttributeAsInt("missing", 9));
		Assert.Single(root.children);
		XMLNode level = (XMLNode)root.children[0];
		Assert.Equal("12", level.attributes["id"]);
		Assert.Equal("12", level.GetAttributeAsString("id"));
		Assert.Null(level.GetAttributeAsString("missing"));
		XMLNode block = (XMLNode)level.children[0];
		Assert.Equal(2, block.children.Count);
		// BLOCK has only element children, so its own cdata is empty. COINS_angle keeps its
		// surrounding spaces, and the CDATA section gives its content without the markers.
		Assert.Equal("", block.cdata);
		Assert.Equal(" 45 ", ((XMLNode)block.children[0]).cdata);
		Assert.Equal("A;B", ((XMLNode)block.children[1]).cdata);
	}
}
