/*
 * SLOWNESS mystic; using it falls back to the base Use, which logs an error.
 */
using UnityEngine;

public class Slowness : Mystic
{
    public Slowness() : base(EMYSTIC_TYPE.SLOWNESS) { }
    public Slowness(string data) : base(data) { }
}
