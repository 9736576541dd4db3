/*
 * Stores one object per name. Adding under an existing name replaces the old entry; Add ignores
 * null or empty names, and Get returns null for them.
 */
using System;
using System.Collections.Generic;
using Mogo.Util;
using UnityEngine;
using UnityEngine.UI;

public class PoolManager<T> where T : UnityEngine.Object
{
    protected Dictionary<string, T> m_pool;

    public PoolManager()
    {
        m_pool = new Dictionary<string, T>();
    }

    public Dictionary<string, T> data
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

    public virtual void Add(string name, T t)
    {
        if (string.IsNullOrEmpty(name))
            return;
        m_pool[name] = t;
    }

    public virtual T Get(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        T t;
        if (m_pool.TryGetValue(name, out t))
            return t;
        // Unknown names give null rather than throwing.
        return null;
    }
}
