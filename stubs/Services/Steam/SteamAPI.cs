// Stand-in for the Steamworks.NET callback machinery (SteamAPI.RunCallbacks and Callback<T>).
// Results of asynchronous calls are queued here with the frame they were made in, and RunCallbacks
// (which the SteamManager stand-in calls once per frame from its Update) hands each one to the
// registered handlers on a later frame, so a result always arrives on the next frame whatever the
// order of the scripts' Updates, and never inside the call that asked for it.
// ResetForTests() is for tests only: it forgets stats, achievements, queued and registered
// callbacks and any DLC a test marked installed. No start, setting or game file calls it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        private struct Pending
        {
            public int frame;
            public Action deliver;
        }

        private static readonly List<Pending> s_pending = new List<Pending>();
        private static readonly List<object> s_registered = new List<object>();

        // Delivers every callback queued in an earlier frame; ones queued this frame (including
        // by the handlers) wait for the next one.
        public static void RunCallbacks()
        {
            int frame = Time.frameCount;
            List<Action> due = new List<Action>();
            s_pending.RemoveAll(p =>
            {
                if (p.frame == frame)
                    return false;
                due.Add(p.deliver);
                return true;
            });
            foreach (Action deliver in due)
                deliver();
        }

        // Test-only: back to a fresh Steam client with nothing stored and nothing owned.
        public static void ResetForTests()
        {
            s_pending.Clear();
            s_registered.Clear();
            SteamUserStats.Clear();
            SteamApps.Clear();
        }

        internal static void Post<T>(T data) where T : struct
        {
            Pending pending = new Pending();
            pending.frame = Time.frameCount;
            pending.deliver = () =>
            {
                foreach (object entry in s_registered.ToArray())
                {
                    Callback<T> callback = entry as Callback<T>;
                    if (callback != null)
                        callback.Dispatch(data);
                }
            };
            s_pending.Add(pending);
        }

        internal static void Register(object callback)
        {
            s_registered.Add(callback);
        }
    }

    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate m_func;

        private Callback(DispatchDelegate func)
        {
            m_func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>(func);
            SteamAPI.Register(callback);
            return callback;
        }

        internal void Dispatch(T data)
        {
            if (m_func != null)
                m_func(data);
        }
    }
}
