using System.Collections.Generic;

namespace Spine {
	/// <summary>
	/// frames holds pairs of (time, angle), so a timeline with n keys needs 2n floats.
	/// </summary>
	public class RotateTimeline : CurveTimeline {
		protected const int PREV_FRAME_TIME = -2;
		protected const int FRAME_VALUE = 1;

		internal int boneIndex;
		internal float[] frames; // time, angle, ...

		public RotateTimeline (int frameCount)
			: base(frameCount) {
			frames = new float[frameCount << 1];
		}

		/** Sets the index of the bone that will be modified when this timeline is applied. */
		public int BoneIndex
		{
			set
			{
				boneIndex = value;
			}
			get
			{
				return boneIndex;
			}
		}

		/** The time in seconds and rotation in degrees for each key frame. */
		public float[] Frames
		{
			set
			{
				frames = value;
			}
			get
			{
				return frames;
			}
		}

		/** Sets the time and angle of the specified keyframe. */
        public void SetFrame (int frameIndex, float time, float angle) {
			frameIndex *= 2;
			frames[frameIndex] = time;
			frames[frameIndex + FRAME_VALUE] = angle;
		}

        override public void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			// Before the first key nothing is applied, and the bone keeps its current rotation.
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones[boneIndex];
			float amount;

			if (time >= frames[frames.Length - 2]) { // Time is after last frame.
				// The difference to the target is wrapped into [-180, 180] so the bone turns the
				// short way. For example, 350 becomes -10.
				amount = bone.data.rotation + frames[frames.Length - 1] - bone.rotation;
				while (amount > 180) amount -= 360;
				while (amount < -180) amount += 360;
				bone.rotation += amount * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, 2);
			float prevFrameValue = frames[frameIndex - 1];
			float frameTime = frames[frameIndex];
            // 0 at the earlier key and 1 at the later one. With keys at 1s and 2s, time 1.25 gives
            // 0.25.
            float percent = 1 - (time - frameTime) / (frames[frameIndex + PREV_FRAME_TIME] - frameTime);
            // The curve index is the key pair number: frameIndex 4 uses curve 1.
            percent = GetCurvePercent((frameIndex >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			// The key-to-key delta is wrapped too: going from 170 to -170 moves 20 degrees, not
			// -340.
			amount = frames[frameIndex + FRAME_VALUE] - prevFrameValue;
			while (amount > 180) amount -= 360;
			while (amount < -180) amount += 360;
			amount = bone.data.rotation + (prevFrameValue + amount * percent) - bone.rotation;
			while (amount > 180) amount -= 360;
			while (amount < -180) amount += 360;
			bone.rotation += amount * alpha;
		}
	}
}
