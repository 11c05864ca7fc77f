// Stand-in for the engine's Animator (UnityEngine): named states on layers, each playing a looping clip
// of sprite frames on the object's SpriteRenderer, with Play, CrossFade and manual Update.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        private readonly Sprite[] m_Frames;

        /// <summary>
        /// For the host: a clip showing one sprite per frame at the given frame rate.
        /// </summary>
        public AnimationClip(string name, float frameRate, params Sprite[] frames)
        {
            this.name = name;
            this.frameRate = frameRate;
            m_Frames = frames;
        }

        public float frameRate { get; }

        public float length => m_Frames.Length / frameRate;

        // The frame shown at a point of the loop; the small margin keeps a time that lands on a frame
        // boundary from falling back to the previous frame through rounding.
        internal Sprite SpriteAt(float normalizedTime)
        {
            int frame = (int)Math.Floor(Mathf.Repeat(normalizedTime, 1f) * m_Frames.Length + 0.001f);
            return m_Frames[frame % m_Frames.Length];
        }
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class Animator : Behaviour
    {
        private sealed class State
        {
            public int ShortNameHash, FullPathHash;
            public AnimationClip Clip;
            public float Speed;

            // A state's duration: its clip's length at the state's speed.
            public float Length => Clip.length / Speed;
        }

        private sealed class Layer
        {
            public readonly List<State> States = new();
            public State Current, Next;
            public float Time, NextTime, FadeLeft;
        }

        private readonly List<Layer> m_Layers = new();

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        /// <summary>
        /// For the host: adds a state to a layer, playing at the given speed. A layer's first state is
        /// its default state.
        /// </summary>
        public void AddState(string name, AnimationClip clip, int layer = 0, float speed = 1f)
        {
            while (m_Layers.Count <= layer) m_Layers.Add(new Layer());
            string layerName = layer == 0 ? "Base Layer" : $"Layer {layer}";
            State state = new State { ShortNameHash = StringToHash(name), FullPathHash = StringToHash($"{layerName}.{name}"), Clip = clip, Speed = speed };
            m_Layers[layer].States.Add(state);
            m_Layers[layer].Current ??= state;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Layer layer = m_Layers[layerIndex];
            return new AnimatorStateInfo
            {
                shortNameHash = layer.Current.ShortNameHash,
                fullPathHash = layer.Current.FullPathHash,
                normalizedTime = layer.Time,
                length = layer.Current.Length
            };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
            new[] { new AnimatorClipInfo { clip = m_Layers[layerIndex].Current.Clip } };

        public bool IsInTransition(int layerIndex) => m_Layers[layerIndex].Next != null;

        public void Play(string stateName, int layer = 0) => Play(StringToHash(stateName), layer, 0f);

        /// <summary>
        /// Switches the layer to the state found by short or full-path hash, at the given time.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            State state = Find(m_Layers[layer], stateNameHash);
            if (state == null) return;

            m_Layers[layer].Current = state;
            m_Layers[layer].Time = normalizedTime;
            m_Layers[layer].Next = null;
        }

        /// <summary>
        /// Fades to the state over a part of the current state's length; the current state stays
        /// current until the fade ends, and the layer is in transition meanwhile.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = 0)
        {
            Layer fading = m_Layers[layer];
            fading.Next = Find(fading, StringToHash(stateName));
            fading.NextTime = 0f;
            fading.FadeLeft = normalizedTransitionDuration * fading.Current.Length;
        }

        /// <summary>
        /// Moves every layer by deltaTime at the Animator's speed, then shows the current frame.
        /// </summary>
        public void Update(float deltaTime)
        {
            float step = deltaTime * speed;
            SpriteRenderer renderer = GetComponent<SpriteRenderer>();
            foreach (Layer layer in m_Layers)
            {
                layer.Time += step / layer.Current.Length;
                if (layer.Next != null)
                {
                    layer.NextTime += step / layer.Next.Length;
                    layer.FadeLeft -= step;
                    if (layer.FadeLeft <= 0f)
                    {
                        layer.Current = layer.Next;
                        layer.Time = layer.NextTime;
                        layer.Next = null;
                    }
                }

                if (renderer != null) renderer.sprite = layer.Current.Clip.SpriteAt(layer.Time);
            }
        }

        private static State Find(Layer layer, int hash)
        {
            State state = layer.States.Find(s => s.ShortNameHash == hash || s.FullPathHash == hash);
            if (state == null) Debug.LogWarning("Animator.GotoState: State could not be found");
            return state;
        }
    }
}
