/*
 * Scrolls the renderer's main texture vertically in a loop, using an offset of Time.time times the
 * speed wrapped into 0 to 1.
 */
namespace SelvaTec.Component
{
    using UnityEngine;

    public class RoadScroller : MonoBehaviour
    {

        private const float DEFAULT_SPEED = 0.5f;

        private Renderer background;
        private float ScrollYSpeed = DEFAULT_SPEED;

        private void Start()
        {
            background = GetComponent<Renderer>();
        }

        private void Update()
        {
            float offset = Mathf.Repeat(Time.time * ScrollYSpeed, 1);
            // The offset is written to sharedMaterial, so every renderer using that material
            // scrolls too. Because the offset is recomputed from Time.time, a speed change jumps
            // it; at t = 10.3, going from 0.5 to 2 moves the offset from 0.15 to 0.6.
            background.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0, offset));
        }

        public void SpeedUP()
        {
            ScrollYSpeed = 2f;
        }

        public void SpeedDown()
        {
            ScrollYSpeed = DEFAULT_SPEED;
        }
    }
}
