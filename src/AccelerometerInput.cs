/*
 * Wraps each listed transform in a new parent object, then every frame moves or squashes those
 * parents by device tilt, giving a layered parallax. Start builds one wrapper per index of
 * listTrans and pairs it with the layer at the same index of listLayers, so numObjects, listTrans
 * and listLayers must line up by index. Update reads the x and y of Input.acceleration, divides
 * the offset by each object's layer and eases each wrapper toward its target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AccelerometerInput : MonoBehaviour
{
    /// <summary>
    /// Pairs a wrapper transform with its layer divisor and the local position the tilt offset is
    /// added to.
    /// </summary>
    protected class AccelObject
    {
        public int layer;
        public Transform trans;
        public Vector3 initialPosition;

        public AccelObject(int newLayer, Transform newTrans)
        {
            this.layer = newLayer;
            this.trans = newTrans;
            this.initialPosition = newTrans.localPosition;
        }
    }

    const string _GO_SUFFIX = " - AccelDummy";

    public bool useScale = false;

    [SerializeField]
    public int numObjects = 0;
    [SerializeField]
    public List<Transform> listTrans;
    [SerializeField]
    public List<int> listLayers;
    [SerializeField]
    public float speed = 4;
    [SerializeField]
    public float distance = 1;

    List<AccelObject> _accelObjects = null;

    // Use this for initialization
    void Start()
    {
        _accelObjects = new List<AccelObject>();

        try
        {
            for (int i = 0; i < this.numObjects; i++)
            {
                // Null entries get no wrapper, so _accelObjects can end up shorter than
                // numObjects.
                if (listTrans[i] == null)
                {
                    Debug.LogWarning("AccelerometerInput: missing transform at index " + i);
                    continue;
                }

                // Creo nuova trans
                Transform newTrans = new GameObject().transform;
                newTrans.transform.parent = listTrans[i].parent;
                newTrans.name = listTrans[i].name + _GO_SUFFIX;
                newTrans.localPosition = Vector3.zero;

                // Imposto nuovo parent
                listTrans[i].parent = newTrans.transform;

                // The wrapper's local position was just zeroed, so the initialPosition recorded
                // here is zero relative to the original parent.
                _accelObjects.Add(new AccelObject(listLayers[i], newTrans.transform));
            }
        }
        catch (NullReferenceException)
        {
            listTrans = new List<Transform>();
            listLayers = new List<int>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Tilt along z is dropped. With x = 0.5, distance = 1 and layer 2, the wrapper's target x
        // offset is 0.25.
        Vector3 acceleration = new Vector3(Input.acceleration.x, Input.acceleration.y, 0) * this.distance;

        for (int i = 0; i < _accelObjects.Count; i++)
        {
            if (this.useScale)
            {
                // Only a negative y tilt shrinks the height. For a scaled y of -0.3 the target y
                // scale is 0.7, and a positive y keeps it at 1.
                Vector3 newScale = Vector3.one - new Vector3(0, Mathf.Max(0, -acceleration.y), 0);
                // With t = deltaTime * speed, each frame covers a fraction of the remaining gap.
                // At 60 fps with speed 4 that is about 0.067.
                _accelObjects[i].trans.localScale = Vector3.Slerp(_accelObjects[i].trans.localScale, newScale, Time.deltaTime * speed);
            }
            else
            {
                // Higher layers get a smaller offset, so layer 2 moves half as far as layer 1.
                Vector3 newPos = _accelObjects[i].initialPosition + (acceleration / _accelObjects[i].layer);
                _accelObjects[i].trans.localPosition = Vector3.Slerp(_accelObjects[i].trans.localPosition, newPos, Time.deltaTime * speed);
            }
        }
    }
}
