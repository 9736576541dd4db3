/*
 * Loads a prefab from Resources synchronously, instantiates it at the origin and passes it to
 * loaded before returning.
 */
using UnityEngine;

public class LoaderHelper
{

    /// <summary>
    /// load prefab va instance
    /// </summary>
    public static void CreateObject(string prefabName, System.Action<GameObject> loaded)
    {
        GameObject go = Object.Instantiate(Resources.Load(prefabName), Vector3.zero, Quaternion.identity) as GameObject;
        loaded(go);
    }
}
