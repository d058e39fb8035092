/*
 * Component declaring two private sound methods for the reward page.
 */
using UnityEngine;

[AddComponentMenu("PELBEDOR/UI/UIRewardPageSounds")]
public class UIRewardPageSounds : MonoBehaviour
{
    private void PlayPanelSound()
    {
    }

    private void PlayBranchesSound()
    {
    }
}
