/*
 * The plain social popup (ResourceData.SOCIAL_POPUP_SIMPLE_PREFAB); listeners wait for it to close.
 */
using System;
using UnityEngine;

public class SocialPopupSimple : MonoBehaviour
{
	public static event Action EventClosed;
}
