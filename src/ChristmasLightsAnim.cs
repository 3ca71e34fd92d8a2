/*
 * Cycles through a set of light objects at a fixed interval while enabled, either lighting one at
 * a time in a chase or flipping each one's state in turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChristmasLightsAnim : MonoBehaviour
{
    public GameObject[] lights;
    public float timeStep = 1;
    public bool only1on = true;

    /// <summary>
    /// Index of the next light to change; it wraps to 0 after the last light and is kept across
    /// disable and enable, so the sequence resumes where it stopped.
    /// </summary>
    private int _idToHandle = 0;


    private void OnEnable()
    {
        StartCoroutine(AnimRoutine());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }


    private IEnumerator AnimRoutine()
    {
        if (lights.Length == 0) yield break;

        while (true)
        {
            if (timeStep > 0)
                yield return new WaitForSeconds(timeStep);
            else
                yield return null;
            
            if (only1on)
            {
                for (int i = 0; i < lights.Length; ++i) lights[i].SetActive(i == _idToHandle);
            }
            else
                lights[_idToHandle].SetActive(!lights[_idToHandle].activeSelf);
            
            _idToHandle++;
            if (_idToHandle >= lights.Length) _idToHandle = 0;
        }
    }
}
