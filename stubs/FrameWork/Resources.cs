// Stand-in for the framework's resources: ResourceManager loads by name through the engine's
// Resources (the manifest's prefab or a blank placeholder), GameObjectManager creates and destroys
// objects from those prefabs.
using UnityEngine;

public enum ResLoadLocation
{
    Resource,
    Streaming,
    Persistent,
}

public static class ResourceManager
{
    public static ResLoadLocation m_gameLoadType = ResLoadLocation.Resource;

    public static T Load<T>(string name) where T : Object => Resources.Load<T>(name);
}

public static class ResourcesConfigManager
{
    /// <summary>Names map to resources directly here, so there is no config to read.</summary>
    public static void Initialize() { }
}

public static class GameObjectManager
{
    public static GameObject CreateGameObject(string name, GameObject parent = null)
    {
        return Object.Instantiate(ResourceManager.Load<GameObject>(name), parent != null ? parent.transform : null);
    }

    public static GameObject CreateGameObject(GameObject prefab, GameObject parent = null)
    {
        return Object.Instantiate(prefab, parent != null ? parent.transform : null);
    }

    public static void Destroy(GameObject go, float time = 0) => Object.Destroy(go, time);
}
