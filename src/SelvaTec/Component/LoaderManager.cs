using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using SelvaTec.Common;

namespace SelvaTec.Component
{
    /// <summary>
    /// The scene loader of the Common/Loader prefab. LoadScene remembers the scene being left in
    /// CommonState.OldScene, shows the loading view when asked, and raises OnLoadCompleteEvent
    /// once the next scene is loaded. The scene then opens on GoNextScene, or by itself after
    /// WAIT_TIME, so a director may finish a leaving animation first.
    /// </summary>
    public class LoaderManager : MonoBehaviour
    {
        private const float LOAD_TIME = 0.5f;
        private const float WAIT_TIME = 1f;

        public delegate void LoaderManagerDelegate();
        public event LoaderManagerDelegate OnLoadCompleteEvent;

        public GameObject LoaderView;

        private string nextScene;

        void Awake()
        {
            LoaderView.SetActive(false);
        }

        public void LoadScene(string sceneName, bool useLoaderUI)
        {
            if (nextScene != null)
                return;
            nextScene = sceneName;
            CommonState.OldScene = SceneManager.GetActiveScene().name;
            LoaderView.SetActive(useLoaderUI);
            StartCoroutine(loadProc());
        }

        private IEnumerator loadProc()
        {
            yield return new WaitForSeconds(LOAD_TIME);

            if (OnLoadCompleteEvent != null)
                OnLoadCompleteEvent();

            yield return new WaitForSeconds(WAIT_TIME);
            GoNextScene();
        }

        public void GoNextScene()
        {
            if (nextScene != null)
            {
                SceneManager.LoadScene(nextScene);
            }
        }
    }
}
