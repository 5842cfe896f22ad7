/*
 * Owns the shared SmartFox client and turns its events into plain C# callbacks that classes such
 * as LoginController subscribe to. Awake keeps a single instance alive across scenes and builds
 * the connection config. InitSmartFox creates the client and wires its listeners, Connect starts a
 * connection, and FixedUpdate pumps queued events so the handlers run on Unity's main thread. A
 * failed or lost connection arms one delayed automatic reconnect, driven by Update; a successful
 * connect resets the retry count. Login, room joins and extension commands go out through the Send
 * helpers, and extension replies come back through onExtensionResponse.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using UnityEngine;
using Sfs2X;
using Sfs2X.Logging;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Util;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Entities.Variables;

namespace Aptitude
{
    public class SFSConnect : MonoBehaviour
    {
        /// <summary>
        /// With a limit of 2 the failure counter allows exactly one automatic retry. The first
        /// failure makes it 1, which is below 2, so a retry is armed; the second makes it 2 and
        /// onConnection(false) is reported.
        /// </summary>
        private static int MAX_RETRY_ATTEMPTS = 2;
        /// <summary>
        /// The number of one-second ticks Update counts before retrying, so the wait is about 3
        /// seconds.
        /// </summary>
        private static int RECONNECT_WAIT_TIME = 3;

        // The server's address; the GAMES_SERVER_HOST setting points it at another machine.
        public static readonly string defaultHost = Environment.GetEnvironmentVariable("GAMES_SERVER_HOST") ?? "203.0.113.10";
        // defines Instance of type SFSConnect for SFSConnect Singleton Class
        private static SFSConnect mInstance;
        private string defaultZone = "NPL";
        private int defaultTcpPort = 9937;
        /// <summary>
        /// Static, so IsInitialized and IsConnected can be read without an instance.
        /// </summary>
        private static SmartFox sfs;
        // defines callbacks to be called on events
        public Action<string> onError;
        public Action<string, string> onLoginError;
        public Action<string> onRoomJoined;
        public Action onLoginSuccess;
        public Action onLogout;
        public Action<string, string, string> onLobbyDataRecieved;
        public Action onUDPInitSuccess;
        public Action<string> onUDPInitFailure;

        public Action<bool> onConnection;
        public Action<string> onConnectionLost;
        public Action<string> onConStatusUpdate;
        /// <summary>
        /// Receives every extension reply as a command name and payload; subscribers filter on cmd.
        /// </summary>
        public Action<string, ISFSObject> onExtensionResponse;
        /// <summary>
        /// Receives the lagValue from the lag monitor that OnLogin enables.
        /// </summary>
        public Action<int> onPingPong;
        public Action onUserLeaveRoom;

        ConfigData cfg;
        /// <summary>
        /// Counts consecutive failed or lost connections; a successful connect resets it to 0.
        /// </summary>
        int noOfRetryAttempts = 0;
        int reconnectCounter = 0;
        /// <summary>
        /// Set when a retry is armed. Update counts down only while it is true, and clears it when
        /// the retry begins.
        /// </summary>
        bool canAttempt = false;
        double conAttemptStartTime;
        double conAttemptEndTime;
        bool slowInternetConnectivity = false;
        /// <summary>
        /// Seconds left in the current one-second tick of the retry countdown.
        /// </summary>
        float timeLeft = 1;

        void Awake()
        {
            // At start of game if mInstance has not been set, automatically set it by using keyword this
            if (mInstance == null)
            {
                // DontDestroyOnLoad keeps this instance, its client and its subscribers through
                // scene loads and unloads.
                mInstance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (mInstance != this)
            {
               
                // A second SFSConnect destroys itself and returns before touching the config, so
                // the first instance keeps its client.
                Destroy(gameObject);
                return;
            }
            cfg = new ConfigData();
            cfg.Host = defaultHost;
            cfg.Port = defaultTcpPort;
            cfg.Zone = defaultZone;
            cfg.Debug = false;
            cfg.UseBlueBox = false;

            // Registers the client-side message for each login error code; OnLoginError passes the
            // resulting errorMessage on, and LoginController reacts specially to 204, 206 and 207.
            SFSErrorCodes.SetErrorMessage(200, "Empty username or password..");
            SFSErrorCodes.SetErrorMessage(201, "Incorrect pasword");
            SFSErrorCodes.SetErrorMessage(202, "Invalid Username");
            SFSErrorCodes.SetErrorMessage(203, "User already logged In");
            SFSErrorCodes.SetErrorMessage(204, "Please upgrade to the latest version to continue playing Triple Chance.");
            SFSErrorCodes.SetErrorMessage(206, "Please Contact Office");
            SFSErrorCodes.SetErrorMessage(207, "Network Error");
        }

        // propety to get instance, for instance to be accessed publicly
        public static SFSConnect Instance
        {
            get
            {
                return mInstance;
            }
        }

        public void InitSmartFox()
        {
            // The old client loses all its listeners before it is dropped, so it can no longer
            // deliver events into these handlers.
            if (sfs != null)
            {
                sfs.RemoveAllEventListeners();
                sfs = null;
            }
            // ThreadSafeMode queues events until ProcessEvents is called, which FixedUpdate does.
            sfs = new SmartFox
            {
                ThreadSafeMode = true,
            };
            sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
            sfs.AddEventListener(SFSEvent.PING_PONG, OnPingPong);

            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
            sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
            sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
            sfs.AddEventListener(SFSEvent.LOGOUT, OnLogout);
            sfs.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnRoomJoinError);
            sfs.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVarUpdate);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
            sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserLeaveRoom);
        }
        public void OnPingPong(BaseEvent evt)
        {
            if (onPingPong != null)
            {
                // lagValue is cast to int; nothing happens when there are no subscribers.
                onPingPong((int)evt.Params["lagValue"]);
            }
        }


        public void Connect()
        {
            // Records the start time so OnConnection can measure how long the connect took.
            conAttemptStartTime = Time.time;
            sfs.Connect(cfg);
        }

        /*****************************************************
		 * Monobehaviour methods
		 *****************************************************/
        void Update()
        {
            // Retry countdown: it runs while a client exists, is neither connected nor connecting,
            // and a retry is armed. timeLeft drops by the frame time, and each time it goes below
            // zero one tick is counted. On the third tick canAttempt is cleared, which stops the
            // countdown, and then the client is rebuilt and Connect runs.
            if (IsInitialized && !sfs.IsConnected && !sfs.IsConnecting && canAttempt)
            {
                timeLeft -= Time.deltaTime;
                if (timeLeft < 0)
                {
                    timeLeft = 1;
                    reconnectCounter++;
                    if (reconnectCounter == RECONNECT_WAIT_TIME)
                    {
                        reconnectCounter = 0;
                        canAttempt = false;
                        InitSmartFox();
                        Connect();
                    }
                }
            }
        }

        void FixedUpdate()
        {
            if (sfs != null)
            {
                // Dispatches queued SmartFox events at the fixed timestep rather than once per
                // rendered frame.
                sfs.ProcessEvents();
            }
        }

        /*****************************************************
		 * Event Handler
		 *****************************************************/
        private void OnRoomJoinError(BaseEvent evt)
        {
            // Reported through the generic onError, which LoginController shows in its message
            // box.
            if (onError != null)
            {
                onError("Room join failed: " + (string)evt.Params["errorMessage"]);
            }
        }

        private void OnRoomJoin(BaseEvent evt)
        {
            // Every join restarts the 120-second keep-alive, and cancelling first stops a second
            // repeating invoke from stacking up. The method is named by string, so renaming
            // SendNeverExpireSessionRequest stops the keep-alive without a compile error.
            CancelInvoke("SendNeverExpireSessionRequest");
            InvokeRepeating("SendNeverExpireSessionRequest", 120.0f, 120.0f);

            Debug.Log("OnRoomJoin Success");
            Room room = (Room)evt.Params["room"];
            // Game rooms go to onRoomJoined with the room name. Any other room raises
            // onUDPInitSuccess, and both branches below do this whether or not UDP has been
            // initialised.
            if (room.IsGame)
            {

                if (onRoomJoined != null)
                {
                    onRoomJoined(room.Name);
                }
            }
            else
            {
                if (!sfs.UdpInited)
                {
                    if (onUDPInitSuccess != null)
                    {
                        onUDPInitSuccess();
                    }
                }
                else
                {
                    // notify game already started / udp inited successfully
                    if (onUDPInitSuccess != null)
                    {
                        onUDPInitSuccess();
                    }
                }
            }
        }

        private void OnLogin(BaseEvent evt)
        {
            Debug.Log("OnLogin Success");
            if (onLoginSuccess != null)
            {
                onLoginSuccess();
            }
            // Starts the lag monitor after the subscribers have run, with a 10-second interval;
            // its events feed OnPingPong.
            sfs.EnableLagMonitor(true, 10);
        }

        private void OnLogout(BaseEvent evt)
        {
            if (onLogout != null)
            {
                onLogout();
            }
        }

        /// <summary>
        /// Collects the name, rooms and balance user variables as strings. Any variable that is
        /// absent stays an empty string, and all three are passed on even if none was found.
        /// </summary>
        private void OnUserVarUpdate(BaseEvent evt)
        {
            string username = string.Empty;
            string balance = string.Empty;
            string rooms = string.Empty;
            SFSUser user = (SFSUser)evt.Params["user"];
            List<UserVariable> variables = user.GetVariables();
            foreach (UserVariable ur in variables)
            {
                if (ur.Name == "name")
                {
                    username = ur.GetStringValue();
                }
                if (ur.Name == "rooms")
                {
                    rooms = ur.GetStringValue();

                }
                if (ur.Name == "balance")
                {
                    balance = ur.GetStringValue();
                }

            }
            // user variable update received
            if (onLobbyDataRecieved != null)
            {
                onLobbyDataRecieved(username, balance, rooms);
            }
        }

        private void OnLoginError(BaseEvent evt)
        {
            if (onLoginError != null)
            {
                // The error code is turned into text here, and the subscriber parses it back to an
                // integer.
                string erCode = evt.Params["errorCode"].ToString();
                onLoginError((string)evt.Params["errorMessage"], erCode);
            }
        }

        private void OnConnectionLost(BaseEvent evt)
        {
            Debug.Log("OnConnectionLost");
            // Counts the loss toward the retry limit. After a successful connect the counter is 0,
            // so a first loss makes it 1 and arms a retry that Update starts about 3 seconds
            // later.
            noOfRetryAttempts++;
            if (noOfRetryAttempts < MAX_RETRY_ATTEMPTS)
            {
                canAttempt = true;
            }
            // Resetting timeLeft gives the countdown a full first tick.
            timeLeft = 1;
            string reason = (string)evt.Params["reason"];

            if (onConnectionLost != null)
            {
                onConnectionLost("Connection was lost; reason is: " + reason);
            }
        }

        private void OnConnection(BaseEvent evt)
        {
            conAttemptEndTime = Time.time;

            // Success clears the failure count and any pending retry. The connection is marked
            // slow when it took 8 seconds or more: a start at 10.0 and an event at 18.5 gives 8.5,
            // so it counts as slow.
            if ((bool)evt.Params["success"])
            {
                noOfRetryAttempts = 0;
                canAttempt = false;
                if ((conAttemptEndTime - conAttemptStartTime) >= 8) {
                    slowInternetConnectivity = true;
                }
                if (onConnection != null)
                {
                    onConnection(true);
                }
            }
            else
            {
                // A failure either arms one retry and shows the retry panel or, once the count
                // reaches MAX_RETRY_ATTEMPTS, reports false so LoginController shows the network
                // error panel.
                timeLeft = 1;
                noOfRetryAttempts++;
                if (noOfRetryAttempts < MAX_RETRY_ATTEMPTS)
                {
                    UIManager.Instance.retryConPanel.SetActive(true);
                    canAttempt = true;
                }
                else
                {
                    if (onConnection != null)
                    {
                        onConnection(false);
                    }
                }
            }
        }

        private void OnExtensionResponse(BaseEvent evt)
        {
            string cmd = (string)evt.Params["cmd"];
            // The payload is cast to SFSObject and handed on as ISFSObject together with the
            // command name.
            ISFSObject dataObj = (SFSObject)evt.Params["params"];
            if (onExtensionResponse != null)
            {
                onExtensionResponse(cmd, dataObj);
            }
        }

        private void OnUserLeaveRoom(BaseEvent evt)
        {
            /*
             * user=User - Player who is no longer in the Room
             * room=Room - The Room that has been left
            */
            Room room = (Room)evt.Params["room"];
            User user = (User)evt.Params["user"];
            // Only the local user's exit from a game room is reported. Other players leaving, or
            // the local user leaving a non-game room, raise nothing.
            if (room.IsGame && user.IsItMe)
            {
                if (onUserLeaveRoom != null)
                {
                    onUserLeaveRoom();
                }
            }


        }


        public static bool IsInitialized
        {
            // True once InitSmartFox has created a client, and still true after a disconnect.
            get { return sfs != null; }
        }

        public static bool IsConnected
        {
            get { return sfs != null && sfs.IsConnected; }
        }

        /// <summary>
        /// The login carries extra parameters: a room name, the application version,
        /// SystemInfo.deviceUniqueIdentifier under the mac_address key, and the device type "D".
        /// The reply arrives as LOGIN or LOGIN_ERROR.
        /// </summary>
        public void SendLoginRequest(string username, string password)
        {
            ISFSObject param = new SFSObject();
            param.PutText("room_name", "TC1");
            param.PutText("game_version", Application.version);
            param.PutText("mac_address", SystemInfo.deviceUniqueIdentifier);
            param.PutText("device_type", "D");
            sfs.Send(new Sfs2X.Requests.LoginRequest(username, password, sfs.CurrentZone, param));
        }

        /// <summary>
        /// Returns the physical address of the fastest interface whose address text has at least 12
        /// characters. If a 100 Mbps adapter and a 1 Gbps adapter both qualify, the 1 Gbps one
        /// wins. Returns an empty string when no interface qualifies.
        /// </summary>
        private string GetMacAddress()
        {
            string mac = string.Empty;
            long maxSpeed = -1;

            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                Debug.Log("Found MAC Address: " + nic.GetPhysicalAddress() + " Type: " + nic.NetworkInterfaceType);

                string tempMac = nic.GetPhysicalAddress().ToString();
                if (nic.Speed > maxSpeed &&
                    !string.IsNullOrEmpty(tempMac) &&
                    tempMac.Length >= 12)
                {

                    Debug.Log("New Max Speed = " + nic.Speed + ", MAC: " + tempMac);

                    maxSpeed = nic.Speed;
                    mac = tempMac;
                }
            }

            return mac;
        }

        public void SendLogoutRequest()
        {
            sfs.Send(new Sfs2X.Requests.LogoutRequest());
        }

        internal void SendNeverExpireSessionRequest()
        {
            // InvokeRepeating from OnRoomJoin calls this every 120 seconds. It sends "dummy" only
            // while connected and inside a game room, so nothing is sent during lobby time.
            if (sfs.IsConnected)
            {
                Room lastJoinedRoom = sfs.LastJoinedRoom;
                if (lastJoinedRoom != null && lastJoinedRoom.IsGame)
                {
                    SendExtensionRequest("dummy", new SFSObject());
                }
            }
        }

        /// <summary>
        /// Joins go through the join_room extension command; a successful join comes back as
        /// ROOM_JOIN and reaches OnRoomJoin.
        /// </summary>
        public void JoinRoom(string roomName)
        {
            Debug.Log("roomName: " + roomName);
            ISFSObject param = new SFSObject();
            param.PutText("room_name", roomName);
            param.PutText("game_version", Application.version);
            param.PutText("game_type", "D");
            SendExtensionRequest("join_room", param);
        }

        public void LeaveRoom()
        {
            // Leaving triggers USER_EXIT_ROOM, which OnUserLeaveRoom turns into onUserLeaveRoom
            // for game rooms.
            Room room = sfs.LastJoinedRoom;
            sfs.Send(new Sfs2X.Requests.LeaveRoomRequest(room));
        }

        public void SendExtensionRequest(string cmd, ISFSObject requestData)
        {
            Room room = sfs.LastJoinedRoom;
            // Each extension request is addressed to the last joined room and sent without UDP
            // (the false argument).
            ExtensionRequest request = new ExtensionRequest(cmd, requestData, room, false);
            sfs.Send(request);
        }

        public User MySelf()
        {
            return sfs.MySelf;
        }

        public User GetUserById(int userId)
        {
            return sfs.UserManager.GetUserById(userId);
        }

        public string GetLastJoinedRoomName()
        {
            // Throws NullReferenceException when no room has been joined yet.
            return sfs.LastJoinedRoom.Name;
        }

        public bool IsSlowInternetConnectivity
        {
            get
            {
                return slowInternetConnectivity;
            }
        }

        public void OnApplicationQuit()
        {
            if (sfs.IsConnected)
            {
                // Listeners are removed first, so disconnecting does not run the connection-lost
                // handling while the application quits.
                sfs.RemoveAllEventListeners();
                sfs.Disconnect();
            }
        }
    }
}
