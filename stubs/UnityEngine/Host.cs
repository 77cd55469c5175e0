// A plain stand-in of the Unity engine, and not Unity's API: the player loop that plays the host.
// The example and the tests empty the world with Clear and play frames of 0.02 s with Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        public const float Step = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Routine> routines = new List<Routine>();
        private static int frame;

        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public int frame;
            public float until;
            public bool endOfFrame;
        }

        // Empties the world as a scene unloads: every object is switched off first.
        public static void Clear()
        {
            foreach (GameObject o in objects.ToArray()) o.SetActive(false);
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            Physics.touching.Clear();
            frame = 0;
            Time.time = 0;
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                frame++;
                Time.time = frame * Step;
                foreach (MonoBehaviour b in Active())
                {
                    if (!b.started)
                    {
                        b.started = true;
                        b.Send("Start");
                    }
                }
                Send("FixedUpdate");
                Physics.Simulate(Step);
                Send("Update");
                Continue(r => !r.endOfFrame && r.frame < frame && Time.time >= r.until);
                Continue(r => r.endOfFrame);
            }
        }

        private static IEnumerable<MonoBehaviour> Active() => behaviours.ToArray().Where(b => b.gameObject.activeSelf);

        private static void Send(string message)
        {
            foreach (MonoBehaviour b in Active()) b.Send(message);
        }

        internal static void Start(Routine routine)
        {
            routines.Add(routine);
            Resume(routine);
        }

        // Resumes the routines that wait for this point of the frame; one ended meanwhile is passed.
        private static void Continue(Func<Routine, bool> due)
        {
            foreach (Routine routine in routines.Where(due).ToArray())
            {
                if (routines.Contains(routine)) Resume(routine);
            }
        }

        private static void Resume(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            object wait = routine.body.Current;
            routine.frame = frame;
            routine.endOfFrame = wait is WaitForEndOfFrame;
            routine.until = wait is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }
}
