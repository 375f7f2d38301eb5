/*
 * Lays out the mini box button. SetLanguage fills its message and adjusts the font and box layout
 * for English or Korean. SetPosition places the button in one of two slots, and Show and Hide
 * toggle it.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Common;


namespace SelvaTec.Game.UI.Popup {
    public class MiniBoxButton : MonoBehaviour
    {
        public Text MessageText;
        public RectTransform boxView;
        private Vector2[] Pos1 = new Vector2[]
        {
            new Vector2(-968.5f, -484.5f), new Vector2(968.5f, -339.5f)
        };
        private Vector2[] Pos2= new Vector2[]
        {
            new Vector2(-968.5f, -639.5f), new Vector2(968.5f, -494.5f)
        };

        public void SetLanguage()
        {
            CommonLanguage.Instance.SetText(MessageText, CommonLanguage.WORD.STAGE_OPEN_BOX);
            // English also moves the box view and uses size 60; Korean keeps the scene layout with
            // size 75; other languages get the text only.
            switch (CommonLanguage.Language)
            {
                case CommonData.Language.ENG:
                    boxView.offsetMin = new Vector2(384f, -104.5f);
                    boxView.offsetMax = new Vector2(532f, 104.5f);
                    MessageText.fontSize = 60;
                    break;
                case CommonData.Language.KOR:
                    MessageText.fontSize = 75;
                    break;
            }
        }

        public void SetPosition(bool usedADReward)
        {
            RectTransform rt_btn = GetComponent<RectTransform>();
            // Both slots are full width and 145 units tall; the slot used after an ad reward sits
            // 155 units lower.
            if (!usedADReward)
            {
                rt_btn.offsetMin = Pos1[0];
                rt_btn.offsetMax = Pos1[1];
            }
            else
            {
                rt_btn.offsetMin = Pos2[0];
                rt_btn.offsetMax = Pos2[1];
            }
        }


        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

    }
}
