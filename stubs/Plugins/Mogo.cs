// Stand-in for the Mogo.Util framework library: EventDispatcher, string-keyed listeners with zero,
// one or two typed arguments called in the order they were added, and TimerHeap, millisecond timers
// run by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mogo.Util
{
    public static class EventDispatcher
    {
        private static readonly Dictionary<string, Delegate> s_Listeners = new Dictionary<string, Delegate>();

        private static void Add(string name, Delegate d)
        {
            Delegate old;
            s_Listeners.TryGetValue(name, out old);
            if (old != null && old.GetType() != d.GetType())
                throw new InvalidOperationException("Listener for " + name + " has the signature " + old.GetType() + ", not " + d.GetType());
            s_Listeners[name] = Delegate.Combine(old, d);
        }

        private static void Remove(string name, Delegate d)
        {
            Delegate old;
            if (!s_Listeners.TryGetValue(name, out old))
                return;
            Delegate rest = Delegate.Remove(old, d);
            if (rest == null)
                s_Listeners.Remove(name);
            else
                s_Listeners[name] = rest;
        }

        /// <summary>A snapshot is called, so handlers may add or remove listeners; a failing one is logged.</summary>
        private static void Trigger<T>(string name, Action<T> call) where T : class
        {
            Delegate d;
            if (!s_Listeners.TryGetValue(name, out d))
                return;
            foreach (Delegate each in d.GetInvocationList())
            {
                T handler = each as T;
                if (handler == null)
                    throw new InvalidOperationException("Event " + name + " is triggered with the wrong signature " + typeof(T));
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public static void AddEventListener(string name, Action handler) { Add(name, handler); }

        public static void AddEventListener<T>(string name, Action<T> handler) { Add(name, handler); }

        public static void AddEventListener<T, U>(string name, Action<T, U> handler) { Add(name, handler); }

        public static void RemoveEventListener(string name, Action handler) { Remove(name, handler); }

        public static void RemoveEventListener<T>(string name, Action<T> handler) { Remove(name, handler); }

        public static void RemoveEventListener<T, U>(string name, Action<T, U> handler) { Remove(name, handler); }

        public static void TriggerEvent(string name) { Trigger<Action>(name, h => h()); }

        public static void TriggerEvent<T>(string name, T arg) { Trigger<Action<T>>(name, h => h(arg)); }

        public static void TriggerEvent<T, U>(string name, T arg1, U arg2) { Trigger<Action<T, U>>(name, h => h(arg1, arg2)); }
    }

    public static class TimerHeap
    {
        private class Timer
        {
            public uint id;
            public double due;
            public int interval;
            public Action handler;
        }

        private static readonly List<Timer> s_Timers = new List<Timer>();
        private static uint s_NextId;

        static TimerHeap()
        {
            Engine.LateTick += Tick;
        }

        /// <summary>Calls handler after start ms of game time, then every interval ms when interval is above 0.</summary>
        public static uint AddTimer(uint start, int interval, Action handler)
        {
            Timer t = new Timer { id = ++s_NextId, due = Time.time + start / 1000.0, interval = interval, handler = handler };
            s_Timers.Add(t);
            return t.id;
        }

        public static void DelTimer(uint id) { s_Timers.RemoveAll(t => t.id == id); }

        private static void Tick()
        {
            foreach (Timer t in s_Timers.ToArray())
            {
                if (Time.time < t.due || !s_Timers.Contains(t))
                    continue;
                if (t.interval > 0)
                    t.due += t.interval / 1000.0;
                else
                    s_Timers.Remove(t);
                t.handler();
            }
        }
    }
}
