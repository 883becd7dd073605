// Stand-in for Unity's player loop: the scripts' life cycle, called by reflection as Unity does, and the
// frames, in game time (each frame is Time.deltaTime; FixedUpdate every 0.02 s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static long frames;
        private static long fixedSteps;

        /// <summary>
        /// Runs the frames of the given seconds of game time.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int frame = Mathf.RoundToInt(seconds / Time.deltaTime); frame > 0; frame--)
            {
                Frame();
            }
        }

        /// <summary>
        /// Destroys the scene's objects now: all of them, or those not kept by DontDestroyOnLoad.
        /// </summary>
        public static void UnloadScene(bool everything)
        {
            foreach (GameObject root in objects.Where(o => o.transform.parent == null && (everything || !o.kept)).ToList())
            {
                DestroyNow(root);
            }
        }

        private static void Frame()
        {
            frames++;
            foreach (MonoBehaviour behaviour in Live().Where(b => !b.started))
            {
                behaviour.started = true;
                if (Call(behaviour, "Start") is IEnumerator routine)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            // Fixed step k falls at k * 0.02 s, frame f at f / 60 s.
            while (6 * (fixedSteps + 1) <= 5 * frames)
            {
                fixedSteps++;
                foreach (MonoBehaviour behaviour in Live())
                {
                    Call(behaviour, "FixedUpdate");
                }
            }
            foreach (MonoBehaviour behaviour in Live())
            {
                Call(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.Where(c => c.startFrame < frames).ToList())
            {
                Step(coroutine);
            }
            foreach (Object o in destroyQueue.ToList())
            {
                DestroyNow(o);
            }
            destroyQueue.Clear();
        }

        private static IEnumerable<MonoBehaviour> Live() =>
            behaviours.ToList().Where(b => b.awoken && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy);

        internal static void Activate(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Wake(behaviour);
            }
            foreach (Transform child in gameObject.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                Call(behaviour, "OnEnable");
            }
        }

        private static object Call(MonoBehaviour behaviour, string name)
        {
            var key = (behaviour.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                methods[key] = method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return method == null ? null : Catch(() => method.Invoke(behaviour, null));
        }

        /// <summary>
        /// Logs an exception to standard error and goes on, as Unity does.
        /// </summary>
        internal static object Catch(Func<object> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Debug.LogException((e as TargetInvocationException)?.InnerException ?? e);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine, startFrame = frames };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Step ignores what the routine yields, so every coroutine resumes on the next frame
        /// whatever it yields, unlike Unity, where a WaitForSeconds holds it for that time and a
        /// nested routine runs to its end first.
        /// </summary>
        private static void Step(Coroutine coroutine)
        {
            if (coroutine.stopped || !coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy
                || !(Catch(() => coroutine.routine.MoveNext()) is true))
            {
                coroutine.stopped = true;
                coroutines.Remove(coroutine);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == owner).ToList())
            {
                coroutine.stopped = true;
                coroutines.Remove(coroutine);
            }
        }

        internal static void Destroy(Object o) => destroyQueue.Add(o);

        /// <summary>
        /// DestroyNow calls neither OnDisable nor OnDestroy on the scripts it removes, unlike
        /// Unity, which calls both on an enabled script of an active object when it is destroyed.
        /// </summary>
        private static void DestroyNow(Object o)
        {
            if (o is GameObject gameObject)
            {
                gameObject.transform.parent = null;
                MarkDestroyed(gameObject);
            }
            else if (o is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            o.destroyed = true;
            behaviours.RemoveAll(b => b.destroyed);
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            gameObject.components.ForEach(c => c.destroyed = true);
            foreach (Transform child in gameObject.transform)
            {
                MarkDestroyed(child.gameObject);
            }
        }
    }
}
