using UnityEngine;

/// <summary>
/// The component menu path names UIRewardPageSounds, which is the class declared below.
/// </summary>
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
