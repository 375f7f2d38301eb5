/*
 * At start, sets each of four skeleton animations to loop "running" on track 0.
 */
using UnityEngine;
using SelvaTec.Common;

namespace SelvaTec.Title.Ani
{
    public class CarAniManager : MonoBehaviour
    {
        public SkeletonAnimation Car11;
        public SkeletonAnimation Car40;
        public SkeletonAnimation Car29;
        public SkeletonAnimation Car47;

        void Start()
        {
            this.Car11.state.SetAnimation(0, "running", true);
            this.Car40.state.SetAnimation(0, "running", true);
            this.Car29.state.SetAnimation(0, "running", true);
            this.Car47.state.SetAnimation(0, "running", true);
        }
    }
}
