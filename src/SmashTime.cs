/*
 * Holds references to the smash, time and flash sprites, the stars and the bars.
 */
using UnityEngine;

public class SmashTime : MonoBehaviour {
    public tk2dSprite smash, time, flash;
    public GameObject[] stars;
    public tk2dSprite[] barsSprites;
}
