// Host-side API of the stand-in engine (what Unity's player loop does), written for the start and the tests.
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class Player
    {
        /// <summary>One frame: Start for new behaviours, Update, coroutines, LateUpdate, end-of-frame coroutines, destruction.</summary>
        public static void Frame(float dt)
        {
            Time.s_FrameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.s_Time += Time.deltaTime;
            Time.s_UnscaledTime += dt;
            Input.BeginFrame();
            AudioSource.s_Sources.RemoveAll(s => s.m_Destroyed);
            AudioSource.s_Sources.ForEach(s => s.Advance(dt));
            for (bool started = true; started;)
            {
                started = false;
                foreach (MonoBehaviour b in Engine.s_Behaviours.ToArray())
                {
                    if (b.m_Live && !b.m_Started && !b.m_Destroyed)
                    {
                        b.m_Started = started = true;
                        Messages.Send(b, "Start");
                    }
                }
            }
            Send("Update", true);
            RunCoroutines(false);
            Send("LateUpdate", true);
            Engine.s_AtEndOfFrame = true;
            RunCoroutines(true);
            Engine.s_AtEndOfFrame = false;
            Engine.FlushDestroyQueue();
        }

        public static void SendApplicationPause(bool paused)
        {
            Send("OnApplicationPause", false, paused);
        }

        /// <summary>For tests: destroys every object at once and clears resources, time and input (PlayerPrefs stay).</summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.s_GameObjects.ToArray())
            {
                if (go.m_Transform.m_Parent == null)
                {
                    Engine.DestroyNow(go);
                }
            }
            Engine.s_GameObjects.Clear();
            Engine.s_Behaviours.Clear();
            Engine.s_Coroutines.Clear();
            Engine.s_DestroyQueue.Clear();
            Engine.s_AtEndOfFrame = false;
            AudioSource.s_Sources.Clear();
            Resources.s_Registered.Clear();
            Resources.s_Cache.Clear();
            Time.timeScale = 1;
            Time.s_Time = Time.s_UnscaledTime = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.s_FrameCount = 0;
            Input.Clear();
        }

        public static void RegisterResource(string path, Object asset)
        {
            Resources.s_Registered[path] = asset;
        }

        /// <summary>Mouse position and button 0, also the single touch.</summary>
        public static void SetPointer(Vector3 screenPosition, bool pressed)
        {
            Input.mousePosition = screenPosition;
            Input.s_Pressed = pressed;
        }

        /// <summary>GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.s_PendingKeys.Add(key);
        }

        /// <summary>Forgets PlayerPrefs in memory, so the next access reads its file again (a restart).</summary>
        public static void ReloadPlayerPrefs()
        {
            PlayerPrefs.Reload();
        }

        private static void Send(string message, bool startedOnly, params object[] args)
        {
            foreach (MonoBehaviour b in Engine.s_Behaviours.ToArray())
            {
                if (b.m_Live && (b.m_Started || !startedOnly) && !b.m_Destroyed)
                {
                    Messages.Send(b, message, args);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<Coroutine> ready = Engine.s_Coroutines.FindAll(c => c.IsReady(endOfFrame));
                if (ready.Count == 0)
                {
                    return;
                }
                ready.ForEach(c => { if (c.IsReady(endOfFrame)) c.Step(); });
            }
        }
    }
}
