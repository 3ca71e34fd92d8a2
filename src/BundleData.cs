using UnityEngine;

/// <summary>
/// A sprite collection that BundleLoader instantiated from a bundle: its asset name, the instance,
/// the atlas textures of its materials and how many loads share it. The load that creates it holds
/// the first reference; UnloadCollection destroys the instance when the count drops to zero and then
/// lets go of the atlases.
/// </summary>
public class BundleData
{
    public string Name;
    public GameObject GameObject;
    public int RefCount;

    private Texture[] _atlases;

    public BundleData(string name, GameObject gameObject, Texture[] atlases)
    {
        Name = name;
        GameObject = gameObject;
        RefCount = 1;
        _atlases = atlases;
    }

    public void AddReference()
    {
        RefCount++;
    }

    public void RemoveReference()
    {
        RefCount--;
    }

    public void UnloadAtlases()
    {
        _atlases = new Texture[0];
        Resources.UnloadUnusedAssets();
    }
}
