/*
 * Abstract MonoBehaviour base; each platform plugin subclass reports its own readiness through
 * IsInitialized.
 */
using UnityEngine;

public abstract class BasePlugin : MonoBehaviour
{
    public abstract bool IsInitialized();
}
