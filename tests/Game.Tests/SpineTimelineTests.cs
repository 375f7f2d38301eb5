/*
 * Drives Spine rotate and scale timelines directly on a one-bone skeleton and checks the bone
 * after each Apply. Each expected number is the setup pose combined with the key value
 * interpolated at the given time, then mixed toward by the last argument as alpha.
 */
using Spine;
using Xunit;

namespace Game.Tests
{
    public class SpineTimelineTests
    {
        [Fact]
        public void RotateTimelineTurnsTheBoneFromItsSetupByTheKeys()
        {
            Skeleton skeleton = new Skeleton(new BoneData { rotation = 10f });
            Bone bone = skeleton.Bones.Items[0];
            RotateTimeline timeline = new RotateTimeline(2);
            timeline.SetFrame(0, 1f, 0f);
            timeline.SetFrame(1, 2f, 90f);

            // Time 0.5 is before the first key at 1, so the bone keeps its setup rotation of 10.
            timeline.Apply(skeleton, 0f, 0.5f, null, 1f);
            Assert.Equal(10f, bone.Rotation, 3);
            // Time 1.5 is halfway from 0 to 90, so 45 is added to the setup 10, giving 55.
            timeline.Apply(skeleton, 0f, 1.5f, null, 1f);
            Assert.Equal(55f, bone.Rotation, 3);
            // Past the last key the value holds at 90, so the target is 10 + 90 = 100, and alpha
            // 0.5 moves halfway there from the current 55, giving 77.5.
            timeline.Apply(skeleton, 0f, 3f, null, 0.5f);
            Assert.Equal(77.5f, bone.Rotation, 3);
        }

        [Fact]
        public void RotateTimelineTurnsTheShortWayAcrossTheWrap()
        {
            Skeleton skeleton = new Skeleton(new BoneData());
            RotateTimeline timeline = new RotateTimeline(2);
            timeline.SetFrame(0, 1f, 170f);
            timeline.SetFrame(1, 2f, -170f);

            // From 170 to -170 the short way is +20 through 180, and a quarter of the way at time
            // 1.25 gives 175 rather than 85.
            timeline.Apply(skeleton, 0f, 1.25f, null, 1f);
            Assert.Equal(175f, skeleton.Bones.Items[0].Rotation, 3);
        }

        [Fact]
        public void ScaleTimelineMultipliesTheSetupScaleByTheKeys()
        {
            Skeleton skeleton = new Skeleton(new BoneData { scaleX = 2f, scaleY = 2f });
            Bone bone = skeleton.Bones.Items[0];
            ScaleTimeline timeline = new ScaleTimeline(2);
            timeline.SetFrame(0, 0f, 1f, 1f);
            timeline.SetFrame(1, 1f, 2f, 3f);

            // Halfway between the keys gives 1.5 and 2, and multiplying by the setup scale of 2
            // gives 3 and 4.
            timeline.Apply(skeleton, 0f, 0.5f, null, 1f);
            Assert.Equal(3f, bone.ScaleX, 3);
            Assert.Equal(4f, bone.ScaleY, 3);
            // At time 2 the last key gives targets of 4 and 6, and alpha 0.5 moves halfway there
            // from the current 3 and 4.
            timeline.Apply(skeleton, 0f, 2f, null, 0.5f);
            Assert.Equal(3.5f, bone.ScaleX, 3);
            Assert.Equal(5f, bone.ScaleY, 3);
        }
    }
}
