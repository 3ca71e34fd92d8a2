/*
 * Holds inspector-assigned references to shared in-game interface elements, with no behaviour of
 * its own.
 */
using UnityEngine;

public class CommonGameUI : MonoBehaviour
{
	public tk2dSprite finger;

	public HeroDanger heroDanger;

	public PauseMenu pauseMenu;

	public MysticsEffect mysticsEffect;

	public MysticsClock mysticsClock;

	public tk2dTextMesh countdown;
}
