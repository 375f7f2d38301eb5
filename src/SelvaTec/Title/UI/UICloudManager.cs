/*
 * A cloud save panel for the title scene. Save and load each hide BaseView, attach their
 * GameServiceManager handlers just before the request, and show a progress alert. The success and
 * error handlers release those handlers again and show a result alert whose callback,
 * MessageClose, reactivates BaseView. Load first asks for confirmation and starts the request
 * after a short delay. When the load succeeds, the decoded stage and player data are applied.
 * Show, and each completed save or load, also requests the last cloud save time for SaveTimeText.
 */
using UnityEngine;
using System.Collections;
using SelvaTec.Component;
using SelvaTec.Service;
using UnityEngine.UI;
using SelvaTec.Common;
using SelvaTec.Player;

namespace SelvaTec.Title.UI
{
    public class UICloudManager : MonoBehaviour
    {
        public UIButton SaveBtn;
        public UIButton LoadBtn;
        public UIButton CloseBtn;
        public Text SaveTimeText;

        public GameObject BaseView;

        // Use this for initialization
        private void Start()
        {
            // Button handlers are attached once, in Start, unlike the service handlers, which are
            // attached per request.
            SaveBtn.OnClickEvent += SaveBtn_OnClickEvent;
            LoadBtn.OnClickEvent += LoadBtn_OnClickEvent;
            CloseBtn.OnClickEvent += CloseBtn_OnClickEvent;
        }

        private void CloseBtn_OnClickEvent()
        {
            Hide();
        }

        private void LoadBtn_OnClickEvent()
        {
            CloudLoad();
        }

        private void SaveBtn_OnClickEvent()
        {
            CloudSave();
        }

        private void CloudSave()
        {
            // BaseView stays hidden until MessageClose runs after the result alert.
            BaseView.SetActive(false);

            GameServiceManager.Instance.OnSaveCompleteEvent += Instance_OnSaveCompleteEvent;
            GameServiceManager.Instance.OnSaveErrorEvent += Instance_OnSaveErrorEvent;

            Common.Data.CloudData cloudData = new Common.Data.CloudData();

            // The payload is whatever LoadData returns on a freshly created CloudData.
            GameServiceManager.Instance.SaveToCloud(CommonData.CLOUD_NAME, cloudData.LoadData());
            AlertManager.Instance.Progress(CommonLanguage.Instance.Message(CommonLanguage.WORD.TITLE_CLOUD_SAVING), false, null);
        }

        private void Instance_OnSaveErrorEvent()
        {
            // The save handlers are released in both the error and success paths, so each save
            // attaches them anew.
            GameServiceManager.Instance.ReleaseCloudSaveEvent();
            AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.TITLE_CLOUD_SAVE_ERROR), MessageClose);
        }

        private void Instance_OnSaveCompleteEvent()
        {
            GameServiceManager.Instance.ReleaseCloudSaveEvent();
            CloudSaveTimeCheck();
            AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.TITLE_CLOUD_SAVE_COMPLETE), MessageClose);
        }

        private void CloudLoad()
        {
            BaseView.SetActive(false);
            // Shows a title and an overwrite warning. The answer goes to CloudLoadConfirm.
            AlertManager.Instance.Confirm(CommonLanguage.Instance.Message(CommonLanguage.WORD.TITLE_CLOUD_LOAD), CommonLanguage.Instance.Message(CommonLanguage.WORD.TITLE_CLOUD_LOAD_OVERWRITE), CloudLoadConfirm);
        }

        private void CloudLoadConfirm(bool isConfirm)
        {
            if (isConfirm)
            {
                // Started by name, so the coroutine must keep the name CloudLoadProc.
                StartCoroutine("CloudLoadProc");
            }
            else
            {
                // On cancel, BaseView returns without any request being sent.
                BaseView.SetActive(true);
            }
        }

        private IEnumerator CloudLoadProc()
        {
            // The load starts 0.1 seconds after the confirmation instead of inside the confirm
            // callback.
            yield return new WaitForSeconds(0.1f);
            CloudLoadStart();
        }

        private void CloudLoadStart()
        {
            GameServiceManager.Instance.OnLoadCompleteEvent += Instance_OnLoadCompleteEvent;
            GameServiceManager.Instance.OnLoadErrorEvent += Instance_OnLoadErrorEvent;
            GameServiceManager.Instance.LoadFromCloud(CommonData.CLOUD_NAME);

            AlertManager.Instance.Progress(CommonLanguage.Instance.Message(CommonLanguage.WORD.TITLE_CLOUD_LOADING), false, null);
        }

        private void Instance_OnLoadErrorEvent()
        {
            AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.TITLE_CLOUD_LOAD_ERROR), MessageClose);
            GameServiceManager.Instance.ReleaseCloudLoadEvent();
        }

        private void Instance_OnLoadCompleteEvent(byte[] data)
        {
            Debug.Log("읽기 완료..");
            // Uses the same default-encoding decode and JsonUtility parse as TitleDirector's load
            // handler.
            string strData = System.Text.Encoding.Default.GetString(data);

            Common.Data.CloudData cloudData = JsonUtility.FromJson<Common.Data.CloudData>(strData);

            // 각 데이터 처리..
            CommonStage.Instance.UpdateData(cloudData.StageData);
            PlayerDataManager.Instance.UpdatePlayerData(cloudData.PlayerData);

            // The load handlers are released before the save time is refreshed and the result
            // alert is shown.
            GameServiceManager.Instance.ReleaseCloudLoadEvent();
            CloudSaveTimeCheck();
            AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.TITLE_CLOUD_LOAD_COMPLETE), MessageClose);
        }

        private void MessageClose(bool isConfirm)
        {
            BaseView.SetActive(true);
        }

        private void CloudSaveTimeCheck()
        {
            // SaveTimeText first shows a checking message. The time or failure handler then
            // replaces it.
            CommonLanguage.Instance.SetText(SaveTimeText, CommonLanguage.WORD.TITLE_CLOUD_LAST_TIME_CHECK);

            // These time handlers are attached on every call and released in both of their result
            // handlers.
            GameServiceManager.Instance.OnCloudSaveTimeLoadEvent += Instance_OnCloudSaveTimeLoadEvent;
            GameServiceManager.Instance.OnCloudSaveTimeLoadFailEvent += Instance_OnCloudSaveTimeLoadFailEvent;

            GameServiceManager.Instance.CloudSaveTime(CommonData.CLOUD_NAME);
        }

        private void Instance_OnCloudSaveTimeLoadFailEvent()
        {
            Debug.Log("불러오기 실패..");
            CommonLanguage.Instance.SetText(SaveTimeText, CommonLanguage.WORD.TITLE_CLOUD_LAST_TIME_CHECK_FAIL);

            GameServiceManager.Instance.ReleaseCloudTimeEvent();
        }

        private void Instance_OnCloudSaveTimeLoadEvent(string t)
        {
            // A null result or the literal string "(null)" shows the no-data message. Any other
            // string is shown as it came back.
            SaveTimeText.text = t == null || "(null)".Equals(t) ?  CommonLanguage.Instance.Message(CommonLanguage.WORD.TITLE_CLOUD_NO_DATA) : t;

            GameServiceManager.Instance.ReleaseCloudTimeEvent();
        }

        public void Show()
        {
            // The save time is requested before the panel is activated, so SaveTimeText already
            // shows the checking message when it appears.
            CloudSaveTimeCheck();

            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }
    }
}
