/*
 * Keeps the roster of remote players as two lists, ids and per-player data, held at matching
 * indexes so one index names the same player in both. Init rebuilds the roster from an id list
 * without the local id, and AddPlayer appends later arrivals. DisconnectPlayer only flags an
 * entry, so indexes and TotalPlayerCount hold until DisconnectPlayerClear removes flagged entries.
 * CheckHost compares the local number with the lowest Number among connected entries, and the Set
 * methods update one entry found by id.
 */
namespace SelvaTec.MultiPlay.GameData {
    using System.Collections.Generic;
    using UnityEngine;
    using SelvaTec.MultiPlay.NetData;

    public class NetPlayer {

        /// <summary>
        /// Parallel to dataList: every add and remove touches both lists at the same index, and
        /// lookups by id go through this list.
        /// </summary>
        private List<string> idList;
        private List<NetPlayerData> dataList;

        public NetPlayer() {
            this.idList = new List<string>();
            this.dataList = new List<NetPlayerData>();
        }

        /// <summary>
        /// Clears both lists first, so nicks, numbers and host flags from an earlier session are
        /// dropped; a null ids leaves the roster empty. Example: myId "a" and ids [a, b, b, c] give
        /// the roster [b, c].
        /// </summary>
        public void Init(string myId, List<string> ids) {
            this.idList.Clear();
            this.dataList.Clear();
            if (ids != null) {
                for (int i = 0, iMax = ids.Count; i < iMax; ++i) {
                    string id = ids[i];
                    if (!myId.Equals(id) && !this.idList.Contains(id)) {
                        NetPlayerData npd = new NetPlayerData();
                        npd.ID = id;
                        Debug.Log("NetPlayer > " + id + " 추가");
                        this.idList.Add(id);
                        this.dataList.Add(npd);
                    }
                }
            }
        }

        public void DisconnectPlayerClear() {
            Debug.Log("접속끊긴 사용자 제거 합니다. : " + this.idList.Count);
            // Walks from the end so RemoveAt never shifts an entry the loop has not reached yet.
            for (int i = idList.Count - 1; i >= 0; --i) {
                string id = this.idList[i];
                NetPlayerData npd = this.dataList[i];
                Debug.Log("Disconnect : " + i + " / " + npd.Nick);
                if (npd.Disconnect) {
                    Debug.Log("접속끊긴 사용자 제거.." + npd.Nick);
                    this.idList.RemoveAt(i);
                    this.dataList.RemoveAt(i);
                } else {
                    Debug.Log("연결된 사용자.." + npd.Nick);
                }
            }
            Debug.Log("총 플레이어 / id : " + this.idList.Count + " / Data : " + this.dataList.Count);
        }

        /// <summary>
        /// Unlike Init, no check against the local id is made here; an id already present is
        /// ignored.
        /// </summary>
        public void AddPlayer(string id) {
            if (!this.idList.Contains(id)) {
                NetPlayerData npd = new NetPlayerData();
                npd.ID = id;
                this.idList.Add(id);
                this.dataList.Add(npd);
            }
        }

        // true : 호스트가 끊김.
        public bool DisconnectPlayer(string id) {
            // Marks the entry rather than removing it, so list positions stay stable; an unknown
            // id changes nothing and returns false.
            bool isDisconnectHost = false;
            int idx = this.idList.IndexOf(id);
            if (idx != -1) {
                NetPlayerData npd = this.dataList[idx];
                npd.Disconnect = true;
                isDisconnectHost = npd.IsHost;
                Debug.Log("끊김 : " + npd.Nick + " / " + npd.Disconnect);
            }
            return isDisconnectHost;
        }

        /// <summary>
        /// -1 means no candidate and is ignored; this only sets IsHost and never clears it on other
        /// entries.
        /// </summary>
        public void SetHost(int idx) {
            if (idx != -1) {
                NetPlayerData hostData = this.dataList[idx];
                hostData.IsHost = true;
            }
        }

        /// <summary>
        /// Disconnected entries are skipped, and the strict &lt; keeps the first of equal Numbers.
        /// Example: remote Numbers 2, 1 (disconnected), 3 with myNumber 0 give minNumber 2 at index
        /// 0, so the result is true and entry 0 is still marked host. With no connected remote,
        /// minNumber stays 999 and idx stays -1.
        /// </summary>
        public bool CheckHost(int myNumber) {
            bool isHost = false;
            int minNumber = 999;
            int idx = -1;
            for (int i = 0, iMax = this.idList.Count; i < iMax; ++i) {
                NetPlayerData npd = dataList[i];
                if (!npd.Disconnect && npd.Number < minNumber) {
                    minNumber = npd.Number;
                    idx = i;
                }
            }
            if (myNumber < minNumber) {
                isHost = true;
            }
            SetHost(idx);
            return isHost;
        }

        public void SetPlayerInfo(string id, NetData.ConnectData cd) {
            NetPlayerData npd = GetPlayerData(id);
            if (npd != null) {
                npd.Nick = cd.Nick;
                npd.CarModel = cd.CarModel;
                npd.Avatar = cd.AvatarPath;
            }
        }

        public void SetCarModel(string id, string model) {
            NetPlayerData npd = GetPlayerData(id);
            if (npd != null) {
                npd.CarModel = model;
            }
        }

        public void SetNick(string id, string nick) {
            NetPlayerData npd = GetPlayerData(id);
            if (npd != null) {
                npd.Nick = nick;
            }
        }

        public void SetAvatar(string id, string avatar) {
            NetPlayerData npd = GetPlayerData(id);
            if (npd != null) {
                npd.Avatar = avatar;
            }
        }

        public void SetNumber(string id, int number, bool isHost) {
            NetPlayerData npd = GetPlayerData(id);
            if (npd != null) {
                npd.Number = number;
                npd.IsHost = isHost;
            }
        }

        /// <summary>
        /// Counts connected remote entries plus one for the local player, who is not in the lists.
        /// Example: three entries with one disconnected give 3.
        /// </summary>
        public int PlayerCount {
            get {
                int count = 0;
                for (int i = 0, iMax = dataList.Count; i < iMax; ++i) {
                    NetPlayerData npd = dataList[i];
                    if (!npd.Disconnect) {
                        count++;
                    }
                }
                return count + 1;
            }
        }

        public int TotalPlayerCount {
            get {
                return dataList.Count + 1;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so adding or removing through it would break the
        /// alignment with idList.
        /// </summary>
        public List<NetPlayerData> GetPlayerDataList() {
            return this.dataList;
        }

        /// <summary>
        /// Returns null when the id is not in the roster; every Set method relies on that to ignore
        /// unknown ids.
        /// </summary>
        public NetPlayerData GetPlayerData(string id) {
            NetPlayerData npd = null;
            if (this.idList == null) {
                Debug.Log("아이디 정보 Null");
            }
            int idx = this.idList.IndexOf(id);
            if (idx != -1) {
                npd = dataList[idx];
            } else {
                Debug.Log("사용자 정보가 없음.?");
            }
            return npd;
        }

        public class NetPlayerData {
            public int Number { get; set; }
            public string ID { get; set; }
            public string Nick { get; set; }
            public string Avatar { get; set; }
            public string CarModel { get; set; }
            public bool IsHost { get; set; }
            public bool Disconnect { get; set; }
            public NetPlayerData() { }
        }
    } // class end.
}
