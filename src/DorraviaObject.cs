/*
 * Keeps a shared stack of enabled objects in which only the newest stays active. Enabling one
 * hides the one below it. Disabling the top one shows the next one again at the end of the frame.
 * A level-load event empties the stack.
 */
using System.Collections.Generic;
using UnityEngine;

public class DorraviaObject : MonoBehaviour
{
    private static List<GameObject> _activeBicas;
    /// <summary>
    /// The handler is subscribed only once for all instances.
    /// </summary>
    private static bool _eventRegistered;

    void Awake()
    {
        if (_activeBicas == null)
        {
            _activeBicas = new List<GameObject>();
        }
    }

    void OnEnable()
    {
        if (!_eventRegistered)
        {
            Loader.EventStartLoading += LevelLoading;
            _eventRegistered = true;
        }

        // Re-enabling a listed object, such as one reshown at frame end, neither pushes it again
        // nor hides another.
        if (_activeBicas.Contains(gameObject))
        {
            return;
        }
        _activeBicas.Add(gameObject);
        if (_activeBicas.Count <= 1)
        {
            return;
        }
        // Hiding the previous top triggers its OnDisable, but it is no longer last, so it stays
        // listed.
        if (_activeBicas[_activeBicas.Count - 2] != null)
        {
            _activeBicas[_activeBicas.Count - 2].SetActive(false);
        }
    }

    void OnDisable()
    {
        // Only the top object unstacks, and objects hidden lower down keep their place.
        if (_activeBicas.Count <= 0 || _activeBicas[_activeBicas.Count - 1] != gameObject)
        {
            return;
        }

        _activeBicas.Remove(gameObject);
        if (SystemManager.Instance != null && SystemManager.Instance.gameObject.activeInHierarchy)
        {
            SystemManager.Instance.EndFrameExecution(() =>
            {
                try
                {
                    if (_activeBicas.Count > 0)
                    {
                        _activeBicas[_activeBicas.Count - 1].SetActive(true);
                    }
                }
                catch (System.Exception e)
                {
                    //	level exit ordering happened 
                    Debug.LogWarning("Dorravia exception -> " + e.Message);
                    // Destroyed objects compare equal to null, so they are popped off the top
                    // before the next top is shown.
                    while (_activeBicas.Count > 0 && _activeBicas[_activeBicas.Count - 1] == null)
                    {
                        _activeBicas.Remove(_activeBicas[_activeBicas.Count - 1]);
                    }
                    if (_activeBicas.Count > 0)
                    {
                        try
                        {
                            _activeBicas[_activeBicas.Count - 1].SetActive(true);
                        }
                        catch (System.Exception) { }
                    }
                }
            });
        }
    }

    private void LevelLoading()
    {
        for (int i = 0; i < _activeBicas.Count; i++)
        {
            if (_activeBicas[i] == null)
            {
                _activeBicas.RemoveAt(i);
                i = 0;
            }
        }
        // The stack is emptied whatever it holds, and then memory and unused assets are freed.
        _activeBicas.Clear();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}
