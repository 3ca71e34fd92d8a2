/*
 * Scene-level registry of plugin components. Essential plugins are switched on when the controller
 * wakes, while on-demand plugins stay inactive until first requested. LoadPlugin searches both
 * arrays for the exact type or any subclass, so a request for a base plugin type can return a
 * derived implementation. The plugin Instance accessors call it once and cache what it returns.
 */
using System;
using UnityEngine;

using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

using Amazon.MobileAnalytics.Authentication;
using Amazon.Runtime;
using Amazon.Runtime.CredentialManagement;
using Amazon.Runtime.Internal;
using Amazon.CognitoIdentity;
using Amazon.MobileAnalytics;
using Amazon.MobileAnalytics.MobileAnalyticsManager;

public class PluginsController : MonoBehaviour
{
    public BasePlugin[] essentialPlugins;
    public BasePlugin[] onDemandPlugins;

    private static PluginsController _instance;
    public static PluginsController Instance
    {
        get
        {
            // Found by a scene search and cached. While none is found, the search repeats on every
            // access.
            _instance = _instance ?? FindObjectOfType(typeof(PluginsController)) as PluginsController;

            return _instance;
        }
    }

    private void Awake()
    {
        for (int i = 0; i < essentialPlugins.Length; i++)
        {
            essentialPlugins[i].gameObject.SetActive(true);
        }
    }

    public BasePlugin LoadPlugin(Type type)
    {
        for (int i = 0; i < essentialPlugins.Length; i++)
        {
            // Essential plugins are searched first, and the first match in array order wins.
            if (essentialPlugins[i].GetType() == type || essentialPlugins[i].GetType().IsSubclassOf(type))
                return essentialPlugins[i];
        }
        for (int i = 0; i < onDemandPlugins.Length; i++)
        {
            if (onDemandPlugins[i].GetType() == type || onDemandPlugins[i].GetType().IsSubclassOf(type))
            {
                // An on-demand plugin is activated only on request, which starts its Unity
                // lifecycle callbacks at that point.
                onDemandPlugins[i].gameObject.SetActive(true);

                return onDemandPlugins[i];
            }
        }

        // A missing type returns null after this warning, so callers must handle null.
        Debug.LogWarning("No plugin of type " + type + " was found");

        return null;
    }
}
