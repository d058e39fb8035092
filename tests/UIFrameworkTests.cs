/*
 * Tests a UI manager that swaps pages, keeps a popup stack whose pausing popups stop the master
 * clock, and routes mouse messages to buttons. Each test starts with BuildUI and adds inactive
 * child objects through Add. Each child carries a Probe that writes every message it gets into one
 * shared log. The tests then compare that log, active flags and the stack front with the expected
 * outcome.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The UI framework: pages, the popup stack and its pause, buttons.
public class UIFrameworkTests
{
	class Probe : MonoBehaviour
	{
		/// <summary>
		/// Static, so all Probe instances write into one list in arrival order; BuildUI clears it,
		/// or entries from an earlier test would remain.
		/// </summary>
		public static List<string> log = new List<string>();

		/// <summary>
		/// These handlers are called by name, through event targets or page callbacks, and log the
		/// object's own name.
		/// </summary>
		void OnShow(UIPage page) { log.Add(name + " show"); }
		void OnHide(UIPage page) { log.Add(name + " hide"); }
		void OnEnterLoadingPage(UIPage page) { log.Add(name + " enter"); }
		void Removed(UIPopup popup) { log.Add(popup.name + " removed"); }
		void Press(UIButton button) { log.Add("press"); }
		void Release(UIButton button) { log.Add("release"); }
		void Disabled(UIButton button) { log.Add("disabled"); }
	}

	/// <summary>
	/// Resets the host before creating anything, so objects from earlier tests cannot be found by
	/// name.
	/// </summary>
	static UIManager BuildUI()
	{
		EngineHost.Reset();
		Probe.log.Clear();
		return new GameObject("UI").AddComponent<UIManager>();
	}

	/// <summary>
	/// The object starts inactive under the UI root, so the tests expect the manager to find it by
	/// name and switch it on when needed.
	/// </summary>
	static T Add<T>(UIManager ui, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = ui.transform;
		go.AddComponent<Probe>();
		return go.AddComponent<T>();
	}

	[Fact]
	public void GoToPageHidesTheOldPageBeforeShowingTheNewOne()
	{
		UIManager ui = BuildUI();
		UIPage start = Add<UIPage>(ui, "StartPage");
		UIPage loading = Add<UIPage>(ui, "LoadingPage");

		ui.GoToPage("StartPage");
		ui.GoToPage("LoadingPage");

		// The old page's hide must come before the new page's show, and the enter callback comes
		// after the show.
		Assert.Equal(new[] { "StartPage show", "StartPage hide", "LoadingPage show", "LoadingPage enter" }, Probe.log);
		Assert.False(start.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("LoadingPage"));
		Assert.Same(loading, ui.ActivePage);
		Assert.Equal("LoadingPage", ui.ActivePageName);
	}

	[Fact]
	public void PopupStackKeepsOrderAndBringsToFront()
	{
		UIManager ui = BuildUI();
		UIPopup a = Add<UIPopup>(ui, "A");
		UIPopup b = Add<UIPopup>(ui, "B");
		a.onRemoveFromStack.AddTarget(a.gameObject, "Removed");

		// Popping an empty stack must be harmless.
		ui.PopPopup();
		ui.PushPopup("A");
		ui.PushPopup("B");
		Assert.Same(b, ui.FrontPopup);
		Assert.True(a.gameObject.activeSelf);

		Assert.True(ui.BringPopupToFront("A"));
		// An unknown name returns false and leaves the order unchanged.
		Assert.False(ui.BringPopupToFront("C"));
		Assert.Same(a, ui.FrontPopup);

		// A is at the front after BringPopupToFront, so this pop removes A, fires its Removed
		// target and leaves B in front.
		ui.PopPopup();
		Assert.Equal("A removed", Probe.log[Probe.log.Count - 1]);
		Assert.False(a.gameObject.activeSelf);
		Assert.False(ui.IsPopupInStack("A"));
		Assert.Same(b, ui.FrontPopup);

		ui.ClearPopups();
		Assert.Null(ui.FrontPopup);
	}

	[Fact]
	public void PausingPopupStopsTheMasterClockUntilItLeaves()
	{
		UIManager ui = BuildUI();
		TimeManager time = new GameObject("Time").AddComponent<TimeManager>();
		Add<UIPopup>(ui, "PausePopup").pausesGame = true;
		Add<UIPopup>(ui, "ExitPopup");

		ui.PushPopup("PausePopup");
		ui.PushPopup("ExitPopup");
		// The pausing popup sits under ExitPopup, yet the clock stays paused and gains nothing
		// from this half second.
		EngineHost.Step(0.5f);
		Assert.True(time.MasterSource.IsPaused);
		Assert.Equal(0f, time.MasterSource.TotalTime);

		ui.PopPopup();
		Assert.True(time.MasterSource.IsPaused);
		// Removing the pausing popup by name ends the pause, so only the next 0.5 step is counted,
		// checked to three decimals.
		ui.RemovePopupFromStack("PausePopup");
		EngineHost.Step(0.5f);
		Assert.False(time.MasterSource.IsPaused);
		Assert.Equal(0.5f, time.MasterSource.TotalTime, 3);
	}

	[Fact]
	public void DisabledButtonKeepsItsLookAndStillSendsItsEvents()
	{
		UIManager ui = BuildUI();
		UIPage page = Add<UIPage>(ui, "StartPage");
		ui.GoToPage("StartPage");
		GameObject go = new GameObject("Play");
		go.transform.parent = page.transform;
		UIButton button = go.AddComponent<UIButton>();
		button.onPressEvent.AddTarget(page.gameObject, "Press");
		button.onReleaseEvent.AddTarget(page.gameObject, "Release");
		button.onDisableEvent.AddTarget(page.gameObject, "Disabled");
		string[] click = { "OnMouseEnter", "OnMouseDown", "OnMouseUpAsButton", "OnMouseUp", "OnMouseExit" };

		foreach (string message in click)
			EngineHost.SendMouse(go, message);
		Assert.Equal(new[] { "StartPage show", "press", "release" }, Probe.log);

		Probe.log.Clear();
		// Locked reads back as DISABLED, and the test expects the disable event first, then press
		// and release still firing.
		button.State = UIButton.StateType.Locked;
		foreach (string message in click)
			EngineHost.SendMouse(go, message);
		Assert.Equal(new[] { "disabled", "press", "release" }, Probe.log);
		Assert.Equal(UIButton.StateType.DISABLED, button.State);
	}
}
