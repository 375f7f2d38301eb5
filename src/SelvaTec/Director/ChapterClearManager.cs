/*
 * Component holding a car container object, with a Show method that takes a stage style.
 */
using UnityEngine;
using SelvaTec.Common;

namespace SelvaTec.Director
{
    public class ChapterClearManager : MonoBehaviour
    {
        public GameObject CarContainer;

        public void Show(CommonData.STAGE_STYLE stageStyle)
        {

        }
    }
}
