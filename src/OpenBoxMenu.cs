/*
 * Holds editor-assigned sprite and text references for a box menu, with no logic.
 */
using UnityEngine;

public class OpenBoxMenu : MonoBehaviour
{
	public tk2dSprite box;
	public tk2dTextMesh availableBoxes;
	public tk2dSprite friendFace;
}
