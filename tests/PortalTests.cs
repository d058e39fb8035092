/*
 * Checks two engine pieces against recorded output. Recorder states share one log list, so the
 * first test can read back the order in which StateMachine calls Enter, Update and Exit. The
 * second test points the prefs at a fresh temp file and sends the host's output to a StringWriter.
 * It seeds a best score, calls SaveHighscore and steps 40 frames of 0.02 s, keeping each frame's
 * page calls apart. It then checks the order and the frame timing of the clear, render and
 * saveHighscore calls, and restores the console writer in finally.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.norronor;
using UnityEngine;
using Xunit;

// The portal bridge: a highscore submit goes through the screen-grab hand-over, then reaches the page.
public class PortalTests
{
	/// <summary>
	/// A state that logs "enter", "update" or "exit" plus its Id into the shared list. When next is
	/// set, its Update switches the machine to that state, so a chain of Recorders records the
	/// machine's call order.
	/// </summary>
	class Recorder : State
	{
		readonly List<string> log;
		readonly string next;

		public Recorder(string id, StateMachine machine, List<string> log, string next) : base(id, machine)
		{
			this.log = log;
			this.next = next;
		}

		public override void Enter() { log.Add("enter " + Id); }
		/// <summary>
		/// The update entry is logged before ChangeState, so "update a" comes before "exit a" and
		/// "enter b".
		/// </summary>
		public override void Update() { log.Add("update " + Id); if (next != null) _stateMachine.ChangeState(next); }
		public override void Exit() { log.Add("exit " + Id); }
	}

	[Fact]
	public void StateChangeRunsExitThenEnterAndUpdateRunsTheCurrentState()
	{
		List<string> log = new List<string>();
		StateMachine machine = new StateMachine();
		machine.AddState(new Recorder("a", machine, log, "b"));
		machine.AddState(new Recorder("b", machine, log, null));
		machine.ChangeState("a");
		machine.Update();
		machine.Update();
		// Trace: ChangeState("a") logs "enter a". The first Update logs "update a" and switches,
		// which logs "exit a" and "enter b". The second Update runs b, whose next is null, so it
		// only logs "update b".
		Assert.Equal(new[] { "enter a", "update a", "exit a", "enter b", "update b" }, log);
	}

	[Fact]
	public void SubmitReachesThePageWithTheOverallScoreAfterTheScreenGrabHandOver()
	{
		EngineHost.Reset();
		EngineHost.PrefsPath = Path.GetTempFileName();
		TextWriter console = EngineHost.Out;
		StringWriter page = new StringWriter();
		EngineHost.Out = page;
		try
		{
			PELBEDOR_PersistentData.Instance.SetLevelBestScore(0, 1234);
			int overall = PELBEDOR_PersistentData.Instance.GetOverallScore();
			GameObject api = new GameObject("NorronorAPI", typeof(NorronorAPIManager));
			api.AddComponent<NorronorAPI>();
			api.tag = "NorronorAPI";
			EngineHost.Step(0.02f);

			// As the reward pages' Submit does it.
			GameObject.FindGameObjectWithTag("NorronorAPI").GetComponent<NorronorAPIManager>().SaveHighscore(overall);
			// The submit itself writes nothing to the page on the calling frame; every page call
			// must appear in a later step.
			Assert.Equal("", page.ToString());
			List<string> frames = new List<string>();
			for (int i = 0; i < 40; i++)
			{
				EngineHost.Step(0.02f);
				frames.Add(page.ToString());
				// Clearing the builder after each step leaves frames[i] holding only step i's
				// output.
				page.GetStringBuilder().Clear();
			}

			string all = string.Concat(frames);
			string call = "[page] getGameInstance().invokeService(";
			int clear = all.IndexOf(call + "\"clearScreenGrabData\")");
			int render = all.IndexOf(call + "\"renderScreenGrab\")");
			int save = all.IndexOf(call + "\"saveHighscore\", \"" + overall + "\")");
			// The whole output is the failure message, so a wrong order shows what was actually
			// sent.
			Assert.True(clear >= 0 && clear < render && render < save, all);
			Assert.DoesNotContain("transmitScreenGrabData", all.Substring(render));
			// Nothing reaches the page before the frame's grab; one state per frame; then back to ready, idle.
			Assert.Contains("clearScreenGrabData", frames[0]);
			int renderFrame = frames.FindIndex(f => f.Contains("renderScreenGrab"));
			Assert.Contains("saveHighscore", frames[renderFrame + 1]);
			// The frame after the render carries the save, and every frame after that must be
			// empty.
			Assert.All(frames.Skip(renderFrame + 2), f => Assert.Equal("", f));
		}
		finally
		{
			EngineHost.Out = console;
		}
	}
}
