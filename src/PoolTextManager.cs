/*
 * Holds strings under names; Get returns the stored string, or null for a null, empty or unknown
 * name.
 */
using System.Collections.Generic;
using Mogo.Util;
using UnityEngine;
using UnityEngine.UI;

public class PoolTextManager
{
    protected Dictionary<string, string> m_pool;

    public PoolTextManager()
    {
        m_pool = new Dictionary<string, string>();
    }

    /// <summary>
    /// The dictionary itself is exposed through data, so callers can read and change entries
    /// directly.
    /// </summary>
    public Dictionary<string, string> data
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

    public virtual void Add(string name, string t)
    {
    }

    public virtual string Get(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        string t;

        if (m_pool.TryGetValue(name, out t))
        {
            return t;
        }

        return null;
    }
}
