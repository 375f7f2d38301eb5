namespace Spine {
	/// <summary>
	/// Keys are flat time, angle pairs. The keyed angle is added to the bone's setup rotation, and
	/// the bone moves toward it by alpha: 0 keeps the current rotation, 1 reaches the target.
	/// </summary>
	public class RotateTimeline : CurveTimeline {
		
		/// <summary>
		/// Offsets from the index binarySearch returns, which points at the next key's time: -2 is
		/// the previous key's time, +1 the next key's angle.
		/// </summary>
		protected const int PREV_FRAME_TIME = -2;
		protected const int FRAME_VALUE = 1;
		
		internal int boneIndex;
		internal float[] frames; // time, angle, ...

		public RotateTimeline (int frameCount)
			: base(frameCount) {
			// Two floats per key, so 3 keys give 6 entries.
			frames = new float[frameCount << 1];
		}

		/// <summary>The index of the bone to rotate.</summary>
		public int BoneIndex { get { return boneIndex; } set { boneIndex = value; } }

		/// <summary>The time and angle, in degrees, for each key frame.</summary>
		public float[] Frames { get { return frames; } set { frames = value; } }

		/// <summary>Sets the time and angle of the specified keyframe.</summary>
		public void SetFrame (int frameIndex, float time, float angle) {
			frameIndex <<= 1;
			frames[frameIndex] = time;
			frames[frameIndex + 1] = angle;
		}

		public override void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];
			
			if (time >= frames[frames.Length - 2]) { // Time is after last frame.
				float amount = bone.data.rotation + frames[frames.Length - 1] - bone.rotation;
				// Wraps the difference into [-180, 180] so the bone turns the short way: current
				// 170 and target -170 give -340, wrapped to 20.
				while (amount > 180)
					amount -= 360;
				while (amount < -180) amount += 360;

				bone.rotation += amount * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, 2);
			float prevFrameValue = frames[frameIndex - 1];
			float frameTime = frames[frameIndex];
			
			// 0 at the previous key and 1 at the next: keys at 1 and 2 with time 1.25 give 0.25.
			// Clamped before the curve of the segment that starts at the previous key.
			float percent = 1 - (time - frameTime) / (frames[frameIndex + PREV_FRAME_TIME] - frameTime);
			percent = GetCurvePercent((frameIndex >> 1) - 1, percent < 0 ? 0 : (percent > 1 ? 1 : percent));

			float amountForFrame = frames[frameIndex + FRAME_VALUE] - prevFrameValue;
			// Keys at 350 and 10 give -340, wrapped to 20, so interpolation runs through 0 instead
			// of back through 180.
			while (amountForFrame > 180)
				amountForFrame -= 360;
			while (amountForFrame < -180)
				amountForFrame += 360;

			float amount2 = bone.data.rotation + (prevFrameValue + amountForFrame * percent) - bone.rotation;

			while (amount2 > 180)
				amount2 -= 360;
			while (amount2 < -180)
				amount2 += 360;
			bone.rotation += amount2 * alpha;
			
		}
	}
}
