/*
 * Shows a panel with its title set to the given name, and hides it again. Both steps write a debug
 * log line.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelvaTec.Shop.UI
{
    public class ShopExtractNameManager : MonoBehaviour
    {
        public Text title;
        
        public void Show(string n)
        {
            title.text = n;
            Debug.Log("화면표시..");
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            Debug.Log("숨김");
            gameObject.SetActive(false);
        }

    }
}
