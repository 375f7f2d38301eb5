namespace SelvaTec.Component
{
    using UnityEngine;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// Fades in, loads the scene from the animation event, and fades out when UnLoad is called.
    /// </summary>
    public class StageLoaderManager : MonoBehaviour
    {
        public Animator ani;

        private string sceneName;

        public void Load(string scene)
        {

            Debug.Log("로딩.. : "+scene);
            gameObject.SetActive(true);
            sceneName = scene;
            ani.Play("LoadCarFadeIn");
        }

        public void UnLoad()
        {
            gameObject.SetActive(true);
            ani.Play("LoadCarFadeOut");
        }

        /// <summary>
        /// Called by an animation event at the end of the fade-in; sceneName must already be set by
        /// Load.
        /// </summary>
        public void OnFadeInComplete()
        {
            SceneManager.LoadScene(sceneName);
        }

        public void OnFadeOutComplete()
        {
            gameObject.SetActive(false);
        }
    }
}
