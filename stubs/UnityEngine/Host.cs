// Stand-in for the Unity engine's player loop (UnityEngine): the lifecycle messages found by
// reflection, coroutines, frames with fixed steps, copies of object trees, and the stand-in-only
// calls with which a host program drives it (Frame, SetTouch, SetMouseButton, Clear).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Holds every registered object, behaviour, body and coroutine in static lists and drives
    /// them: Frame runs pending Starts, the fixed steps and the update messages, while Refresh
    /// turns changes in active and enabled state into Awake, OnEnable and OnDisable. Messages are
    /// found by reflection and cached per type, name and parameter count. Clone copies object trees
    /// through Serialization and wakes the copy under its parent.
    /// </summary>
    public static class Host
    {
        private sealed class Routine
        {
            public MonoBehaviour Owner;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Wait;
            public int Frame;
            public int FixedStep;
            public float Until;
            public bool Done;
        }

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods =
            new Dictionary<(Type, string, int), MethodInfo>();
        private static float fixedAccumulator;
        private static int fixedSteps;

        internal static IEnumerable<GameObject> Objects() => objects;

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour behaviour)
                behaviours.Add(behaviour);
            if (component is Rigidbody2D body)
                bodies.Add(body);
        }

        /// <summary>Drops every object, coroutine and input, and sets time and randomness back.</summary>
        public static void Clear()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var component in go.components)
                    component.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            bodies.Clear();
            routines.Clear();
            fixedAccumulator = 0;
            fixedSteps = 0;
            Time.Reset();
            Input.touchCount = 0;
            Input.mouseButtons.Clear();
            Random.InitState(0);
        }

        public static void SetTouch(bool touched) => Input.touchCount = touched ? 1 : 0;

        public static void SetMouseButton(int button, bool held)
        {
            if (held)
                Input.mouseButtons.Add(button);
            else
                Input.mouseButtons.Remove(button);
        }

        /// <summary>
        /// One frame of the given unscaled length: due Starts, the fixed steps that scaled time
        /// allows (FixedUpdate, physics, WaitForFixedUpdate), then Update, coroutines and
        /// LateUpdate.
        /// </summary>
        public static void Frame(float unscaledDeltaTime = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = unscaledDeltaTime;
            Time.realtimeSinceStartup += unscaledDeltaTime;
            Time.deltaTime = unscaledDeltaTime * Time.timeScale;

            foreach (var behaviour in behaviours.ToArray())
            {
                if (behaviour.isOn && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }

            fixedAccumulator += unscaledDeltaTime * Time.timeScale;
            // Every accumulated fixed step runs in this frame, unlike Unity, which limits the time
            // one frame may hand to fixed steps by Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                fixedSteps++;
                Broadcast("FixedUpdate");
                foreach (var body in bodies.ToArray())
                {
                    if (body.gameObject.activeInHierarchy)
                        body.Step(Time.fixedDeltaTime);
                }
                Resume(true);
            }

            Time.deltaTime = unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Broadcast("Update");
            Resume(false);
            Broadcast("LateUpdate");
        }

        private static void Broadcast(string message)
        {
            foreach (var behaviour in behaviours.ToArray())
            {
                if (behaviour.isOn && behaviour.started)
                    Call(behaviour, message);
            }
        }

        /// <summary>
        /// Brings every behaviour under the object in line with its active state: Awake once, then
        /// OnEnable or OnDisable on each change; inactive objects lose their coroutines.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToArray())
                Refresh(behaviour);
            foreach (var child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        internal static void Refresh(MonoBehaviour behaviour)
        {
            if (behaviour.destroyed)
                return;
            var active = behaviour.gameObject.activeInHierarchy;
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }

            var on = behaviour.enabled && behaviour.gameObject.activeInHierarchy;
            if (on && !behaviour.isOn)
            {
                behaviour.isOn = true;
                Call(behaviour, "OnEnable");
            }
            else if (!on && behaviour.isOn)
            {
                behaviour.isOn = false;
                Call(behaviour, "OnDisable");
            }

            if (!behaviour.gameObject.activeInHierarchy)
                StopCoroutines(behaviour);
        }

        /// <summary>
        /// Calls a message by name, private ones and those of base classes included, with no
        /// argument or with the given one. Exceptions are logged, as the engine does.
        /// </summary>
        internal static void Call(MonoBehaviour behaviour, string name, object argument = null)
        {
            var method = Find(behaviour.GetType(), name, 1) ?? Find(behaviour.GetType(), name, 0);
            if (method == null)
                return;
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static MethodInfo Find(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out var found))
                return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                     BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            return methods[(type, name, parameters)] = found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator enumerator)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }

            var routine = new Routine { Owner = owner };
            routine.Stack.Push(enumerator);
            routines.Add(routine);
            Advance(routine);
            return new Coroutine();
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var routine in routines)
            {
                if (routine.Owner == owner)
                    routine.Done = true;
            }
        }

        /// <summary>Runs the routine to its next yield; a yielded IEnumerator runs nested.</summary>
        private static void Advance(Routine routine)
        {
            try
            {
                while (routine.Stack.Count > 0 && !routine.Done)
                {
                    var top = routine.Stack.Peek();
                    if (!top.MoveNext())
                    {
                        routine.Stack.Pop();
                        continue;
                    }

                    if (top.Current is IEnumerator nested)
                    {
                        routine.Stack.Push(nested);
                        continue;
                    }

                    // A yielded Coroutine lands here like any other value and waits one frame
                    // only, whereas Unity waits until that coroutine has finished; only a yielded
                    // IEnumerator is waited on to its end.
                    routine.Wait = top.Current;
                    routine.Frame = Time.frameCount;
                    routine.FixedStep = fixedSteps;
                    if (top.Current is WaitForSeconds wait)
                        routine.Until = Time.time + wait.seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            routine.Done = true;
        }

        private static void Resume(bool fixedStep)
        {
            foreach (var routine in routines.ToArray())
            {
                if (routine.Done)
                    continue;
                var ready = fixedStep
                    ? routine.Wait is WaitForFixedUpdate && fixedSteps > routine.FixedStep
                    : !(routine.Wait is WaitForFixedUpdate) && Time.frameCount > routine.Frame &&
                      (!(routine.Wait is WaitForSeconds) || Time.time >= routine.Until - 1e-6f);
                if (ready)
                    Advance(routine);
            }
            routines.RemoveAll(r => r.Done);
        }

        /// <summary>
        /// Copies the tree and each component's serialized fields; references into the copied tree
        /// point at the copies. The copy wakes once it hangs under its new parent.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component source && !(source is Transform))
                {
                    foreach (var field in Serialization.Fields(source.GetType()))
                        field.SetValue(pair.Value, Serialization.Copy(field.GetValue(source), map));
                }
            }
            copy.name = original.name + "(Clone)";
            copy.transform.AttachTo(parent);
            Refresh(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeFlag = source.activeFlag;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var made = (Component)Activator.CreateInstance(component.GetType(), true);
                if (made is Behaviour behaviour)
                    behaviour.enabledFlag = ((Behaviour)component).enabledFlag;
                copy.Attach(made);
                map[component] = made;
            }
            foreach (var child in source.transform.children)
                CopyTree(child.gameObject, map).transform.AttachTo(copy.transform);
            return copy;
        }
    }
}
