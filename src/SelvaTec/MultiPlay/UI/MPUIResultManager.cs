/*
 * Runs the end-of-race result screen. Init hides the lower rows and sizes the panel for the player
 * count and game type, SetRank fills race rows, and UpdateRPRank fills the point ranking shown in
 * friendly games. ShowRank, ShowFriendHost or ShowFriendClient then sets myRole, shows the panel
 * and starts a coroutine that reveals buttons after one second. The new-game button raises
 * OnNewGameEvent or OnRematchEvent by role, the lobby and friend buttons both raise OnRobbyEvent,
 * and a completed advert raises OnRewardEvent.
 */
namespace SelvaTec.MultiPlay.UI {
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using SelvaTec.Common;
    using SelvaTec.Common.Data;
    using SelvaTec.Component;
    using SelvaTec.MultiPlay.GameData;
    using SelvaTec.MultiPlay.UI.Component;

    public class MPUIResultManager : BaseMPUIManager {

        public delegate void MPUIResultManagerDelegate();
        public event MPUIResultManagerDelegate OnNewGameEvent;
        public event MPUIResultManagerDelegate OnRobbyEvent;
        public event MPUIResultManagerDelegate OnRematchEvent;
        public event MPUIResultManagerDelegate OnRewardEvent;

        public GameObject FriendRankView;
        public RectTransform FriendRankRect;
        public RectTransform resultBody;
        public ResultItem[] itemList;
        public RPResultItem[] RPItemList;

        public Text RaceResultTitleText;
        public Text RPResultTitleText;

        public UIButton newGameBtn;
        public Text NewGameText;
        public UIButton lobbyBtn;
        public UIButton friendBtn;

        public ADGoldRewardManager rewardManager;

        public Text message;


        /// <summary>
        /// NONE and F_CLIENT make the new-game button do nothing.
        /// </summary>
        private enum ROLE { NONE, RANK, F_HOST, F_CLIENT };
        private ROLE myRole = ROLE.NONE;

        private float rankViewHeight = 0f;
        public MPUIResultManager() {
        }

        /// <summary>
        /// Unity calls this once before the first frame, so button and advert handlers are attached
        /// only after the object is first enabled.
        /// </summary>
        private void Start() {
            this.newGameBtn.OnClickEvent += NewGameBtn_OnClickEvent;
            this.lobbyBtn.OnClickEvent += LobbyBtn_OnClickEvent;
            this.friendBtn.OnClickEvent += LobbyBtn_OnClickEvent;

            this.rewardManager.OnRewardEvent += RewardManager_OnRewardEvent;

        }

        /// <summary>
        /// A finished advert hides the reward panel and forwards the event; a failed one shows a
        /// not-ready alert and leaves the panel up.
        /// </summary>
        private void RewardManager_OnRewardEvent(bool isComplete) {
            if (isComplete) {
                this.rewardManager.Hide();
                if (this.OnRewardEvent != null) {
                    this.OnRewardEvent.Invoke();
                }
            }
            else {
                AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.ALERT_TITLE_MESSAGE), CommonLanguage.Instance.Message(CommonLanguage.WORD.COMMON_NOT_READY_AD), null);
            }
        }

        /// <summary>
        /// Rows from index 2 up are hidden; SetRank shows each row again when it fills it.
        /// </summary>
        public void Init(int playerCount) {
            for (int i = 0, iMax = this.itemList.Length; i < iMax; ++i) {
                GameObject go = this.itemList[i].gameObject;
                if (i >= 2) {
                    go.SetActive(false);
                }
            }
            this.setSize(playerCount);
        }

        /// <summary>
        /// baseSize is the body height: 640 for 2 players, 800 for 3, 950 otherwise. Friendly games
        /// also shift the body down by offsetY to make room for the point ranking view.
        /// </summary>
        private void setSize(int playerCount) {
            int baseSize = 950;
            switch (playerCount) {
                case 2:
                    baseSize = 640;
                    break;
                case 3:
                    baseSize = 800;
                    break;
            }
            float offsetY = 0f;

            if (CommonState.NetGameType == CommonNetData.GAME.FRIENDLY) {
                this.FriendRankRect.gameObject.SetActive(true);
                switch (playerCount) {
                    case 4:
                        offsetY = 280f;
                        break;
                    case 3:
                        offsetY = 205f;
                        break;
                    case 2:
                        offsetY = 126f;
                        break;
                }

                // Korean and any other language keep the bare lap number; English adds an ordinal
                // suffix, giving 1st, 2nd, 3rd and 4th.
                string msg = CommonState.LapCount + string.Empty;
                switch (CommonLanguage.Language) {
                    case CommonData.Language.KOR:
                        break;
                    case CommonData.Language.ENG:
                        switch (CommonState.LapCount) {
                            case 1:
                                msg = string.Format("{0}st", CommonState.LapCount);
                                break;
                            case 2:
                                msg = string.Format("{0}nd", CommonState.LapCount);
                                break;
                            case 3:
                                msg = string.Format("{0}rd", CommonState.LapCount);
                                break;
                            default:
                                msg = string.Format("{0}th", CommonState.LapCount);
                                break;
                        }

                        break;
                }

                CommonLanguage.Instance.SetText(this.RPResultTitleText, CommonLanguage.WORD.MULTI_RESULT_RP_ACCUMULATE_TITLE);
                // The localized title is a format string whose {0} receives the lap text.
                this.RaceResultTitleText.text = string.Format(CommonLanguage.Instance.Message(CommonLanguage.WORD.MULTI_RESULT_FRIEND_TITLE), msg);
                // The ranking view is 250 tall for up to two players and 385 otherwise, centred on
                // y 515: two players span 390 to 640, more span 322.5 to 707.5.
                float rankHeight = 385f;
                if(playerCount <= 2) {
                    rankHeight = 250f;
                }
                float centerY = rankHeight / 2f;
                this.FriendRankRect.offsetMin = new Vector2(this.FriendRankRect.offsetMin.x, 515f - centerY);
                this.FriendRankRect.offsetMax = new Vector2(this.FriendRankRect.offsetMax.x, 515f + centerY);

                // Only as many point rows as players are shown.
                for (int i = 0, iMax = this.RPItemList.Length; i < iMax; ++i) {
                    RPResultItem item = this.RPItemList[i];
                    if (i < playerCount) {
                        item.Show();
                    }
                    else {
                        item.Hide();
                    }
                }
            }
            else {
                this.FriendRankRect.gameObject.SetActive(false);
                CommonLanguage.Instance.SetText(this.RaceResultTitleText, CommonLanguage.WORD.MULTI_RESULT_RANK_TITLE);
            }

            // Example: a friendly game with 3 players gives baseSize 800 and offsetY 205, so the
            // body spans -605 to 195, still 800 tall. The halves are integer divisions, exact for
            // all three sizes.
            this.resultBody.offsetMin = new Vector2(this.resultBody.offsetMin.x, -baseSize / 2 - offsetY);
            this.resultBody.offsetMax = new Vector2(this.resultBody.offsetMax.x, baseSize / 2 - offsetY);
        }

        /// <summary>
        /// List order is the placing, index 0 first; entries beyond RPItemList are skipped, and
        /// each row gets the previous row so ties can share a rank.
        /// </summary>
        public void UpdateRPRank(List<RPResultData> list) {
            if (list != null) {
                RPResultItem prevItem = null;
                for (int i = 0, iMax = list.Count; i < iMax; ++i) {
                    RPResultData data = list[i];
                    if (i < this.RPItemList.Length) {
                        RPResultItem item = this.RPItemList[i];
                        this.SetRPItem(i, item, prevItem, data);
                        prevItem = item;
                    }
                }
            }
        }

        /// <summary>
        /// Rows 0, 1 and 2 get FIRST, SECOND and THIRD, and zero RP always gives NONE. A row whose
        /// RP equals the previous row's copies that row's rank, so ties chain: RP 10, 8, 8, 5 gives
        /// FIRST, SECOND, SECOND, NONE. Row 3 only gets a rank through such a tie.
        /// </summary>
        private void SetRPItem(int idx, RPResultItem cItem, RPResultItem oItem, RPResultData data) {
            CommonData.Rank rank = CommonData.Rank.NONE;
            switch (idx) {
                case 0:
                    if (data.RP != 0) {
                        rank = CommonData.Rank.FIRST;
                    }
                    break;
                case 1:
                    if (data.RP != 0) {
                        rank = CommonData.Rank.SECOND;
                        // 공동-1등.
                        if (oItem != null && oItem.RP == data.RP) {
                            rank = oItem.Rank;
                        }
                    }
                    break;
                case 2:
                    if (data.RP != 0) {
                        rank = CommonData.Rank.THIRD;
                        // 공동-2등.
                        if (oItem != null && oItem.RP == data.RP) {
                            rank = oItem.Rank;
                        }
                    }
                    break;
                case 3:
                    if (data.RP != 0) {
                        // 공동-3등.
                        if (oItem != null && oItem.RP == data.RP) {
                            rank = oItem.Rank;
                        }
                    }
                    break;
            }
            cItem.UpdateView(rank, data);
        }

        /// <summary>
        /// Shared by the lobby and friend buttons.
        /// </summary>
        private void LobbyBtn_OnClickEvent() {
            if (this.OnRobbyEvent != null) {
                this.OnRobbyEvent.Invoke();
            }
        }

        /// <summary>
        /// Only RANK and F_HOST react; the same button means a new match for ranked games and a
        /// rematch for a friendly host.
        /// </summary>
        private void NewGameBtn_OnClickEvent() {
            switch (this.myRole) {
                case ROLE.RANK:
                    if (this.OnNewGameEvent != null) {
                        this.OnNewGameEvent.Invoke();
                    }
                    break;
                case ROLE.F_HOST:
                    if (this.OnRematchEvent != null) {
                        this.OnRematchEvent.Invoke();
                    }
                    break;
            }
        }

        /// <summary>
        /// Rank doubles as the row index; ranks past the row count are ignored.
        /// </summary>
        public void SetRank(ResultData rd) {
            if (rd.Rank < this.itemList.Length) {
                ResultItem item = this.itemList[rd.Rank];
                item.SetData(rd);
                item.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Buttons and message are hidden at once and the coroutine brings back new-game and lobby
        /// a second later; the reward panel is left as it is.
        /// </summary>
        public void ShowRank() {
            this.myRole = ROLE.RANK;
            CommonLanguage.Instance.SetText(this.NewGameText, CommonLanguage.WORD.MULTI_RESULT_NEW_MATCH);

            this.newGameBtn.Hide();
            this.lobbyBtn.Hide();
            this.message.gameObject.SetActive(false);

            this.friendBtn.Hide();

            this.Show();

            // Started by name, so the coroutine method must keep this exact name.
            StartCoroutine("DisplayRankResultButton");
        }

        private IEnumerator DisplayRankResultButton() {
            // WaitForSeconds uses scaled time, so a time scale of zero holds the buttons back.
            yield return new WaitForSeconds(1f);
            this.newGameBtn.Show();
            this.lobbyBtn.Show();
            this.message.gameObject.SetActive(false);
            this.friendBtn.Hide();
        }

        /// <summary>
        /// A host alone gets only the friend button after the delay; with others present the
        /// new-game button is relabelled as rematch and shown with lobby.
        /// </summary>
        public void ShowFriendHost(int playerCount) {
            Debug.Log("친구게임 호스트입니다. / Player : " + playerCount);
            this.myRole = ROLE.F_HOST;
            this.rewardManager.Hide();
            this.Show();
            if (playerCount == 1) {
                StartCoroutine("FriendHostButtonPlayer1");
            }
            else {
                CommonLanguage.Instance.SetText(this.NewGameText, CommonLanguage.WORD.MULTI_RESULT_RE_MATCH);
                StartCoroutine("FriendHostButtonPlayers");
            }
        }

        /// <summary>
        /// Hides first so no button can be pressed during the one-second wait.
        /// </summary>
        private IEnumerator FriendHostButtonPlayer1() {
            this.newGameBtn.Hide();
            this.lobbyBtn.Hide();
            this.friendBtn.Hide();
            yield return new WaitForSeconds(1f);
            this.newGameBtn.Hide();
            this.lobbyBtn.Hide();
            this.friendBtn.Show();
        }

        private IEnumerator FriendHostButtonPlayers() {
            this.newGameBtn.Hide();
            this.lobbyBtn.Hide();
            this.message.gameObject.SetActive(false);
            this.friendBtn.Hide();
            yield return new WaitForSeconds(1f);

            this.newGameBtn.Show();
            this.lobbyBtn.Show();

            this.message.gameObject.SetActive(false);
            this.friendBtn.Hide();
        }


        /// <summary>
        /// The message text is set now but only made visible after the delay, alongside the friend
        /// button.
        /// </summary>
        public void ShowFriendClient(string msg) {
            this.myRole = ROLE.F_CLIENT;
            this.message.text = msg;
            this.rewardManager.Hide();
            this.Show();
            StartCoroutine("FriendClientButton");
        }

        private IEnumerator FriendClientButton() {
            this.newGameBtn.Hide();
            this.lobbyBtn.Hide();
            this.message.gameObject.SetActive(false);
            this.friendBtn.Hide();
            yield return new WaitForSeconds(1f);

            this.newGameBtn.Hide();
            this.lobbyBtn.Hide();
            this.message.gameObject.SetActive(true);
            this.friendBtn.Show();
        }


        /// <summary>
        /// Changes the text without changing whether it is shown.
        /// </summary>
        public void setMessage(string msg) {
            this.message.text = msg;
        }
    } // class end.
}
