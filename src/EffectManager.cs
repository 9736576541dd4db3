/*
 * Plays short-lived visual effects from prefab paths with pooling. Play first asks m_Effects for a
 * pooled Transform under the path. If none comes back, it loads the prefab through LoaderHelper
 * and registers the new instance under that path. SetEffect parents, positions and shows the
 * object, then starts a coroutine on GameManager.Instance that hides it after 2 s, leaving it
 * pooled for reuse.
 */
using System;
using System.Collections;
using UnityEngine;

public class EffectManager
{
    private static PoolComponentManager<Transform> m_Effects = new PoolComponentManager<Transform>();
    public static void Play(string path, Transform parent, Vector3 pos, bool loop = false, bool CreateforPool = false, Action<GameObject> loaded = null)
    {
        Transform t = m_Effects.GetNotActive(path);
        if (t != null)
        {
            SetEffect(t.gameObject, parent, pos, loaded);

        }
        else
        {
            LoaderHelper.CreateObject(path, (obj) =>
            {
                if (!CreateforPool)
                {
                    SetEffect(obj, parent, pos, loaded);
                }
                else
                {
                    // In this prewarm case the object is pooled hidden, with no hide timer and no
                    // loaded callback.
                    obj.SetActive(false);
                }

                m_Effects.Add(path, obj.transform);
            });
        }

    }

    private static void SetEffect(GameObject go, Transform parent, Vector3 pos, Action<GameObject> loaded = null)
    {
        go.transform.SetParent(parent, false);
        go.transform.localPosition = pos;
        go.SetActive(true);

        GameManager.Instance.StartCoroutine(Hide(go));

        if (loaded != null)
            loaded(go);
    }

    private static IEnumerator Hide(GameObject go)
    {
        yield return new WaitForSeconds(2f);
        // The effect goes with a parent destroyed in the meantime.
        if (go != null)
            go.SetActive(false);
    }
}
