/*
 * Builds every popup under the UI root, each with its script and the texts and buttons that script
 * reads. Every popup is created through Kit.Popup under its name along with a flag; the flag is
 * true for the pause, restart, exit and tutorial popups and false for the others. The four yes/no
 * questions share one generic builder, which then sets the fields on whichever of the four classes
 * it was given. PopupLanguage is made last, inactive, with a bare UIPopup script and no fields.
 */
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Every popup the code pushes, by the name it is pushed under. Those over a race pause the
	/// game clock while in the stack.
	/// </summary>
	public static class Popups
	{
		public static void Build(GameObject root)
		{
			PausePopup(root);
			YesNo<UIConfirmRestartPopup>(root, "ConfirmRestartPopup", true);
			YesNo<UIExitPopup>(root, "ExitPopup", true);
			YesNo<UIConfirmResetPopup>(root, "ConfirmResetPopup", false);
			YesNo<UIInviteToResetPopup>(root, "InviteToResetPopup", false);
			TutorialHelpPopup(root);
			TutorialCoinsPopup(root);
			TutorialBoostPopup(root);
			CarUnlockedPopup(root);
			NewModeUnlockedPopup(root);
			InfoPopup(root);
			FeedbackNegativePopup(root);
			// This popup gets no texts or buttons; only its plain UIPopup script is added.
			Kit.Off(Kit.Go(root, "PopupLanguage")).AddComponent<UIPopup>();
		}

		static void PausePopup(GameObject root)
		{
			UIPausePopup popup = Kit.Popup<UIPausePopup>(root, "PausePopup", true);
			GameObject go = popup.gameObject;
			popup.tfTitle = Kit.Text(go, "Title");
			popup.TextField1 = Kit.Text(go, "Text1");
			popup.TextField2 = Kit.Text(go, "Text2");
			popup.TextField2b = Kit.Text(go, "Text2b");
			popup.TextField3 = Kit.Text(go, "Text3");
			popup.TextField4 = Kit.Text(go, "Text4");
			popup.IconGoodGo = Kit.Sprite(go, "icon_good").gameObject;
			popup.IconBadGo = Kit.Sprite(go, "icon_bad").gameObject;
			popup.btRestart = Kit.Btn(go, "RestartButton", go, "Signal_OnBtRestartRelease", true);
			popup.btExit = Kit.Btn(go, "ExitButton", go, "Signal_OnBtExitRelease", true);
			popup.btContinue = Kit.Btn(go, "ContinueButton", go, "Signal_OnBtContinueRelease", true);
		}

		/// <summary>
		/// A question with Yes and No; the scripts share the field and handler names.
		/// </summary>
		static void YesNo<T>(GameObject root, string name, bool pausesGame) where T : MonoBehaviour
		{
			// The third argument passes the pausesGame flag on to the popup.
			T popup = Kit.Popup<T>(root, name, pausesGame);
			GameObject go = popup.gameObject;
			// Both handler names use the plural form Buttons, on every one of the four classes.
			UIButton yes = Kit.Btn(go, "YesButton", go, "Signal_OnYesButtonsRelease");
			UIButton no = Kit.Btn(go, "NoButton", go, "Signal_OnNoButtonsRelease");
			UITextField label = Kit.Text(go, "Label");
			// The four classes are matched one by one because their fields are set per class; a T
			// that matches none of them still gets its buttons and label, but no field is set.
			if (popup is UIConfirmRestartPopup restart)
			{
				restart.YesButton = yes;
				restart.NoButton = no;
				restart.tfPopupLabel = label;
			}
			else if (popup is UIExitPopup exit)
			{
				exit.YesButton = yes;
				exit.NoButton = no;
				exit.tfPopupLabel = label;
			}
			else if (popup is UIConfirmResetPopup reset)
			{
				reset.YesButton = yes;
				reset.NoButton = no;
				reset.tfPopupLabel = label;
			}
			else if (popup is UIInviteToResetPopup invite)
			{
				invite.YesButton = yes;
				invite.NoButton = no;
				invite.tfPopupLabel = label;
				// Only the invitation to reset has a second label.
				invite.tfPopupLabel2 = Kit.Text(go, "Label2");
			}
		}

		static void TutorialHelpPopup(GameObject root)
		{
			UIHelpPopup popup = Kit.Popup<UIHelpPopup>(root, "TutorialHelpPopup", true);
			GameObject go = popup.gameObject;
			popup.TextField1 = Kit.Text(go, "Text1");
			popup.TextField2 = Kit.Text(go, "Text2");
			popup.TextField2b = Kit.Text(go, "Text2b");
			popup.TextField3 = Kit.Text(go, "Text3");
			popup.TextField4 = Kit.Text(go, "Text4");
			// As on the help page, the close button is the child named ResumeButton.
			popup.closeButton = Kit.Btn(go, "ResumeButton", go, "Signal_OnResumeButtonRelease");
		}

		static void TutorialCoinsPopup(GameObject root)
		{
			UITutorialCoinsPopup popup = Kit.Popup<UITutorialCoinsPopup>(root, "TutorialCoinsPopup", true);
			GameObject go = popup.gameObject;
			popup.tfText = Kit.Text(go, "Text");
			popup.closeBtn = Kit.Btn(go, "CloseButton", go, "Signal_OnCloseButtonRelease");
		}

		static void TutorialBoostPopup(GameObject root)
		{
			UITutorialBoostPopup popup = Kit.Popup<UITutorialBoostPopup>(root, "TutorialBoostPopup", true);
			GameObject go = popup.gameObject;
			popup.tfText = Kit.Text(go, "Text");
			// The four icons, icon0 to icon3, are sprites under the Icons object, which the popup
			// keeps as its placeholder.
			popup.carPlaceholder = Kit.Go(go, "Icons");
			popup.Icons = new GameObject[4];
			for (int i = 0; i < popup.Icons.Length; i++)
				popup.Icons[i] = Kit.Sprite(popup.carPlaceholder, "icon" + i).gameObject;
			popup.closeBtn = Kit.Btn(go, "CloseButton", go, "Signal_OnCloseButtonRelease");
		}

		static void CarUnlockedPopup(GameObject root)
		{
			UICarUnlockedPopup popup = Kit.Popup<UICarUnlockedPopup>(root, "CarUnlockedPopup", false);
			GameObject go = popup.gameObject;
			popup.tfText = Kit.Text(go, "Text");
			popup.carPlaceholder = Kit.Go(go, "Cars");
			// Five car sprites, car0 to car4, go under the Cars object.
			popup.Cars = new GameObject[5];
			for (int i = 0; i < popup.Cars.Length; i++)
				popup.Cars[i] = Kit.Sprite(popup.carPlaceholder, "car" + i).gameObject;
			popup.closeBtn = Kit.Btn(go, "CloseButton", go, "Signal_OnCloseButtonRelease");
		}

		static void NewModeUnlockedPopup(GameObject root)
		{
			UINewModeUnlockedPopup popup = Kit.Popup<UINewModeUnlockedPopup>(root, "NewModeUnlockedPopup", false);
			GameObject go = popup.gameObject;
			popup.tfText = Kit.Text(go, "Text");
			popup.closeBtn = Kit.Btn(go, "CloseButton", go, "Signal_OnCloseButtonRelease");
		}

		static void InfoPopup(GameObject root)
		{
			UIInfoPopup popup = Kit.Popup<UIInfoPopup>(root, "InfoPopup", false);
			GameObject go = popup.gameObject;
			popup.title = Kit.Text(go, "Title");
			popup.descr = Kit.Text(go, "Text");
			// The close button is bound to its handler but not kept in a field; the feedback
			// popup's button below works the same way.
			Kit.Btn(go, "CloseButton", go, "Signal_OnCloseButtonRelease");
		}

		static void FeedbackNegativePopup(GameObject root)
		{
			UIFeedbackNegativePopup popup = Kit.Popup<UIFeedbackNegativePopup>(root, "FeedbackNegativePopup", false);
			GameObject go = popup.gameObject;
			popup.descr = Kit.Text(go, "Text");
			Kit.Btn(go, "CloseButton", go, "Signal_OnCloseButtonRelease");
		}
	}
}
