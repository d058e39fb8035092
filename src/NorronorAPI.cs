using UnityEngine;

/// <summary>
/// Marks the object the portal page addresses by name ("NorronorAPI"); the game calls the page
/// through NorronorAPIManager and reads nothing from this component.
/// </summary>
public class NorronorAPI : MonoBehaviour
{
}
