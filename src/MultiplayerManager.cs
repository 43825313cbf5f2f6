/*
 * Runs a two-player real-time match over the GPGMultiplayer room API. Room events start scene
 * setup, incoming messages are queued and then dispatched in Update, and a chain of coroutines
 * drives the handshake, clock sync, match start and rematch. Each packet is a ByteStream whose
 * first int is a PacketType, followed by fields that the receiving handler reads in the order the
 * sender wrote them. Random seeds decide which side is server. The server then owns the match
 * start time, while the client syncs its clock through NetworkTime.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Parse;

using Prime31;
using System;

public class MultiplayerManager : SingletonScript<MultiplayerManager> {

    // STATUS
    public bool connected;
    /// <summary>
    /// Set by EndMatch only when the game clock expired; every Reset clears it.
    /// </summary>
    public bool didWin;

    // HANDSHAKE
    private bool opponentConnected;
    /// <summary>
    /// Set when the opponent acknowledges our OPPONENT_INFO, which stops the resend loop.
    /// </summary>
    private bool opponentConnectedAck;
    /// <summary>
    /// Set by an incoming OPPONENT_READY; StartMatchWhenOpponentReadyHelper waits on it.
    /// </summary>
    private bool opponentReady;
    /// <summary>
    /// Random value in [-500, 1000), drawn on each full Reset and sent in OPPONENT_INFO. The side
    /// holding the larger seed becomes the server.
    /// </summary>
    private float handshakeSeed;

    // MATCH SYNC
    private bool matchReady;
    /// <summary>
    /// Set by the MATCH_START_TIME exchange in MatchStartTime, and releases BeginMatchHelper.
    /// </summary>
    private bool opponentMatchReady;
    /// <summary>
    /// Match start on the network clock (NetworkTime.Time); -1 means no time has been chosen yet.
    /// </summary>
    public float matchStartTime;
    /// <summary>
    /// True from the end of BeginMatchHelper or WaitForRematch until EndMatch. GameEnd, EndMatch,
    /// OpponentDisconnect and OnApplicationQuit all check it.
    /// </summary>
    private bool matchActive;

    // REMATCH
    private bool rematchReady;
    /// <summary>
    /// Set by an incoming OPPONENT_WANTS_REMATCH and cleared when a rematch starts or a match
    /// begins.
    /// </summary>
    private bool opponentWantsRematch;

    // MISC
    private bool settingUpScene;

    /// <summary>
    /// Chosen by the seed comparison. The server sets the match start time and answers clock-sync
    /// requests.
    /// </summary>
    public bool isServer = true;

    /// <summary>
    /// Overwritten by the name carried in the opponent's OPPONENT_INFO or its ack.
    /// </summary>
    public string opponentName = "Opponent_Name51";
    public string winnersName = string.Empty;

    /// <summary>
    /// Holds raw messages from onRealTimeMessageReceivedEvent until Update handles them.
    /// </summary>
    private Queue<byte[]> packetQueue = new Queue<byte[]>();
    /// <summary>
    /// Static events raised at the handshake, ready, rematch and disconnect steps. Each raise
    /// checks for null first, so having no subscriber is allowed.
    /// </summary>
    public static event Action playerConnectedEvent;
    public static event Action opponentReadyEvent;
    public static event Action playerWantsRematchEvent;
    public static event Action opponentWantsRematchEvent;
    public static event Action<DisconnectReason> opponentDisconnectedEvent;

    #region "Events"

    /// <summary>
    /// Removes exactly the handlers OnEnable adds, so a disabled manager gets no plugin callbacks.
    /// </summary>
    void OnDisable() {
        GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;

        GPGMultiplayerManager.onWaitingRoomCompletedEvent -= onWaitingRoomCompletedEvent;
        GPGMultiplayerManager.onJoinedRoomEvent -= onJoinedRoomEvent;
        GPGMultiplayerManager.onRoomConnectedEvent -= onRoomConnectedEvent;
        GPGMultiplayerManager.onRoomCreatedEvent -= onRoomCreatedEvent;
        GPGMultiplayerManager.onConnectedToRoomEvent -= onConnectedToRoomEvent;
        GPGMultiplayerManager.onInvitationReceivedEvent -= onInvitationReceivedEvent;
        GPGMultiplayerManager.onRealTimeMessageReceivedEvent -= onRealTimeMessageReceivedEvent;
        EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
    }



    void OnEnable() {
        GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;

        GPGMultiplayerManager.onWaitingRoomCompletedEvent += onWaitingRoomCompletedEvent;
        GPGMultiplayerManager.onJoinedRoomEvent += onJoinedRoomEvent;
        GPGMultiplayerManager.onRoomConnectedEvent += onRoomConnectedEvent;
        GPGMultiplayerManager.onRoomCreatedEvent += onRoomCreatedEvent;
        GPGMultiplayerManager.onConnectedToRoomEvent += onConnectedToRoomEvent;
        GPGMultiplayerManager.onInvitationReceivedEvent += onInvitationReceivedEvent;
        GPGMultiplayerManager.onRealTimeMessageReceivedEvent += onRealTimeMessageReceivedEvent;
        EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
    }

	// Use this for initialization
	void Awake()
	{
		// Starts disconnected, so packets are ignored until a Reset marks the session connected.
		connected = false;
    }

    // Update is called once per frame
    private void Update()
    {
        // Handles at most 100 queued packets per frame, in arrival order. Any that are left over
        // wait for the next frame.
        for (int i = 0; packetQueue.Count > 0 && i < 100; i++) {
            byte[] packet = packetQueue.Dequeue();
            ReceivePacket(packet);
        }
    }
    #endregion
    #region "Utilities"
    /// <summary>
    /// Local name sent in handshake packets and used as winnersName; the shown body returns an
    /// empty string.
    /// </summary>
    public String Alias() {
        return string.Empty;
    }

    /// <summary>
    /// A full reset draws a new seed, clears the handshake flags and marks the session connected.
    /// Reset(true), used for rematches, clears only per-match results and keeps the handshake and
    /// server role.
    /// </summary>
    void Reset(bool rematch = false) {
        winnersName = string.Empty;
        matchStartTime = -1f;
        opponentMatchReady = false;
        matchReady = false;
        didWin = false;
        if (!rematch) {
            handshakeSeed = UnityEngine.Random.Range(-500f, 1000f);
            opponentConnected = false;
            opponentConnectedAck = false;
            opponentReady = false;
            connected = true;
            matchActive = false;
        }
        Debug.Log("reseting multiplayer");
    }
    #endregion

    #region "Sending Messages"
    // Match setup
    public void FindMatch(GameType gameType) {
        // Resets first so a fresh seed and cleared flags are in place before any room event starts
        // the handshake.
        Reset();
        GPGMultiplayer.showPlayerSelector(1, 1, 1);

        Debug.Log("Searching for match....");

        // in the editor, just let it happen
        if (Application.isEditor) {
            connected = true;
        }
    }

    /// <summary>
    /// Reads the leading int as the PacketType and passes the rest of the stream to the matching
    /// handler, which reads its own fields. Types without a case are ignored.
    /// </summary>
    void ReceivePacket(byte[] packet) {
        if (!SingletonScript<MultiplayerManager>.i.connected) {
            return;
        }
        ByteStream stream = new ByteStream(packet);

        int type = 0;
        stream.Deserialize(ref type);
        Debug.Log("Got packet " + (PacketType)type);
        switch ((PacketType)type) {
            case PacketType.DISCONNECT:
                SingletonScript<MultiplayerManager>.i.OpponentDisconnect(DisconnectReason.OpponentLeft);
                break;
            case PacketType.OPPONENT_INFO:
                SingletonScript<MultiplayerManager>.i.OpponentInfoMessage(stream);
                break;
            case PacketType.OPPONENT_INFO_ACK:
                SingletonScript<MultiplayerManager>.i.OpponentInfoAckMessage(stream);
                break;
            case PacketType.OPPONENT_READY:
                SingletonScript<MultiplayerManager>.i.OpponentReadyMessage(stream);
                break;
            case PacketType.OPPONENT_READY_ACK:
                SingletonScript<MultiplayerManager>.i.OpponentReadyAckMessage(stream);
                break;
            case PacketType.MATCH_START_TIME:
                SingletonScript<MultiplayerManager>.i.MatchStartTime(stream);
                break;
            case PacketType.TIME_REQUEST:
                // TIME_REQUEST carries both requests and replies; NetworkTime tells them apart by
                // role.
                SingletonScript<NetworkTime>.i.recieveTimeRequest(stream);
                break;
            case PacketType.CLOCK_SYNC:
                // The client sends CLOCK_SYNC when its sync finishes, and this marks the server's
                // side complete too.
                SingletonScript<NetworkTime>.i.clockSyncComplete();
                break;
            case PacketType.OPPONENT_WANTS_REMATCH:
                SingletonScript<MultiplayerManager>.i.OpponentWantsRematch();
                break;

            //game messages
            case PacketType.POSITION_PLAYER:
                SingletonScript<MultiplayerManager>.i.PositionPlayer(stream);
                break;
            case PacketType.GET_BALL:
                SingletonScript<MultiplayerManager>.i.GetBall(stream);
                break;
            case PacketType.SHOOT:
                SingletonScript<MultiplayerManager>.i.ShootBall(stream);
                break;
            case PacketType.SCORE:
                SingletonScript<MultiplayerManager>.i.Score(stream);
                break;
            case PacketType.GAME_END:
            SingletonScript<MultiplayerManager>.i.GameEnd(stream);
            break;
        }
    }
    #endregion

    #region "Oponent Events"

    /// <summary>
    /// If the app was launched from an invitation, joins that room right after sign-in;
    /// onJoinedRoomEvent then starts setup.
    /// </summary>
    void authenticationSucceededEvent(string userID) {
        string invitation = PlayGameServices.getLaunchInvitation();
        if (invitation != null) {
            GPGMultiplayer.joinRoomWithInvitation(invitation);
        }
    }

    void onWaitingRoomCompletedEvent(bool success) {
        Debug.Log("on waiting room copmleted " + success);
    }

    // Fires when a room is joined manually or automatically
    void onJoinedRoomEvent(GPGRoom room, GPGRoomUpdateStatus status) {
        Debug.Log("on room joined");
        StartCoroutine("SetupMatch");
    }

    // Fires when the room is connected and players are ready to start
    void onConnectedToRoomEvent() {
        Debug.Log(" on room connected");
    }

    // Fires when an invitation has been received and accepted.
    void onInvitationReceivedEvent(string invitationID) {
        GPGMultiplayer.showInvitationInbox();
        Debug.Log("got invitation");
        // call joinRoomWithInvitation() here if you dont want to use any of our GUI. Player has already accepted the invitation at this point.
    }

    // Fires when the room has connected
    void onRoomConnectedEvent(GPGRoom room, GPGRoomUpdateStatus status) {
        Debug.Log("on room connected");
    }

    // Fires when the room has been created and will show the waiting room if allowed
    void onRoomCreatedEvent(GPGRoom room, GPGRoomUpdateStatus status) {
        Debug.Log("on room created");
    }


    // Fires when a real time message is received.
    void onRealTimeMessageReceivedEvent(string senderParticipantId, byte[] message) {
        // Only queues the message, and Update does the handling; the sender id is not kept.
        packetQueue.Enqueue(message);
    }

    void alertButtonClickedEvent(string buttonName) {
        if (buttonName == "Okay") {
        }
    }

    /// <summary>
    /// Clears match and clock state, sets ForceMultiplayer in PlayerPrefs and reloads the Title
    /// scene. It then waits at least 3 s and until TitleManager and CharacterManager exist, because
    /// WaitForMatchConnect reads the player's selections from CharacterManager.i.
    /// </summary>
    IEnumerator SetupMatch() {
        settingUpScene = true;
        Reset();
        NetworkTime.Reset();

        PlayerPrefs.SetInt("ForceMultiplayer", 1);
        Application.LoadLevel("Title");
        Debug.Log("loading title");
        yield return new WaitForSeconds(3f);
        while (!TitleManager.Exists() || !CharacterManager.Exists()) {
            yield return null;
        }

        settingUpScene = false;
        ManualConnect();
    }
    #endregion

    #region "Match Setup"
    // Manual Match Setup
    void ManualConnect() {
        // Started by name because OpponentDisconnect stops it with StopCoroutine(string), which
        // finds only coroutines that were started by name.
        StartCoroutine("WaitForMatchConnect");
    }

    /// <summary>
    /// Resends OPPONENT_INFO every 0.2 s until the opponent acknowledges it, and also waits for the
    /// opponent's own OPPONENT_INFO. It gives up after about 15 s (75 rounds), reports a Timeout,
    /// and otherwise goes on to clock sync.
    /// </summary>
    IEnumerator WaitForMatchConnect() {
        Debug.Log(">>>>>>>>> waiting for match to connect");

        // wait for opponent to respond back
        float timer = 0f;
        while ((!opponentConnected || !opponentConnectedAck) && timer < 15f) {
            // if we don't know the connection is complete, resend info.
            if (!opponentConnectedAck) {
                // Field order must match the reads in OpponentInfoMessage: type, seed, name, then
                // the six selection IDs.
                ByteStream connectMessage = new ByteStream();
                connectMessage.Serialize((int)PacketType.OPPONENT_INFO);
                connectMessage.Serialize(handshakeSeed);
                connectMessage.Serialize(Alias());
                connectMessage.Serialize(CharacterManager.i.SelectedProfileID);
                connectMessage.Serialize(CharacterManager.i.SelectedBodyID);
                connectMessage.Serialize(CharacterManager.i.SelectedBallID);
                connectMessage.Serialize(CharacterManager.i.SelectedJerseyID);
                connectMessage.Serialize(CharacterManager.i.SelectedShortsID);
                connectMessage.Serialize(CharacterManager.i.SelectedShoesID);
                SendPacket(connectMessage.Bytes, true);
            }
            Debug.Log("opponentConnected: " + opponentConnected + " opponentConnectedAck: " + opponentConnectedAck);

            // Counts the waits below rather than real time; 75 steps of 0.2 reach 15.
            timer += 0.2f;

            yield return new WaitForSeconds(1f / 5f);
        }

        // connection timeout
        if (timer >= 14.9f) {
            Debug.Log("timeout trying to connect");
            OpponentDisconnect(DisconnectReason.Timeout);
            yield break;
        }

        // establish time for client peers
        if (!isServer) {
            // Only the client measures the clock offset. The server answers its TIME_REQUESTs and
            // learns completion from the CLOCK_SYNC packet.
            NetworkTime.SyncWithPeer();
            Debug.Log("Syncing time with peer");
        }

        // wait for time sync
        while (!NetworkTime.clockSyncIsComplete) {
            Debug.Log("waiting on time sync");
            yield return new WaitForSeconds(1f / 4f);
        }

        Debug.Log(">>>>>>>>> Got player info and did time sync");
    }

    public void StartMatchWhenOpponentReady() {
        StartCoroutine("StartMatchWhenOpponentReadyHelper");

    }

    /// <summary>
    /// Sends OPPONENT_READY once, then polls each frame until the opponent's own OPPONENT_READY
    /// sets opponentReady. Only then does it tell TitleManager to start, via SendMessage.
    /// </summary>
    IEnumerator StartMatchWhenOpponentReadyHelper() {
        ByteStream readyMessage = new ByteStream();
        readyMessage.Serialize((int)PacketType.OPPONENT_READY);
        SendPacket(readyMessage.Bytes, true);

        Debug.Log(opponentReady);
        while (!opponentReady) {
            yield return null;
        }

        // send message to title manager
        SingletonScript<TitleManager>.i.gameObject.SendMessage("MultiplayerGameStart");
    }

    //wait for opponent to get our connect message
    public void OpponentInfoMessage(ByteStream packet) {
        float opponentSeed = 0f;
        packet.Deserialize(ref opponentSeed);
        packet.Deserialize(ref opponentName);
        packet.Deserialize(ref SingletonScript<MultiplayerGameManager>.i.opponentProfileID);
        packet.Deserialize(ref SingletonScript<MultiplayerGameManager>.i.opponentBodyID);
        packet.Deserialize(ref SingletonScript<MultiplayerGameManager>.i.opponentBallID);
        packet.Deserialize(ref SingletonScript<MultiplayerGameManager>.i.opponentJerseyID);
        packet.Deserialize(ref SingletonScript<MultiplayerGameManager>.i.opponentShortsID);
        packet.Deserialize(ref SingletonScript<MultiplayerGameManager>.i.opponentShoesID);

        Debug.Log(">>>>>>>>> Received Opponent Ready!");
        opponentConnected = true;

        // send back info
        ByteStream connectMessage = new ByteStream();
        connectMessage.Serialize((int)PacketType.OPPONENT_INFO_ACK);
        connectMessage.Serialize(Alias());
        connectMessage.Serialize(CharacterManager.i.SelectedProfileID);
        connectMessage.Serialize(CharacterManager.i.SelectedBodyID);
        connectMessage.Serialize(CharacterManager.i.SelectedBallID);
        connectMessage.Serialize(CharacterManager.i.SelectedJerseyID);
        connectMessage.Serialize(CharacterManager.i.SelectedShortsID);
        connectMessage.Serialize(CharacterManager.i.SelectedShoesID);
        SendPacket(connectMessage.Bytes, true);

        if (handshakeSeed > opponentSeed) {
            isServer = true;
            Debug.Log("we're the server");
        } else {
            isServer = false;
            Debug.Log("we're not the server");
        }
        if (playerConnectedEvent != null) {
            playerConnectedEvent();
        }
    }

    // wait for opponet to reply that they got our connect message
    public void OpponentInfoAckMessage(ByteStream packet) {
        packet.Deserialize(ref opponentName);
        packet.Deserialize(ref SingletonScript<MultiplayerGameManager>.i.opponentProfileID);
        packet.Deserialize(ref SingletonScript<MultiplayerGameManager>.i.opponentBodyID);
        packet.Deserialize(ref SingletonScript<MultiplayerGameManager>.i.opponentBallID);
        packet.Deserialize(ref SingletonScript<MultiplayerGameManager>.i.opponentJerseyID);
        packet.Deserialize(ref SingletonScript<MultiplayerGameManager>.i.opponentShortsID);
        packet.Deserialize(ref SingletonScript<MultiplayerGameManager>.i.opponentShoesID);
        opponentConnectedAck = true;
    }

    /// <summary>
    /// Acknowledges the message and sets opponentReady, which releases
    /// StartMatchWhenOpponentReadyHelper.
    /// </summary>
    public void OpponentReadyMessage(ByteStream packet) {
        ByteStream readyMessage = new ByteStream();
        readyMessage.Serialize((int)PacketType.OPPONENT_READY_ACK);
        SendPacket(readyMessage.Bytes, true);

        opponentReady = true;
        if (opponentReadyEvent != null) {
            opponentReadyEvent();
        }
    }

    public void OpponentReadyAckMessage(ByteStream packet) {
        Debug.Log(">>>>>>>>> Got Opponent Ack Message");
    }

    #endregion
    /// <summary>
    /// Editor context-menu shortcut that fakes a received OPPONENT_INFO with a random seed and
    /// marks the opponent ready, without sending anything.
    /// </summary>
    [ContextMenu("Simulate Opponent Connect")]
    void SimulateOpponentConnect() {

        opponentConnected = true;
        float opponentSeed = UnityEngine.Random.Range(-500f, 1000f);
        opponentName = "Your Opponentz";

        if (handshakeSeed > opponentSeed) {
            isServer = true;
            Debug.Log("we're the server");
        } else {
            isServer = false;
            Debug.Log("we're not the server");
        }
        if (playerConnectedEvent != null) {
            playerConnectedEvent();
        }
        opponentReady = true;
    }

    #region "Match Syncronization"

    public bool MatchReady() {
        return matchReady;
    }

    // Begins the match after both players are paired and ready to go. 
    public void BeginMatch() {
        StartCoroutine("BeginMatchHelper");
    }

    /// <summary>
    /// Until the client answers, the server sends a MATCH_START_TIME 3 s ahead on the network
    /// clock, and a new one whenever the last has passed; the client only waits for the server's
    /// packet. Example: at network time 20.0 the server sends 23.0, and with no reply by 23.0 it
    /// sends about 26.0. The editor skips the wait.
    /// </summary>
    IEnumerator BeginMatchHelper() {
        opponentWantsRematch = false;
        matchReady = false;
        matchStartTime = -1f;

        Debug.Log(">>>>>>>>> Beginning match");
        while (!opponentMatchReady && !Application.isEditor) {
            // server controlls the start time of the match, sends it to the client
            if (isServer) {
                if (matchStartTime < 0 || matchStartTime < NetworkTime.Time()) {
                    ByteStream startMessage = new ByteStream();
                    matchStartTime = NetworkTime.Time() + 3f;
                    startMessage.Serialize((int)PacketType.MATCH_START_TIME);
                    startMessage.Serialize(matchStartTime);
                    Debug.Log(matchStartTime + " " + NetworkTime.Time());
                    Debug.Log("sending match start time");

                    SendPacket(startMessage.Bytes, true);
                }
            }
            yield return new WaitForSeconds(0.1f);
        }

        Debug.Log(">>>>>>>>>>>> Match Ready");
        matchReady = true;
        matchActive = true;
    }

    // only the client will receive this packet, it has to respond with it's own time so we know it's ready
    public void MatchStartTime(ByteStream packet) {
        // if we're the server, we're done
        if (isServer) {
            opponentMatchReady = true;
            Debug.Log(">>>>>>>>> Opponent (client) ready to begin match " + matchStartTime);
        } // if we're the client, receive the scheudled time, called from receive packet 
        else {
            packet.Deserialize(ref matchStartTime);

            opponentMatchReady = true;
            Debug.Log(">>>>>>>>> Opponent (server) ready to begin match " + matchStartTime);

            // respond with our ready state
            ByteStream matchStartReady = new ByteStream();
            matchStartReady.Serialize((int)PacketType.MATCH_START_TIME);
            SendPacket(matchStartReady.Bytes, true);
        }

    }
    #endregion

    #region "Game Messages"
    /// <summary>
    /// Reads player number, position and rotation; a number with no matching player is ignored.
    /// </summary>
    public void PositionPlayer(ByteStream packet) {
        int playerNum = 0;
        Vector3 position = Vector3.zero;
        Quaternion rotation = Quaternion.identity;
        packet.Deserialize(ref playerNum);
        packet.Deserialize(ref position);
        packet.Deserialize(ref rotation);

        Player player = SingletonScript<PlayerManager>.i.PlayerForNum(playerNum);

        if (player != null) {
            player.Position(position, rotation);
        }
    }

    /// <summary>
    /// Spawns a ball with the sent ID following the player only when that player holds none. The
    /// power target is set from targetSlider in every case, even for an unknown player number.
    /// </summary>
    public void GetBall(ByteStream packet) {
        int playerNum = 0;
        int ballID = 0;
        float targetSlider = 0f;
        packet.Deserialize(ref playerNum);
        packet.Deserialize(ref ballID);
        packet.Deserialize(ref targetSlider);

        Player player = SingletonScript<PlayerManager>.i.PlayerForNum(playerNum);
        if (player != null && player.HoldingBall != null) {
            Debug.Log("can't give player " + playerNum + " ball, already has ball");
        }
        // give player ball naturally
        if (player != null && player.HoldingBall == null) {
            Ball newBall = SingletonScript<BallManager>.i.CreateBall(player.transform.position, ballID);
            newBall.Follow(player);
        }

        SingletonScript<PowerUI>.i.SetTarget(targetSlider);
    }

    /// <summary>
    /// Shoots whenever the player exists. If no ball is held, a base ball from StoreManager is
    /// created first so the shot has one to throw.
    /// </summary>
    public void ShootBall(ByteStream packet) {
        int playerNum = 0;
        Vector3 velocity = Vector3.zero;
        float targetSlider = 0f;
        packet.Deserialize(ref playerNum);
        packet.Deserialize(ref velocity);
        packet.Deserialize(ref targetSlider);

        Player player = SingletonScript<PlayerManager>.i.PlayerForNum(playerNum);
        if (player != null && player.HoldingBall == null) {
            Debug.Log("player doesn't have a ball!");
        }
        if (player != null) {
            // player didn't have a ball somehow 
            if (player.HoldingBall == null) {
                Debug.Log("player doesn't have a ball!");
                int ballToGive = SingletonScript<StoreManager>.i.BaseBallID();
                Ball newBall = SingletonScript<BallManager>.i.CreateBall(player.transform.position, ballToGive);
                newBall.Follow(player);
            }

            Debug.Log("shooing " + playerNum + " " + SingletonScript<MultiplayerManager>.i.isServer);
            Debug.Log(velocity);
            // shoot the ball
            player.ShootBall(velocity);
        }
    }


    /// <summary>
    /// isPerfect arrives as an int, with 1 meaning perfect and any other value scoring normally.
    /// Both paths score as ShotType.Jump with no ball, and the floating text is skipped while the
    /// tutorial is visible.
    /// </summary>
    public void Score(ByteStream packet) {
        int playerIndex = 0;
        int points = 0;
        int isPerfect = 0;
        packet.Deserialize(ref playerIndex);
        packet.Deserialize(ref points);
        packet.Deserialize(ref isPerfect);

        Player player = SingletonScript<PlayerManager>.i.PlayerForNum(playerIndex);
        if (player != null) {
            if (isPerfect == 1) {
                player.PerfectShot();
                SingletonScript<CourtManager>.i.Score(player, null, points, ShotType.Jump);
                if (!SingletonScript<Tutorial>.i.Visible) {
                    SingletonScript<FlyingTextManager>.i.SpawnText(player, points, "PERFECT!");
                }
            } else {
                SingletonScript<CourtManager>.i.Score(player, null, points, ShotType.Jump);
                if (!SingletonScript<Tutorial>.i.Visible) {
                    SingletonScript<FlyingTextManager>.i.SpawnText(player, points, string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Acts only while a match is active, then ends it. Winner name and didWin are recorded only
    /// for GameClockExpired; for other reasons they keep what Reset left. Clearing rematchReady
    /// lets a rematch be requested again.
    /// </summary>
    public void EndMatch(EndGameType endReason, Player winner) {
        if (!matchActive) {
            return;
        }
        if (endReason == EndGameType.GameClockExpired) {
            if (winner == SingletonScript<PlayerManager>.i.MainPlayer) {
                winnersName = Alias();
            } else {
                winnersName = opponentName;
            }
            didWin = winner == SingletonScript<PlayerManager>.i.MainPlayer;
        }
        rematchReady = false;
        matchActive = false;
    }

    /// <summary>
    /// Ignored unless a match is active and the court game is still on, so a repeated or late
    /// GAME_END does nothing. A Quit sent by the opponent becomes OpponentQuit here, and the
    /// opponent player is passed to EndMatch as winner.
    /// </summary>
    public void GameEnd(ByteStream packet) {
        if (!matchActive || !SingletonScript<CourtManager>.i.GameOn) {
            return;
        }

        int endGameReason = 0;
        packet.Deserialize(ref endGameReason);

        // lie vs. the bot = you get a win
        if (endGameReason == (int)EndGameType.Quit) {
            endGameReason = (int)EndGameType.OpponentQuit;
        }
        SingletonScript<GameManager>.i.EndGame((EndGameType)endGameReason);
        SingletonScript<MultiplayerManager>.i.EndMatch((EndGameType)endGameReason, SingletonScript<PlayerManager>.i.OpponentPlayer);

        Debug.Log(">>>>>>>>> Game Ending");
    }

    #endregion

    #region "Forfeit"

    // for quitting loading / waiting / setup screen
    public void LeaveMatch() {
        Debug.Log("leaving match");
        ByteStream forfeitMessage = new ByteStream();
        forfeitMessage.Serialize((int)PacketType.DISCONNECT);
        SendPacket(forfeitMessage.Bytes, true);

        GPGMultiplayer.leaveRoom();
        Reset();
        NetworkTime.Reset();
    }
    #endregion

    #region "Rematch"
    /// <summary>
    /// Ignored while a request is already pending. Reset(true) keeps the handshake and server role,
    /// so only per-match state is cleared before WaitForRematch.
    /// </summary>
    public void Rematch() {
        if (rematchReady) {
            return;
        }
        if (playerWantsRematchEvent != null) {
            playerWantsRematchEvent();
        }

        Debug.Log(">>>>>>>>>>> Player Wants Rematch");
        Reset(true);
        StartCoroutine("WaitForRematch");
    }

    /// <summary>
    /// Sends OPPONENT_WANTS_REMATCH, waits for the opponent's (skipped in the editor) and sends it
    /// once more. It then restarts the game through GameManager.Rematch and clears
    /// opponentWantsRematch for the next round.
    /// </summary>
    IEnumerator WaitForRematch() {
        rematchReady = true;
        ByteStream rematchRequestMessage = new ByteStream();
        rematchRequestMessage.Serialize((int)PacketType.OPPONENT_WANTS_REMATCH);
        SendPacket(rematchRequestMessage.Bytes, true);

        while (!opponentWantsRematch && !Application.isEditor) {
            yield return null;
        }

        ByteStream rematchResponseMessage = new ByteStream();
        rematchResponseMessage.Serialize((int)PacketType.OPPONENT_WANTS_REMATCH);
        SendPacket(rematchResponseMessage.Bytes, true);

        matchActive = true;
        SingletonScript<GameManager>.i.Rematch();

        opponentWantsRematch = false;
    }

    /// <summary>
    /// True while our request is out and the opponent has not yet asked.
    /// </summary>
    public bool WaitingForRematch() {
        return rematchReady && !opponentWantsRematch;
    }


    public void OpponentWantsRematch() {
        opponentWantsRematch = true;
        Debug.Log(">>>>>>>>> Other player wants rematch");

        if (opponentWantsRematchEvent != null) {
            opponentWantsRematchEvent();
        }
    }
    #endregion

    #region "Opponent Quit"

    /// <summary>
    /// Acts once, since later calls return at once until a Reset sets connected again. It stops the
    /// connect, start and rematch coroutines by name and ends a running game as Quit. It then
    /// relaunches the title screen if a TitleManager is in the scene and raises
    /// opponentDisconnectedEvent with the reason.
    /// </summary>
    void OpponentDisconnect(DisconnectReason reason) {
        if (!connected) {
            return;
        }
        connected = false;
        Debug.Log("disconnecting from match");

        StopCoroutine("WaitForMatchConnect");
        StopCoroutine("BeginMatchHelper");
        StopCoroutine("WaitForRematch");

        if (matchActive && SingletonScript<CourtManager>.i.GameOn) {
            SingletonScript<GameManager>.i.EndGame(EndGameType.Quit);
        }

        if (FindObjectOfType(typeof(TitleManager)) != null) {
            SingletonScript<TitleManager>.i.Launch(false);
        }

        if (opponentDisconnectedEvent != null) {
            opponentDisconnectedEvent(reason);
        }
    }

    /// <summary>
    /// Tells the opponent we left if the app closes mid-match.
    /// </summary>
    void OnApplicationQuit() {
        if (matchActive) {
            LeaveMatch();
        }
    }

    #endregion

    public bool MatchActive {
        get {
            return matchActive;
        }
    }


    /// <summary>
    /// Sends to every participant in the room; every call in the shown code asks for reliable
    /// delivery.
    /// </summary>
    public static void SendPacket(byte[] bytes, bool reliable) {
        if (reliable) {
            GPGMultiplayer.sendReliableRealtimeMessageToAll(bytes);
        } else {
            GPGMultiplayer.sendUnreliableRealtimeMessageToAll(bytes);
        }
    }
}
