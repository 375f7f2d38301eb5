/*
 * Base for multiplayer UI panels: Show and Hide switch the panel's GameObject on or off,
 * overridable by subclasses.
 */
namespace SelvaTec.MultiPlay.UI {
    using UnityEngine;

    public class BaseMPUIManager : MonoBehaviour {

        public BaseMPUIManager() {
        }

        public virtual void Show() {
            gameObject.SetActive(true);
        }

        public virtual void Hide() {
            gameObject.SetActive(false);
        }

    } // class end.
}
