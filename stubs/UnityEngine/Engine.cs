// Stand-in for the game engine (UnityEngine), which is not rebuilt: the loop that calls the scripts
// (Awake, Start, FixedUpdate, Update, coroutines, LateUpdate, OnDestroy). Engine is a stand-in-only
// entry: Frame runs one frame, Reset empties the scene, MakePrefab keeps a hierarchy out of the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class RunningCoroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int startFrame;
            public double resumeTime;
        }

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly List<RunningCoroutine> _coroutines = new List<RunningCoroutine>();

        internal static void Register(GameObject gameObject)
        {
            _objects.Add(gameObject);
        }

        /// <summary>Marks a hierarchy as a prefab asset: outside the scene, only there to be instantiated.</summary>
        public static void MakePrefab(GameObject root)
        {
            root._isPrefab = true;
        }

        static bool IsLive(GameObject gameObject)
        {
            return !gameObject._destroyed && !gameObject.transform.root.gameObject._isPrefab && gameObject.activeInHierarchy;
        }

        internal static void Awake(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && !behaviour._awoken && IsLive(component.gameObject))
            {
                behaviour._awoken = true;
                Call(behaviour, "Awake", null);
            }
        }

        internal static void AwakeHierarchy(GameObject gameObject)
        {
            if (!IsLive(gameObject))
            {
                return;
            }
            foreach (Component component in gameObject._components.ToArray())
            {
                Awake(component);
            }
            foreach (Transform child in gameObject.transform)
            {
                AwakeHierarchy(child.gameObject);
            }
        }

        internal static List<Object> FindComponents(Type type)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject gameObject in _objects)
            {
                if (!IsLive(gameObject))
                {
                    continue;
                }
                foreach (Component component in gameObject._components)
                {
                    if (type.IsInstanceOfType(component))
                    {
                        result.Add(component);
                    }
                }
            }
            return result;
        }

        static MethodInfo FindMethod(Type type, string methodName)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.GetParameters().Length <= 1)
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        /// <summary>Calls a script's method by name; as in the engine, an exception is logged and the frame goes on.</summary>
        internal static object Call(Component component, string methodName, object value)
        {
            MethodInfo method = FindMethod(component.GetType(), methodName);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            RunningCoroutine coroutine = new RunningCoroutine();
            coroutine.owner = owner;
            coroutine.routine = routine;
            coroutine.startFrame = Time.frameCount;
            if (Step(coroutine))
            {
                _coroutines.Add(coroutine);
            }
            return new Coroutine();
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            _coroutines.RemoveAll(c => c.owner == (object)owner);
        }

        /// <summary>Runs the coroutine to its next yield; false once it has ended.</summary>
        static bool Step(RunningCoroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            // Only a WaitForSeconds delays the resume, by its seconds on this stub's clock; any
            // other yielded value resumes on the next frame here, whereas Unity waits on a yielded
            // Coroutine until it has ended, and resumes after WaitForEndOfFrame within the same
            // frame.
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.resumeTime = Time._time + (wait != null ? wait.seconds : 0);
            return true;
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !_destroyQueue.Contains(obj))
            {
                _destroyQueue.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed)
            {
                return;
            }
            GameObject gameObject = obj as GameObject;
            if (gameObject == null && obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed");
                return;
            }
            if (gameObject == null)
            {
                Component component = obj as Component;
                if (component != null)
                {
                    DestroyComponent(component);
                    component.gameObject._components.Remove(component);
                }
                obj._destroyed = true;
                return;
            }
            gameObject._destroyed = true;
            foreach (Transform child in gameObject.transform)
            {
                DestroyNow(child.gameObject);
            }
            foreach (Component component in gameObject._components.ToArray())
            {
                DestroyComponent(component);
            }
            gameObject.transform.parent = null;
            _objects.Remove(gameObject);
        }

        static void DestroyComponent(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            component._destroyed = true;
            if (behaviour != null)
            {
                StopCoroutines(behaviour);
                if (behaviour._awoken)
                {
                    Call(behaviour, "OnDestroy", null);
                }
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (GameObject gameObject in _objects.ToArray())
            {
                if (IsLive(gameObject))
                {
                    foreach (Component component in gameObject._components)
                    {
                        MonoBehaviour behaviour = component as MonoBehaviour;
                        if (behaviour != null && behaviour._awoken)
                        {
                            result.Add(behaviour);
                        }
                    }
                }
            }
            return result;
        }

        static void CallEach(List<MonoBehaviour> behaviours, string methodName)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour._destroyed && behaviour._started && behaviour.enabled && IsLive(behaviour.gameObject))
                {
                    Call(behaviour, methodName, null);
                }
            }
        }

        /// <summary>Runs one frame of deltaTime seconds with the mouse as it was.</summary>
        public static void Frame(float deltaTime = 0.02f)
        {
            Frame(deltaTime, Input._mousePosition, Input._held.ToArray());
        }

        /// <summary>Runs one frame with the mouse at mousePosition and the given buttons held.</summary>
        public static void Frame(float deltaTime, Vector3 mousePosition, params int[] heldMouseButtons)
        {
            Input._NextFrame(mousePosition, heldMouseButtons);
            Time._Advance(deltaTime);

            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (!behaviour._started && behaviour.enabled && !behaviour._destroyed)
                {
                    behaviour._started = true;
                    Call(behaviour, "Start", null);
                }
            }
            // FixedUpdate runs exactly once per frame here, before Update, whatever deltaTime is;
            // Unity runs it zero or more times a frame on its own fixed timestep.
            CallEach(LiveBehaviours(), "FixedUpdate");
            CallEach(LiveBehaviours(), "Update");
            foreach (RunningCoroutine coroutine in _coroutines.ToArray())
            {
                if (coroutine.startFrame < Time.frameCount && Time._time >= coroutine.resumeTime
                    && _coroutines.Contains(coroutine) && IsLive(coroutine.owner.gameObject) && !Step(coroutine))
                {
                    _coroutines.Remove(coroutine);
                }
            }
            CallEach(LiveBehaviours(), "LateUpdate");

            while (_destroyQueue.Count > 0)
            {
                Object obj = _destroyQueue[0];
                _destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        /// <summary>Destroys every object (OnDestroy runs) and puts the engine back as it started.</summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in _objects.ToArray())
            {
                if (gameObject.transform.parent == null)
                {
                    DestroyNow(gameObject);
                }
            }
            _objects.Clear();
            _destroyQueue.Clear();
            _coroutines.Clear();
            Time._Reset();
            Input._Reset();
            Screen._Reset();
            Application._Reset();
            PlayerPrefs.DeleteAll();
            LayerMask._Reset();
            RenderTexture.active = null;
        }
    }

    /// <summary>Clones a hierarchy as the engine instantiates it: what the engine serializes is copied.</summary>
    static class Cloner
    {
        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneObject(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component)
                {
                    ((Component)pair.Value)._CopyEngineState((Component)pair.Key);
                    if (!IsEngineType(pair.Key.GetType()))
                    {
                        CopySerializedFields(pair.Key, pair.Value, map);
                    }
                }
            }
            clone.transform.position = place ? position : source.transform.position;
            clone.transform.rotation = place ? rotation : source.transform.rotation;
            Engine.AwakeHierarchy(clone);
            return (Object)map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.layer = source.layer;
            clone._activeSelf = source._activeSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component component in source._components)
            {
                if (!(component is Transform))
                {
                    Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                    clone._Attach(copy);
                    map[component] = copy;
                }
            }
            foreach (Transform child in source.transform)
            {
                GameObject childClone = CloneObject(child.gameObject, map);
                childClone.transform.parent = clone.transform;
            }
            return clone;
        }

        static bool IsEngineType(Type type)
        {
            return type.Namespace == "UnityEngine";
        }

        static void CopySerializedFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != null && !IsEngineType(type) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only public fields that are not readonly and lack NonSerialized are copied;
                    // Unity also copies private fields marked SerializeField, which in this stub
                    // keep the values the new instance was constructed with.
                    bool serialized = field.IsPublic && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false);
                    object value;
                    if (serialized && TryCopy(field.GetValue(source), map, out value))
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        /// <summary>False for a value that the engine doesn't serialize; the copy keeps its own then.</summary>
        static bool TryCopy(object value, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            // Every value type is copied as it stands in this stub, while Unity's serializer
            // leaves out struct types it cannot serialize, such as ones not marked Serializable.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object)
            {
                object mapped;
                if (map.TryGetValue(value, out mapped))
                {
                    copy = mapped;
                }
                return true;
            }
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array array = (Array)value;
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element;
                    TryCopy(array.GetValue(i), map, out element);
                    result.SetValue(element, i);
                }
                copy = result;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object element;
                    TryCopy(item, map, out element);
                    list.Add(element);
                }
                copy = list;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
            {
                copy = Activator.CreateInstance(type, true);
                CopySerializedFields(value, copy, map);
                return true;
            }
            return false;
        }
    }
}
