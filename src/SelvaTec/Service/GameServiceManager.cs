/*
 * Wraps a single platform service object behind a lazily created singleton, so game code uses one
 * API for sign-in, game creation and joining, sending data, leaderboards, achievements and cloud
 * saves. The private constructor picks the service from the runtime platform and subscribes
 * private handlers to every service event; those handlers re-raise each one on this class's public
 * events. With no service, some calls raise OnNotSupportEvent and others do nothing or return
 * empty, false or null. Save and cloud time listeners are cleared after each result, while the
 * other events keep their listeners until a Release method clears them.
 */
using UnityEngine.SocialPlatforms;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using SelvaTec.Common;

namespace SelvaTec.Service
{
    public class GameServiceManager
    {

        public delegate void GSMDelegate();
        public delegate void GSMBoolDelegate(bool b);
        public delegate void GSMConnectingDelegate(float v);
        public delegate void GSMConnectedDelegate(bool b);

        public delegate void GSMReceivedDelegate(string s, byte[] buff);
        public delegate void GSMInvitationDelegate(string id1, string id2);
        public delegate void GSMDisconnectedDelegate(string[] playerList); 

        public delegate void GSMSaveDelegate();
        public delegate void GSMLoadDelegate(byte[] data);

        public delegate void GSMCloudSaveTimeDelegate(string t);

        /// <summary>
        /// Raised instead of the request when no platform service was created, by InitService,
        /// Signin, the CreateGame and CreateInvitationGame overloads and the SendData and
        /// SendReliableData methods; the other calls just do nothing.
        /// </summary>
        public event GSMDelegate OnNotSupportEvent;
        public event GSMDelegate OnSigninEvent;
        public event GSMDelegate OnCreateGameEvent;
        public event GSMDelegate OnDisconnectEvent; 
        public event GSMDelegate OnGameCancelEvent;
        public event GSMDelegate OnLeftEvent;
        
        public event GSMInvitationDelegate OnInvitationEvent;
        public event GSMInvitationDelegate OnInviteNotiEvent; 
        public event GSMDisconnectedDelegate OnDisconnectedPlayerEvent;

        public event GSMBoolDelegate OnSigninCompleteEvent;

        public event GSMConnectingDelegate OnConnectingEvent;
        public event GSMConnectedDelegate OnConnectedEvent;

        public event GSMReceivedDelegate OnReceivedDataEvent;

        public event GSMSaveDelegate OnSaveCompleteEvent;
        public event GSMDelegate OnSaveErrorEvent;

        public event GSMLoadDelegate OnLoadCompleteEvent;
        public event GSMDelegate OnLoadErrorEvent;

        public event GSMCloudSaveTimeDelegate OnCloudSaveTimeLoadEvent;
        public event GSMSaveDelegate OnCloudSaveTimeLoadFailEvent;

        #region Service Callback Event
        private void Service_OnCloudSaveTimeFailEvent()
        {
            if (OnCloudSaveTimeLoadFailEvent != null)
                OnCloudSaveTimeLoadFailEvent();

            // One-shot: every subscriber of both outcomes is dropped after the first result, so
            // callers must re-subscribe before each CloudSaveTime request.
            OnCloudSaveTimeLoadFailEvent = null;
            OnCloudSaveTimeLoadEvent = null;
        }

        private void Service_OnCloudSaveTimeEvent(string t)
        {
            if (OnCloudSaveTimeLoadEvent != null)
                OnCloudSaveTimeLoadEvent(t);

            OnCloudSaveTimeLoadEvent = null;
            OnCloudSaveTimeLoadFailEvent = null;
        }

        private void Service_OnLeftEvent()
        {
            Debug.LogFormat("GameServiceManager : OnLeftEvent");

            if (OnLeftEvent != null)
                OnLeftEvent();
        }

        /// <summary>
        /// One invitation reaches two separate lists. ReleaseEvent clears OnInvitationEvent but
        /// leaves OnInviteNotiEvent, which only ReleaseInviteNotiEvent clears, so a notification
        /// listener can outlive the other handlers.
        /// </summary>
        private void Service_OnInvitationEvent(string id, string id2)
        {
            if (OnInvitationEvent != null)
                OnInvitationEvent(id, id2);

            if(OnInviteNotiEvent != null)
                OnInviteNotiEvent(id, id2);
        }

        /// <summary>
        /// Unlike the save and cloud time handlers, the load handlers keep their listeners after a
        /// result; ReleaseCloudLoadEvent is the only method that clears them.
        /// </summary>
        private void Service_OnLoadErrorEvent()
        {
            if (OnLoadErrorEvent != null)
                OnLoadErrorEvent();
        }

        private void Service_OnLoadCompleteEvent(byte[] data)
        {
            if (OnLoadCompleteEvent != null)
                OnLoadCompleteEvent(data);
        }

        private void Service_OnSaveErrorEvent()
        {
            if (OnSaveErrorEvent != null)
                OnSaveErrorEvent();
            // Save error and save complete each clear both lists, so no handler of either outcome
            // outlives the save it was subscribed for.
            OnSaveErrorEvent = null;
            OnSaveCompleteEvent = null;
        }

        private void Service_OnSaveCompleteEvent()
        {
            if (OnSaveCompleteEvent != null)
                OnSaveCompleteEvent();
            OnSaveCompleteEvent = null;
            OnSaveErrorEvent = null;
        }

        private void Service_OnGameCancelEvent()
        {
            if (OnGameCancelEvent != null)
                OnGameCancelEvent();
        }

        private void Service_OnSigninCompleteEvent(bool b)
        {
            if (OnSigninCompleteEvent != null)
                OnSigninCompleteEvent(b);            
        }

        private void Service_OnSigninEvent()
        {
            if(OnSigninEvent != null)
                OnSigninEvent();
        }

        private void Service_OnDisconnectedPlayerEvent(string[] playerList)
        {
            if(OnDisconnectedPlayerEvent != null)
                OnDisconnectedPlayerEvent(playerList);
        }

        private void Service_OnDisconnectEvent()
        {
            if(OnDisconnectEvent != null)
                OnDisconnectEvent();
        }

        private void Service_OnReceivedDataEvent(string s, byte[] buff)
        {
            if(OnReceivedDataEvent != null)
                OnReceivedDataEvent(s, buff);
        }

        private void Service_OnConnectedEvent(bool b)
        {
            if(OnConnectedEvent != null)
                OnConnectedEvent(b);
        }

        private void Service_OnConnectingEvent(float v)
        {
            if(OnConnectingEvent != null)
                OnConnectingEvent(v);
        }

        private void Service_OnCreateGameEvent()
        {
            if(OnCreateGameEvent != null)
                OnCreateGameEvent();
        }
        #endregion

        /// <summary>
        /// Sole instance, created on the first read of Instance.
        /// </summary>
        private static GameServiceManager manager;

        /// <summary>
        /// Null on platforms other than Android and iPhone, such as the editor; the methods that
        /// forward to it check it first.
        /// </summary>
        private ServiceBase service;

        /// <summary>
        /// Private so Instance is the only way to build one, which means the event hookup below
        /// happens once for the singleton.
        /// </summary>
        private GameServiceManager()
        {
            switch (UnityEngine.Application.platform)
            {
                case RuntimePlatform.Android:
                    service = new AndroidService();
                    break;
                case RuntimePlatform.IPhonePlayer:
                    service = new iOSService();
                    break;
            }

            // Each service event is routed to a private handler that re-raises it on the matching
            // public event, so listeners can subscribe here rather than on the service.
            if (service != null)
            {
                service.OnSigninEvent += Service_OnSigninEvent;
                service.OnSigninCompleteEvent += Service_OnSigninCompleteEvent;
                service.OnCreateGameEvent += Service_OnCreateGameEvent;
                service.OnConnectingEvent += Service_OnConnectingEvent;
                service.OnConnectedEvent += Service_OnConnectedEvent;
                service.OnGameCancelEvent += Service_OnGameCancelEvent;
                service.OnReceivedDataEvent += Service_OnReceivedDataEvent;
                service.OnDisconnectEvent += Service_OnDisconnectEvent;
                service.OnDisconnectedPlayerEvent += Service_OnDisconnectedPlayerEvent;

                service.OnSaveCompleteEvent += Service_OnSaveCompleteEvent;
                service.OnSaveErrorEvent += Service_OnSaveErrorEvent;
                service.OnLoadCompleteEvent += Service_OnLoadCompleteEvent;
                service.OnLoadErrorEvent += Service_OnLoadErrorEvent;
                service.OnInvitationEvent += Service_OnInvitationEvent;

                service.OnLeftEvent += Service_OnLeftEvent;

                service.OnCloudSaveTimeEvent += Service_OnCloudSaveTimeEvent;
                service.OnCloudSaveTimeFailEvent += Service_OnCloudSaveTimeFailEvent;
            }
        }

        /// <summary>
        /// Creates the manager on first access, which is also when the service is chosen from
        /// Application.platform.
        /// </summary>
        public static GameServiceManager Instance
        {
            get
            {
                if(manager == null)
                    manager = new GameServiceManager();
                return manager;
            }
        }

        /// <summary>
        /// Initializes the service and then starts sign-in at once, so sign-in events can fire from
        /// this call; with no service it raises OnNotSupportEvent instead.
        /// </summary>
        public void InitService()
        {
            if (service != null)
            {
                service.InitService();
                service.Signin();
            }
            else
            {
                if (OnNotSupportEvent != null)
                    OnNotSupportEvent();
            }
        }

        public void Signin()
        {
            if (service != null)
                service.Signin();
            else
            {
                if (OnNotSupportEvent != null)
                    OnNotSupportEvent();
            }
        }

        /// <summary>
        /// Nick, ID and Avatar come from the service and fall back to an empty string without one;
        /// on iOS the adapter's defaults also return empty strings.
        /// </summary>
        public string Nick
        {
            get
            {
                string name = string.Empty;
                if (service != null)
                    name = service.MyNick();

                return name;
            }
        }

        /// <summary>
        /// Unlike Nick, this reads Unity's Social local user directly and ignores the service,
        /// giving the user name only once authenticated and an empty string before.
        /// </summary>
        public string GameID
        {
            get
            {
                string n = string.Empty;

                if (Social.localUser.authenticated)
                    n = Social.localUser.userName;

                return n;
            }
        }

        public string ID
        {
            get
            {
                string id = string.Empty;
                if (service != null)
                    id = service.MyID();

                return id;
            }
        }

        public string Avatar
        {
            get
            {
                string avatar = string.Empty;
                if (service != null)
                    avatar = service.MyAvatar();

                return avatar;
            }
        }

        /// <summary>
        /// Null when no service exists, and also null from the iOS adapter, so callers must check
        /// before iterating.
        /// </summary>
        public List<string> PlayerList
        {
            get
            {
                List<string> playerList = null;
                if (service != null)
                    playerList = service.PlayerIDs();

                return playerList;
            }
        }

        /// <summary>
        /// The service receives the player count minus one: player 2 is passed as 1. The argument
        /// is a uint, so callers pass at least 1. When not authenticated the request is dropped and
        /// sign-in starts instead; CreateGame has to be called again after OnSigninCompleteEvent
        /// reports success.
        /// </summary>
        public void CreateGame(uint player, uint gameType, bool withUI = false)
        {
            if (service != null)
            {
                if(Social.localUser.authenticated)
                    service.CreateGame((player - 1), gameType, withUI);
                else
                {
                    Signin();
                }
            }
            else
            {
                if (OnNotSupportEvent != null)
                    OnNotSupportEvent();
            }
        }

        /// <summary>
        /// Both bounds shift the same way: minPlayer 2 and maxPlayer 4 reach the service as 1 and
        /// 3.
        /// </summary>
        public void CreateGame(uint minPlayer, uint maxPlayer, uint gameType, bool withUI = false)
        {
            if (service != null)
            {
                if (Social.localUser.authenticated)
                    service.CreateGame((minPlayer - 1), (maxPlayer - 1), gameType, withUI);
                else
                {
                    Signin();
                }
            }
            else
            {
                if (OnNotSupportEvent != null)
                    OnNotSupportEvent();
            }
        }

        /// <summary>
        /// Same authentication gate and minus-one conversion as CreateGame, forwarded to the
        /// service's invitation variant.
        /// </summary>
        public void CreateInvitationGame(uint player, uint gameType, bool withUI = false)
        {
            if (service != null)
            {
                if (Social.localUser.authenticated)
                    service.CreateInvitationGame((player - 1), gameType, withUI);
                else
                {
                    Signin();
                }
            }
            else
            {
                if (OnNotSupportEvent != null)
                    OnNotSupportEvent();
            }
        }

        public void CreateInvitationGame(uint minPlayer, uint maxPlayer, uint gameType, bool withUI = false)
        {
            if (service != null)
            {
                if (Social.localUser.authenticated)
                    service.CreateInvitationGame((minPlayer - 1), (maxPlayer - 1), gameType, withUI);
                else
                {
                    Signin();
                }
            }
            else
            {
                if (OnNotSupportEvent != null)
                    OnNotSupportEvent();
            }
        }

        /// <summary>
        /// JoinGame, Leave, IsConnected and HasInvitation never raise OnNotSupportEvent; without a
        /// service they do nothing or return false.
        /// </summary>
        public void JoinGame()
        {
            if (service != null)
                service.JoinGame();
        }

        public void Leave()
        {
            if(service != null)
                service.Leave();
        }

        public bool IsConnected()
        {            
            bool b = false;
            if(service != null)
                b = service.IsConnected();
            
            return b;
        }

        public bool HasInvitation()
        {
            bool b = false;
            if (service != null)
                b = service.HasInvitation();

            return b;
        }

        /// <summary>
        /// The string becomes bytes through Encoding.Default, so the receiving side must decode
        /// with the same encoding for the text to survive. Returns false without a service and the
        /// service's own result otherwise.
        /// </summary>
        public bool SendData(string message)
        {
            bool b = false;
            if (service != null)
            {                
                b = service.SendData(Encoding.Default.GetBytes(message));                
            }
            else
            {
                if (OnNotSupportEvent != null)
                    OnNotSupportEvent();
            }
            return b;
        }


        /// <summary>
        /// The object is handed to the service as is, along with T; turning it into bytes is left
        /// to the service implementation.
        /// </summary>
        public bool SendData<T>(object data)
        {
            bool b = false;
            if (service != null)
            {
                b = service.SendData<T>(data);
            }
            else
            {
                if (OnNotSupportEvent != null)
                    OnNotSupportEvent();
            }
            return b;
        }

        /// <summary>
        /// Same encoding and not-supported handling as SendData, routed to the service's reliable
        /// send.
        /// </summary>
        public bool SendReliableData(string message)
        {
            bool b = false;
            if (service != null)
            {
               b = service.SendReliableData(Encoding.Default.GetBytes(message));
            }
            else
            {
                if (OnNotSupportEvent != null)
                    OnNotSupportEvent();
            }
            return b;
        }

        public bool SendReliableData<T>(object data)
        {
            bool b = false;
            if (service != null)
            {           
                b = service.SendReliableData<T>(data);
            }
            else
            {
                if (OnNotSupportEvent != null)
                    OnNotSupportEvent();
            }
            return b;
        }
                
        /// <summary>
        /// Leaderboard, achievement and UI calls do nothing without a service and do not check
        /// authentication here.
        /// </summary>
        public void UpdateLeaderBoard(CommonData.LEADERBOARD board, int score)
        {
            if (service != null)
                service.UpdateLeaderBoard(board, score);
        }

        public void UpdateAchievement(CommonData.ACHIEVEMENT achievement)
        {
            if (service != null)
                service.UpdateAchievement(achievement);
        }

        public void ShowLeaderBoard()
        {
            if (service != null)
                service.ShowLeaderBoard();
        }

        public void ShowAchievement()
        {
            if (service != null)
                service.ShowAchievement();
        }

        public void ShowCloudSave()
        {
            if (service != null)
                service.ShowCloudSave();
        }

        /// <summary>
        /// Needs an authenticated Social local user and a service. Otherwise nothing is sent and
        /// neither save event fires, so listeners added for this save stay registered until the
        /// next save result or ReleaseCloudSaveEvent.
        /// </summary>
        public void SaveToCloud(string fileName, byte[] buff)
        {
            if (Social.localUser.authenticated)
                if (service != null)
                    service.SaveToCloud(fileName, buff);
        }

        /// <summary>
        /// Same gating as SaveToCloud; when the call is skipped, no load event fires.
        /// </summary>
        public void LoadFromCloud(string fileName)
        {
            if (Social.localUser.authenticated)
            {
                if (service != null)
                    service.LoadFromCloud(fileName);
            }
        }

        /// <summary>
        /// Listeners must be added before each request because the result handlers clear them. When
        /// not authenticated nothing is requested and no time event fires.
        /// </summary>
        public void CloudSaveTime(string fileName)
        {
            if (Social.localUser.authenticated)
            {
                if (service != null)
                    service.CloudSaveTime(fileName);
            }
        }
                

        /// <summary>
        /// Clears the general listeners, including the cloud time ones. It leaves OnInviteNotiEvent
        /// and the save and load events, which have their own release methods.
        /// </summary>
        public void ReleaseEvent()
        {
            OnNotSupportEvent = null;
            OnSigninEvent = null;
            OnCreateGameEvent = null;
            OnDisconnectEvent = null;
            OnDisconnectedPlayerEvent = null;
            OnSigninCompleteEvent = null;
            OnConnectingEvent = null;
            OnConnectedEvent = null;
            OnReceivedDataEvent = null;
            OnGameCancelEvent = null;
            OnInvitationEvent = null;
            OnLeftEvent = null;

            OnCloudSaveTimeLoadEvent = null;
            OnCloudSaveTimeLoadFailEvent = null;
        }

        public void ReleaseInviteNotiEvent()
        {
            OnInviteNotiEvent = null;
        }

        public void ReleaseCloudTimeEvent()
        {
            OnCloudSaveTimeLoadEvent = null;
            OnCloudSaveTimeLoadFailEvent = null;
        }

        /// <summary>
        /// Clears save listeners without waiting for a result; the save handlers otherwise clear
        /// them only when the service reports one.
        /// </summary>
        public void ReleaseCloudSaveEvent()
        {
            OnSaveCompleteEvent = null;
            OnSaveErrorEvent = null;
        }

        public void ReleaseCloudLoadEvent()
        {
            OnLoadCompleteEvent = null;
            OnLoadErrorEvent = null;
        }



    }
}
