/*
 * Declares a menu that gets all its behaviour from IndexSlider and adds nothing.
 */
using UnityEngine;

public class MysticsMenu : IndexSlider
{
}
