// The one class beside Unity's API in this stand-in: what the host program (Unity's player loop) does.
// It runs one frame with a given step, holds and releases keys, sends key presses to OnGUI, and tells
// the level asked for and whether Quit was called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        private static readonly List<char> pressed = new List<char>();
        internal static int frameCount;

        public static string LevelAsked;
        public static bool QuitAsked;
        /// <summary>What the game printed or asked of the browser.</summary>
        public static readonly List<string> Logged = new List<string>();

        public static IEnumerable<GameObject> Roots => objects.Where(o => o.activeSelf && o.transform.parent is null).ToList();

        /// <summary>True while a WWW request is still on its way.</summary>
        public static bool Busy
        {
            get
            {
                WWW.requests.RemoveAll(w => w.isDone);
                return WWW.requests.Count > 0;
            }
        }

        public static void Hold(KeyCode key, bool down)
        {
            if (down) { Input.held.Add(key); } else { Input.held.Remove(key); }
        }

        public static void Press(char key) => pressed.Add(key);

        internal static void Log(string message)
        {
            Console.WriteLine(message);
            Logged.Add(message);
        }

        internal static List<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        public static void Frame(float step)
        {
            frameCount++;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            List<Behaviour> live = Active<Behaviour>().Where(b => b.enabled).ToList();
            foreach (MonoBehaviour b in live.OfType<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            Physics();
            Call(live, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.owner) { coroutines.Remove(c); }
                else if (c.frame < frameCount && !(c.routine.Current is WWW w && !w.isDone))
                {
                    c.frame = frameCount;
                    if (!c.routine.MoveNext()) { coroutines.Remove(c); }
                }
            }
            Call(live, "LateUpdate");
            // OnGUI runs once per pressed key and on disabled scripts too, unlike Unity, which
            // calls it on enabled scripts for layout and repaint every frame.
            foreach (char key in pressed)
            {
                Event.current = new Event { isKey = true, character = key };
                Call(Active<MonoBehaviour>(), "OnGUI");
            }
            pressed.Clear();
            Flush();
        }

        private static void Call(IEnumerable<Behaviour> live, string message)
        {
            foreach (Behaviour b in live.Where(b => b && b.enabled && b.gameObject.activeInHierarchy)) { b.Send(message); }
        }

        private static void Physics()
        {
            // Bodies only drift by their velocity, with no gravity and no pushing apart on
            // contact, unlike Unity's physics.
            foreach (Rigidbody body in Active<Rigidbody>()) { body.transform.position += body.velocity * Time.deltaTime; }
            List<Collider> colliders = Active<Collider>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.transform.root == b.transform.root) { continue; }
                    // Only OnTriggerStay and OnCollisionEnter are ever sent, while Unity also
                    // sends the trigger Enter and Exit and the collision Stay and Exit messages.
                    if (!a.Overlaps(b)) { contacts.Remove((a, b)); }
                    else if (a.isTrigger || b.isTrigger)
                    {
                        if (a.isTrigger) { Tell(a, "OnTriggerStay", b); }
                        if (b.isTrigger) { Tell(b, "OnTriggerStay", a); }
                    }
                    else if (contacts.Add((a, b)))
                    {
                        Vector3 va = a.GetComponentInParent<Rigidbody>()?.velocity ?? Vector3.zero;
                        Vector3 vb = b.GetComponentInParent<Rigidbody>()?.velocity ?? Vector3.zero;
                        Tell(a, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = va - vb });
                        Tell(b, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = vb - va });
                    }
                }
            }
        }

        private static void Tell(Collider c, string message, object argument)
        {
            foreach (MonoBehaviour s in c.gameObject.components.OfType<MonoBehaviour>().ToList()) { s.Send(message, argument); }
        }

        // Destroys what Destroy was asked for this frame, calling OnDestroy.
        private static void Flush()
        {
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                Kill(o);
            }
        }

        private static void Kill(Object o)
        {
            if (o.destroyed) { return; }
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform) { Kill(child.gameObject); }
                foreach (Component c in g.components.Where(c => !(c is Transform)).ToList()) { Kill(c); }
                g.transform.SetParent(null, false);
                g.destroyed = g.transform.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                c.Send("OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>Unloads the scene, as Unity does before it loads the next level.</summary>
        public static void Clear()
        {
            doomed.AddRange(objects.Where(o => o.transform.parent is null));
            Flush();
            coroutines.Clear();
            contacts.Clear();
            LevelAsked = null;
        }

        /// <summary>A new start of the player: no scene, no saved data, time and sound as new.</summary>
        public static void Reset()
        {
            Clear();
            PlayerPrefs.DeleteAll();
            Input.held.Clear();
            Time.timeScale = 1;
            AudioListener.pause = Screen.fullScreen = QuitAsked = false;
            Logged.Clear();
        }
    }
}
