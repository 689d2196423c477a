/*
 * Blends bone scale toward keyed values, using TranslateTimeline's frame layout of time, x and y
 * per key. Keyed values multiply the bone's setup scale; alpha 1 sets the result, and a smaller
 * alpha blends from the current scale.
 */
using System.Collections.Generic;

namespace Spine
{
    public class ScaleTimeline : TranslateTimeline
    {
        public ScaleTimeline(int frameCount)
            : base(frameCount)
        {
        }

        override public void Apply(Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha)
        {
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones[boneIndex];
			if (time >= frames[frames.Length - 3]) { // Time is after last frame.
				bone.scaleX += (bone.data.scaleX * frames[frames.Length - 2] - bone.scaleX) * alpha;
				bone.scaleY += (bone.data.scaleY * frames[frames.Length - 1] - bone.scaleY) * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, 3);
			// frameIndex points at the next key's time, so the previous key's x and y sit two
			// slots and one slot before it.
			float prevFrameX = frames[frameIndex - 2];
			float prevFrameY = frames[frameIndex - 1];
			float frameTime = frames[frameIndex];
            // Gives progress from the previous key: keys at 1 and 2 with time 1.25 yield 1 - (1.25
            // - 2) / (1 - 2) = 0.25, which is then clamped to 0..1 and shaped by the curve of key
            // frameIndex / 3 - 1.
            float percent = 1 - (time - frameTime) / (frames[frameIndex - 3] - frameTime);
            percent = GetCurvePercent(frameIndex / 3 - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			bone.scaleX += (bone.data.scaleX * (prevFrameX + (frames[frameIndex + 1] - prevFrameX) * percent) - bone.scaleX) * alpha;
			bone.scaleY += (bone.data.scaleY * (prevFrameY + (frames[frameIndex + 2] - prevFrameY) * percent) - bone.scaleY) * alpha;
        }
    }
}
