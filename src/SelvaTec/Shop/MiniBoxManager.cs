using UnityEngine;

namespace SelvaTec.Shop
{
    /// <summary>
    /// Holds no behaviour; both callbacks are empty.
    /// </summary>
    public class MiniBoxManager : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
