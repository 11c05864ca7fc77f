// Stand-in for the engine's player loop and serializer (UnityEngine), driven by the host: entering play,
// running frames, and filling an object's serialized fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }

    public static class PlayMode
    {
        public const float FrameTime = 1f / 60f;

        private static FrameContext s_Context;

        /// <summary>
        /// Starts a fresh play: an empty scene, time reset, a frame-bound SynchronizationContext on this
        /// thread, and every static [RuntimeInitializeOnLoadMethod] method called.
        /// </summary>
        public static void Enter()
        {
            GameObject.Scene.Clear();
            Time.timeScale = 1f;
            Time.deltaTime = Time.unscaledDeltaTime = 0f;
            s_Context = new FrameContext();
            SynchronizationContext.SetSynchronizationContext(s_Context);

            Assembly engine = typeof(PlayMode).Assembly;
            IEnumerable<MethodInfo> methods = AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => assembly == engine || assembly.GetReferencedAssemblies().Any(reference => reference.Name == engine.GetName().Name))
                .SelectMany(assembly => assembly.GetTypes())
                .SelectMany(type => type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(method => method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)));
            foreach (MethodInfo method in methods) method.Invoke(null, null);
        }

        /// <summary>
        /// One frame: time advances, every enabled Animator and behaviour with an Update method is
        /// updated, then the continuations posted before this frame run.
        /// </summary>
        public static void Frame()
        {
            List<(SendOrPostCallback Callback, object State)> posted = s_Context.Take();
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;

            foreach (Component component in GameObject.Scene.ToArray().SelectMany(gameObject => gameObject.Components.ToArray()))
            {
                if (component is Animator animator && animator.enabled) animator.Update(Time.deltaTime);
                else if (component is MonoBehaviour behaviour && behaviour.enabled)
                {
                    behaviour.GetType()
                        .GetMethod("Update", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                        ?.Invoke(behaviour, null);
                }
            }

            foreach ((SendOrPostCallback callback, object state) in posted) callback(state);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        /// <summary>
        /// Runs frames until the task ends and gives how many it took; its exception, if any, is thrown.
        /// </summary>
        public static int RunUntil(Task task, int maxFrames = 100000)
        {
            int frames = 0;
            for (; !task.IsCompleted; frames++)
            {
                if (frames == maxFrames) throw new TimeoutException($"Still running after {maxFrames} frames.");
                Frame();
            }

            task.GetAwaiter().GetResult();
            return frames;
        }

        /// <summary>
        /// Builds an object as Unity's serializer would: each named field, public or [SerializeField],
        /// takes the given value.
        /// </summary>
        public static T Deserialize<T>(params (string Field, object Value)[] fields) where T : new()
        {
            T target = new T();
            foreach ((string name, object value) in fields)
            {
                FieldInfo field = typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field == null || !field.IsPublic && !field.IsDefined(typeof(SerializeField)))
                {
                    throw new ArgumentException($"{typeof(T).Name} has no serialized field {name}.");
                }

                field.SetValue(target, value);
            }

            return target;
        }

        private sealed class FrameContext : SynchronizationContext
        {
            private List<(SendOrPostCallback, object)> m_Posted = new();

            public override void Post(SendOrPostCallback callback, object state)
            {
                lock (this) m_Posted.Add((callback, state));
            }

            internal List<(SendOrPostCallback, object)> Take()
            {
                lock (this)
                {
                    List<(SendOrPostCallback, object)> posted = m_Posted;
                    m_Posted = new();
                    return posted;
                }
            }
        }
    }
}
