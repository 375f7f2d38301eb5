// Stand-in for the Spine runtime (namespaces Spine and Spine.Unity, and the global SkeletonAnimation
// component): the bone pose that the game's two timelines (src/Spine) write, and animation state that
// records the animation set on each track. A non-looping animation completes on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[0];
        public int Count;

        public void Add(T item)
        {
            if (Count == Items.Length)
                Array.Resize(ref Items, Math.Max(4, Count * 2));
            Items[Count++] = item;
        }
    }

    public class BoneData
    {
        public float rotation;
        public float scaleX = 1f;
        public float scaleY = 1f;
    }

    public class Bone
    {
        internal BoneData data;
        internal float rotation;
        internal float scaleX;
        internal float scaleY;

        public Bone(BoneData data)
        {
            this.data = data;
            rotation = data.rotation;
            scaleX = data.scaleX;
            scaleY = data.scaleY;
        }

        public float Rotation { get { return rotation; } }
        public float ScaleX { get { return scaleX; } }
        public float ScaleY { get { return scaleY; } }
    }

    public class Skeleton
    {
        internal ExposedList<Bone> bones = new ExposedList<Bone>();
        internal Color color = Color.white;

        public Skeleton(params BoneData[] boneData)
        {
            foreach (BoneData d in boneData)
                bones.Add(new Bone(d));
        }

        public ExposedList<Bone> Bones { get { return bones; } }
        public void SetColor(Color c) { color = c; }
    }

    public class Event
    {
    }

    public static class Animation
    {
        /// <summary>
        /// Keys are groups of step floats, the time first. Returns the index of the first key whose
        /// time is after target (the callers know target lies before the last key).
        /// </summary>
        internal static int binarySearch(float[] values, float target, int step)
        {
            int low = 0;
            int high = values.Length / step - 1;
            while (low < high)
            {
                int mid = (low + high) / 2;
                if (values[mid * step] <= target)
                    low = mid + 1;
                else
                    high = mid;
            }
            return low * step;
        }
    }

    /// <summary>Keyed values change linearly between keys: the only curve this stand-in has.</summary>
    public abstract class CurveTimeline
    {
        /// <summary>
        /// The frame count is ignored here; Spine's own constructor sizes its curve table from it
        /// and rejects a count below one.
        /// </summary>
        protected CurveTimeline(int frameCount)
        {
        }

        public float GetCurvePercent(int frameIndex, float percent)
        {
            return percent;
        }

        public abstract void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);
    }

    /// <summary>Keys of time, x, y: the layout ScaleTimeline reuses.</summary>
    public abstract class TranslateTimeline : CurveTimeline
    {
        internal int boneIndex;
        internal float[] frames;

        protected TranslateTimeline(int frameCount) : base(frameCount)
        {
            frames = new float[frameCount * 3];
        }

        public int BoneIndex { get { return boneIndex; } set { boneIndex = value; } }

        public void SetFrame(int frameIndex, float time, float x, float y)
        {
            frameIndex *= 3;
            frames[frameIndex] = time;
            frames[frameIndex + 1] = x;
            frames[frameIndex + 2] = y;
        }
    }

    public class AnimationState
    {
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
        public event CompleteDelegate Complete;

        internal readonly Dictionary<int, string> tracks = new Dictionary<int, string>();
        private readonly Dictionary<int, int> completeFrames = new Dictionary<int, int>();

        public string Current(int trackIndex)
        {
            string name;
            return tracks.TryGetValue(trackIndex, out name) ? name : null;
        }

        /// <summary>
        /// Any name is accepted and nothing is returned, whereas Spine looks the animation up,
        /// throws when the skeleton data lacks it and returns a track entry.
        /// </summary>
        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = animationName;
            if (loop)
                completeFrames.Remove(trackIndex);
            else
                completeFrames[trackIndex] = Time.frameCount + 1;
        }

        /// <summary>
        /// Complete fires once for a non-looping animation and never for a looping one; Spine also
        /// fires it at the end of every loop.
        /// </summary>
        internal void Update()
        {
            foreach (KeyValuePair<int, int> pair in new List<KeyValuePair<int, int>>(completeFrames))
            {
                if (Time.frameCount >= pair.Value)
                {
                    completeFrames.Remove(pair.Key);
                    if (Complete != null)
                        Complete(this, pair.Key, 1);
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        /// <summary>
        /// A fresh skeleton with no bones, where Spine builds it from the skeleton data asset.
        /// </summary>
        public Spine.Skeleton skeleton = new Spine.Skeleton();
    }
}

public class SkeletonAnimation : Spine.Unity.SkeletonRenderer
{
    public float timeScale = 1f;
    public Spine.AnimationState state = new Spine.AnimationState();

    public string AnimationName { get { return state.Current(0); } }

    void Update()
    {
        state.Update();
    }
}
