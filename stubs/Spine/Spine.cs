// Stand-in for the Spine runtime pieces that src/Spine's RotateTimeline and ScaleTimeline build
// on, written from those callers: keyed timelines with linear curves, the skeleton's bones with
// their setup data, the key search, and SkeletonAnimation, the component of a hero model.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Event { }

    public class BoneData
    {
        public float rotation;
        public float scaleX = 1, scaleY = 1;
    }

    public class Bone
    {
        public BoneData data;
        public float rotation, scaleX, scaleY;

        /// <summary>A bone in its setup pose.</summary>
        public Bone(BoneData data)
        {
            this.data = data;
            rotation = data.rotation;
            scaleX = data.scaleX;
            scaleY = data.scaleY;
        }
    }

    public class Skeleton
    {
        public List<Bone> bones = new List<Bone>();
    }

    public static class Animation
    {
        /// <summary>The index in values of the first key (each key step floats, its time first)
        /// whose time is past target; the caller knows target lies within the keys.</summary>
        public static int binarySearch(float[] values, float target, int step)
        {
            int low = 0, high = values.Length / step - 1;
            while (low < high)
            {
                int mid = (low + high) / 2;
                if (values[mid * step] > target) high = mid;
                else low = mid + 1;
            }
            return low * step;
        }
    }

    /// <summary>A timeline whose keys ease linearly from one to the next.</summary>
    public abstract class CurveTimeline
    {
        protected CurveTimeline(int frameCount) { }

        /// <summary>How far the value has moved between two keys at this share of their time.</summary>
        public float GetCurvePercent(int frameIndex, float percent) { return percent; }

        public abstract void Apply(Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha);
    }

    /// <summary>Keys of (time, x, y) for one bone.</summary>
    public abstract class TranslateTimeline : CurveTimeline
    {
        public int boneIndex;
        public float[] frames;

        protected TranslateTimeline(int frameCount) : base(frameCount)
        {
            frames = new float[frameCount * 3];
        }
    }
}

public class SkeletonAnimation : MonoBehaviour { }
