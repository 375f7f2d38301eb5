/*
 * Shows a count as three zero-padded digit sprites, reading CommonStage.Instance.PowerCount when
 * no nonzero value is passed.
 */
namespace SelvaTec.Component
{
    using UnityEngine;
    using UnityEngine.UI;
    using SelvaTec.Common;

    public class PowerManager : MonoBehaviour {
        public Image[] NumList;
	    // Use this for initialization
	    void Start () {
            DisplayUpdate();
        }

        public void DisplayUpdate(int p = 0)
        {
            int count = 0;
            // 0 means read the stored count, so an explicit 0 shows the stored value instead.
            if(p == 0)
            {
                count = CommonStage.Instance.PowerCount;
            }
            else
            {
                count = p;
            }

            // 7 becomes "007". Images past the string's length are hidden, and digits past the
            // image count are not shown.
            string count3 = string.Format("{0:000}", count);

            int len = count3.Length;
            for (int i = 0, l = NumList.Length; i < l; i++)
            {
                Image img = NumList[i];
                bool b = false;
                if (i < len)
                {
                    img.sprite = Resources.Load<Sprite>(string.Format("Image/Number/Num_B_{0}", count3[i]));
                    img.SetNativeSize();
                    b = true;
                }
                img.gameObject.SetActive(b);
            }
        }
    }
}
