/*
 * A bowl that catches falling crystal bodies, holds them as children, and adds its multiplier to
 * the player's crystals for each one. Every catch restarts a short downward bump, and disabling
 * the bowl destroys everything it caught.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrystalBowl : MonoBehaviour 
{
    private const float _Y_BUMP = .1f;

    public GameObject multiplierText;
    public int multiplier;

    private List<GameObject> _crystals;
    
    private Vector3 _initPos;

    private IEnumerator _coroutine;

    void Awake() 
    {
        multiplierText.GetComponent<tk2dTextMesh>().text = "x" + multiplier;
        multiplierText.GetComponent<tk2dTextMesh>().Commit();
        _crystals = new List<GameObject>();
        _initPos = transform.localPosition;
    }

    private void OnDisable()
    {
        ClearPot();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        var rigidBody = other.GetComponent<Rigidbody2D>();

        // Caught bodies are made kinematic, so skipping kinematic ones counts each crystal only
        // once.
        if (rigidBody == null || rigidBody.isKinematic)
        {
            return;
        }

        rigidBody.isKinematic = true;
        other.enabled = false;
        _crystals.Add(other.gameObject);
        PlayerData.Crystals += multiplier;
        other.transform.parent = transform;

        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }

        _coroutine = MoveCoroutine();

        StartCoroutine(_coroutine);
    }

    public void ClearPot()
    {
        for (int i = 0; i < _crystals.Count; i++)
        {
            Destroy(_crystals[i]);
        }

        _crystals.Clear();
    }

    private IEnumerator MoveCoroutine()
    {
        float totalTime = .4f;

        var trans = transform;
        var pos = trans.localPosition;
        var goalPos = _initPos - new Vector3(0f, _Y_BUMP, 0f);
        // Starts the bump from how far the bowl already is from its lowest point: at rest the
        // ratio is 1 and time starts at 0; fully down it is 0 and time starts at 0.2, the sine's
        // peak.
        float time = Mathf.Lerp(totalTime / 2, 0f, (Vector3.Distance(pos, goalPos) / Vector3.Distance(_initPos, goalPos)));

        while (time < totalTime)
        {
            yield return null;

            time += Time.deltaTime;

            // The offset follows half a sine wave over 0.4 seconds and reaches _Y_BUMP at 0.2.
            trans.localPosition = _initPos - new Vector3(0f, _Y_BUMP * Mathf.Sin(time * Mathf.PI / totalTime), 0f);
        }

        trans.localPosition = _initPos;

        _coroutine = null;
    }
}
