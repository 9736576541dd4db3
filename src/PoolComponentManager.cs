/*
 * Keeps lists of components under string keys and hands out one whose GameObject is inactive, so
 * callers can reuse objects instead of creating new ones. Dispose only empties the dictionary and
 * does not destroy the pooled objects.
 */
using System.Collections.Generic;
using Mogo.Util;
using System.Linq;

public class PoolComponentManager<T> where T : UnityEngine.Component
{
    protected Dictionary<string, List<T>> m_pool;

    public PoolComponentManager()
    {
        m_pool = new Dictionary<string, List<T>>();
    }

    public Dictionary<string, List<T>> data
    {
        get
        {
            return m_pool;
        }
    }

    public virtual void Dispose()
    {
        m_pool.Clear();
    }

    public virtual void HideAll()
    {
        foreach (KeyValuePair<string, List<T>> kvp in m_pool)
        {
            foreach (T t in kvp.Value)
            {
                // Destroyed entries are skipped.
                if (t != null)
                    t.gameObject.SetActive(false);
            }
        }
    }

    public virtual T GetNotActive(string name)
    {
        List<T> list;
        if (m_pool.TryGetValue(name, out list))
        {
            // Returns the first live entry that is inactive in the hierarchy, or null when every
            // entry is active or the name is unknown.
            return list.FirstOrDefault(p => p != null && !p.gameObject.activeInHierarchy);
        }
        return null;
    }

    public virtual void Add(string name, T t)
    {
        if (!m_pool.ContainsKey(name))
        {
            m_pool[name] = new List<T>();
        }
        // The same component can be added more than once.
        m_pool[name].Add(t);
    }

    public virtual T GetNotActive()
    {
        List<T> list;
        // The keyless overloads use the type name from typeof(T).ToString() as the key.
        if (m_pool.TryGetValue(typeof(T).ToString(), out list))
        {
            return list.FirstOrDefault(p => p!=null && p.gameObject!=null && !p.gameObject.activeInHierarchy);
        }
        return null;
    }

    public virtual void Add(T t)
    {
        if (!m_pool.ContainsKey(typeof(T).ToString()))
        {
            m_pool[typeof(T).ToString()] = new List<T>();
        }
        m_pool[typeof(T).ToString()].Add(t);
    }
}
