/*
 * Holds sprite and text references for a box display, without behavior.
 */
using UnityEngine;

public class ExternalMenuBox : MonoBehaviour
{
    public tk2dSprite box, friendFace;
    public tk2dTextMesh availableBoxes;
}
