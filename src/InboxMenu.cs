using UnityEngine;

/// <summary>
/// Inbox Menu Controller.
/// </summary>
public class InboxMenu : MonoBehaviour
{
	
}
