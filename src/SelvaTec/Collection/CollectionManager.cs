using UnityEngine;

namespace SelvaTec.Collection
{
    /// <summary>
    /// Collection screen component; Start and Update are empty.
    /// </summary>
    public class CollectionManager : MonoBehaviour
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
