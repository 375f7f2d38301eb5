/*
 * Panel showing one status text; Show(msg) sets the text first, then activates the panel through
 * the base Show.
 */
namespace SelvaTec.MultiPlay.UI {
    using UnityEngine;
    using UnityEngine.UI;

    public class MPUIReadyManager : BaseMPUIManager {

        public Text message;

        public MPUIReadyManager() {
        }

        public void SetMessage(string msg) {
            this.message.text = msg;
        }

        public void Show(string msg) {
            this.SetMessage(msg);
            this.Show();
        }

    } // class end.
}
