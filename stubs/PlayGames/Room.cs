// Stand-in for the game platform's real-time multiplayer rooms (like Google Play Games' real-time
// multiplayer), built over loopback TCP on 127.0.0.1:Port only. Whoever makes a room while the port is
// free hosts it: it listens on the port, keeps its own member in-process and relays every message; the
// others join as clients, so several copies of the game (or Room objects) on this machine play each other.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PlayGames
{
    /// <summary>
    /// Receives room events. Called only from Room.Pump, on the thread that calls Pump (the game's main thread).
    /// </summary>
    public interface IRoomListener
    {
        /// <summary>Progress while waiting for players: members / target * 100.</summary>
        void OnRoomConnecting(float percent);

        /// <summary>The room started (true) or could not be made or joined (false).</summary>
        void OnRoomConnected(bool success);

        /// <summary>This player is out of the room (after Leave, or when the room is lost).</summary>
        void OnLeftRoom();

        /// <summary>Another member left the started room.</summary>
        void OnParticipantLeft(string participantId);

        /// <summary>A message sent by another member.</summary>
        void OnRealTimeMessageReceived(string senderId, byte[] data);
    }

    /// <summary>
    /// A real-time multiplayer room on 127.0.0.1:Port. Public members are called from the main thread;
    /// the listener is called only inside Pump.
    /// </summary>
    public sealed class Room : IDisposable
    {
        /// <summary>The only address rooms use.</summary>
        public const string Address = "127.0.0.1";

        /// <summary>The port rooms are made on (set by the player's settings).</summary>
        public static int Port = 7777;

        /// <summary>A friend room with enough members starts once no one new joined for this long.</summary>
        public static float StartGraceSeconds = 2f;

        // Protocol: each frame is an int32 little-endian payload length, then the payload, whose first byte
        // is one of these kinds; strings are BinaryWriter strings (length-prefixed UTF-8).
        private static class Kind
        {
            public const byte Join = 1, Query = 2, Data = 3, Leave = 4;      // member -> host
            public const byte Accepted = 10, Refused = 11, Connecting = 12;  // host -> member
            public const byte Started = 13, Message = 14, Left = 15, Closed = 16, Invitation = 17;
        }
        // Join: bool friend, int variant. Data: bytes. Accepted: string id. Connecting: int count, int target.
        // Started: int n, n ids. Message: string sender, int length, bytes. Left: string id. Invitation: bool.

        private enum State { Idle, Waiting, Started }

        private const int MaxFrame = 16 * 1024 * 1024;

        private readonly object sync = new object();
        private readonly IRoomListener listener;
        private readonly Queue<Action<IRoomListener>> events = new Queue<Action<IRoomListener>>();
        private readonly List<Action<IRoomListener>> held = new List<Action<IRoomListener>>();
        private readonly List<RoomHost> hosts = new List<RoomHost>();
        private readonly List<string> others = new List<string>();
        private List<string> participants = new List<string>();
        private State state = State.Idle;
        private int session;
        private string myId = "";
        private Connection connection;
        private RoomHost host;
        private Member localMember;
        private bool disposed;

        /// <summary>Makes a room object that reports to the listener.</summary>
        public Room(IRoomListener listener)
        {
            this.listener = listener;
        }

        /// <summary>In a started room and not left.</summary>
        public bool IsConnected
        {
            get { lock (sync) { return state == State.Started; } }
        }

        /// <summary>This member's participant id; "" before it has one.</summary>
        public string MyId
        {
            get { lock (sync) { return myId; } }
        }

        /// <summary>Every member of the started room incl. me, in join order (creator first); a copy.</summary>
        public List<string> ParticipantIds
        {
            get { lock (sync) { return new List<string>(participants); } }
        }

        /// <summary>Automatch: hosts a waiting room if the port is free, otherwise joins the waiting one.</summary>
        public void Create(int minOpponents, int maxOpponents, int variant)
        {
            if (!Begin())
                return;
            RoomHost h = RoomHost.TryOpen(false, minOpponents, maxOpponents, variant);
            if (h != null)
                Host(h);
            else
                Connect(false, variant);
        }

        /// <summary>Hosts a friend room; fails if the port is taken.</summary>
        public void CreateWithInvitation(int minOpponents, int maxOpponents, int variant)
        {
            if (!Begin())
                return;
            RoomHost h = RoomHost.TryOpen(true, minOpponents, maxOpponents, variant);
            if (h != null)
                Host(h);
            else
                lock (sync) { Enqueue(l => l.OnRoomConnected(false)); }
        }

        /// <summary>A friend room is waiting on the port and can be joined (takes at most about 1 s).</summary>
        public bool HasInvitation()
        {
            TcpClient c = Dial(500);
            if (c == null)
                return false;
            try
            {
                c.ReceiveTimeout = 500;
                c.SendTimeout = 500;
                WriteFrame(c.GetStream(), Payload(Kind.Query, null));
                byte[] p = ReadFrame(c.GetStream());
                return p != null && p.Length >= 2 && p[0] == Kind.Invitation && p[1] != 0;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                c.Close();
            }
        }

        /// <summary>Joins the waiting friend room.</summary>
        public void Join()
        {
            if (Begin())
                Connect(true, 0);
        }

        /// <summary>Leaves the room: this member gets OnLeftRoom, the others OnParticipantLeft.</summary>
        public void Leave()
        {
            RoomHost h;
            Member m;
            Connection c;
            lock (sync)
            {
                if (state == State.Idle)
                    return;
                Enqueue(l => l.OnLeftRoom());
                h = host;
                m = localMember;
                c = connection;
                End(false);
            }
            if (m != null)
            {
                h.FromMember(m, Payload(Kind.Leave, null));
            }
            else if (c != null)
            {
                c.Send(Payload(Kind.Leave, null));
                c.CloseAfterSend();
            }
        }

        /// <summary>Sends to every other member; does nothing unless in a started room.</summary>
        public void SendToAll(byte[] data)
        {
            RoomHost h;
            Member m;
            Connection c;
            lock (sync)
            {
                if (state != State.Started || data == null)
                    return;
                h = host;
                m = localMember;
                c = connection;
            }
            byte[] p = Payload(Kind.Data, w => w.Write(data));
            if (m != null)
                h.FromMember(m, p);
            else if (c != null)
                c.Send(p);
        }

        /// <summary>Delivers the queued events to the listener, in order.</summary>
        public void Pump()
        {
            Action<IRoomListener>[] batch;
            lock (sync)
            {
                batch = events.ToArray();
                events.Clear();
            }
            foreach (Action<IRoomListener> e in batch)
                e(listener);
        }

        /// <summary>Closes sockets and threads; a hosting Room stops listening.</summary>
        public void Dispose()
        {
            Connection c;
            List<RoomHost> hs;
            lock (sync)
            {
                if (disposed)
                    return;
                disposed = true;
                c = connection;
                End(false);
                hs = new List<RoomHost>(hosts);
                hosts.Clear();
                events.Clear();
            }
            if (c != null)
                c.Close();
            foreach (RoomHost h in hs)
                h.Stop(false);
        }

        private bool Begin()
        {
            lock (sync)
            {
                if (disposed || state != State.Idle)
                    return false;
                myId = "";
                participants = new List<string>();
                hosts.RemoveAll(h => h.Stopped);
                return true;
            }
        }

        private void Host(RoomHost h)
        {
            int s;
            lock (sync)
            {
                state = State.Waiting;
                s = session;
                host = h;
                hosts.Add(h);
            }
            Member m = h.Open(this, s);
            lock (sync)
            {
                if (s == session)
                    localMember = m;
            }
        }

        private void Connect(bool friend, int variant)
        {
            TcpClient c = Dial(1000);
            lock (sync)
            {
                if (c == null)
                {
                    Enqueue(l => l.OnRoomConnected(false));
                    return;
                }
                state = State.Waiting;
                int s = session;
                connection = new Connection(c, p => Receive(s, p), () => Lost(s));
                connection.Send(Payload(Kind.Join, w => { w.Write(friend); w.Write(variant); }));
                connection.Start();
            }
        }

        // A frame from the host: over the socket, or called directly for the hosting Room's own member.
        private void Receive(int s, byte[] p)
        {
            lock (sync)
            {
                if (s != session)
                    return;
                BinaryReader r = Reader(p);
                if (p[0] == Kind.Accepted)
                {
                    myId = r.ReadString();
                }
                else if ((p[0] == Kind.Refused || p[0] == Kind.Closed) && state == State.Waiting)
                {
                    Enqueue(l => l.OnRoomConnected(false));
                    End(true);
                }
                else if (p[0] == Kind.Connecting)
                {
                    int count = r.ReadInt32();
                    float percent = count * 100f / Math.Max(1, r.ReadInt32());
                    Enqueue(l => l.OnRoomConnecting(percent));
                }
                else if (p[0] == Kind.Started)
                {
                    participants = new List<string>();
                    for (int n = r.ReadInt32(); n > 0; n--)
                        participants.Add(r.ReadString());
                    others.Clear();
                    others.AddRange(participants.FindAll(id => id != myId));
                    state = State.Started;
                    Enqueue(l => l.OnRoomConnected(true));
                    held.ForEach(Enqueue);   // messages that came before the start, in order
                    held.Clear();
                }
                else if (p[0] == Kind.Message)
                {
                    string sender = r.ReadString();
                    byte[] data = r.ReadBytes(r.ReadInt32());
                    Action<IRoomListener> message = l => l.OnRealTimeMessageReceived(sender, data);
                    if (state == State.Started)
                        Enqueue(message);
                    else
                        held.Add(message);
                }
                else if (p[0] == Kind.Left)
                {
                    string leaver = r.ReadString();
                    if (others.Remove(leaver))
                        Enqueue(l => l.OnParticipantLeft(leaver));
                }
            }
        }

        // The connection to the host dropped: a started member sees everyone else leave, then leaves.
        private void Lost(int s)
        {
            lock (sync)
            {
                if (s != session)
                    return;
                if (state == State.Started)
                {
                    foreach (string id in others)
                    {
                        string leaver = id;
                        Enqueue(l => l.OnParticipantLeft(leaver));
                    }
                    Enqueue(l => l.OnLeftRoom());
                }
                else
                {
                    Enqueue(l => l.OnRoomConnected(false));
                }
                End(true);
            }
        }

        // Ends this member's session (under sync); frames of the old session are ignored from now on.
        private void End(bool closeConnection)
        {
            state = State.Idle;
            session++;
            held.Clear();
            others.Clear();
            if (closeConnection && connection != null)
                connection.Close();
            connection = null;
            host = null;
            localMember = null;
        }

        private void Enqueue(Action<IRoomListener> e)
        {
            if (!disposed)
                events.Enqueue(e);
        }

        private static TcpClient Dial(int timeoutMs)
        {
            TcpClient c = new TcpClient(AddressFamily.InterNetwork);
            try
            {
                if (c.ConnectAsync(IPAddress.Parse(Address), Port).Wait(timeoutMs))
                {
                    c.NoDelay = true;
                    return c;
                }
            }
            catch (Exception)
            {
            }
            c.Close();
            return null;
        }

        private static byte[] Payload(byte kind, Action<BinaryWriter> body)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms, Encoding.UTF8);
            w.Write(kind);
            if (body != null)
                body(w);
            w.Flush();
            return ms.ToArray();
        }

        private static BinaryReader Reader(byte[] p)
        {
            return new BinaryReader(new MemoryStream(p, 1, p.Length - 1), Encoding.UTF8);
        }

        private static void WriteFrame(Stream s, byte[] payload)
        {
            byte[] frame = new byte[4 + payload.Length];
            BinaryPrimitives.WriteInt32LittleEndian(frame, payload.Length);
            Buffer.BlockCopy(payload, 0, frame, 4, payload.Length);
            s.Write(frame, 0, frame.Length);
        }

        // Reads one frame; null at the end of the stream or on a bad length.
        private static byte[] ReadFrame(Stream s)
        {
            byte[] header = new byte[4];
            if (!ReadExact(s, header))
                return null;
            int length = BinaryPrimitives.ReadInt32LittleEndian(header);
            if (length < 1 || length > MaxFrame)
                return null;
            byte[] payload = new byte[length];
            return ReadExact(s, payload) ? payload : null;
        }

        private static bool ReadExact(Stream s, byte[] buffer)
        {
            for (int done = 0, n; done < buffer.Length; done += n)
            {
                n = s.Read(buffer, done, buffer.Length - done);
                if (n <= 0)
                    return false;
            }
            return true;
        }

        // One TCP connection: a reader thread hands frames to onFrame, a writer thread sends queued frames.
        private sealed class Connection
        {
            private readonly object sync = new object();
            private readonly TcpClient client;
            private readonly Queue<byte[]> outgoing = new Queue<byte[]>();
            private readonly Action<byte[]> onFrame;
            private readonly Action onClosed;
            private bool closing;
            private bool closed;

            public Connection(TcpClient client, Action<byte[]> onFrame, Action onClosed)
            {
                this.client = client;
                this.onFrame = onFrame;
                this.onClosed = onClosed;
            }

            public void Start()
            {
                new Thread(ReadLoop) { IsBackground = true, Name = "Room reader" }.Start();
                new Thread(WriteLoop) { IsBackground = true, Name = "Room writer" }.Start();
            }

            public void Send(byte[] payload)
            {
                lock (sync)
                {
                    if (closing || closed)
                        return;
                    outgoing.Enqueue(payload);
                    Monitor.PulseAll(sync);
                }
            }

            // Sends what is queued, shuts the sending side, and closes when the peer closes (or after 2 s).
            public void CloseAfterSend()
            {
                lock (sync)
                {
                    closing = true;
                    Monitor.PulseAll(sync);
                }
            }

            public void Close()
            {
                lock (sync)
                {
                    if (closed)
                        return;
                    closed = true;
                    Monitor.PulseAll(sync);
                }
                client.Close();
            }

            private void ReadLoop()
            {
                try
                {
                    NetworkStream s = client.GetStream();
                    for (byte[] p = ReadFrame(s); p != null; p = ReadFrame(s))
                        onFrame(p);
                }
                catch (Exception)
                {
                }
                Close();
                onClosed();
            }

            private void WriteLoop()
            {
                try
                {
                    NetworkStream s = client.GetStream();
                    while (true)
                    {
                        byte[] p;
                        lock (sync)
                        {
                            while (outgoing.Count == 0 && !closing && !closed)
                                Monitor.Wait(sync);
                            if (closed)
                                return;
                            if (outgoing.Count == 0)
                                break;
                            p = outgoing.Dequeue();
                        }
                        WriteFrame(s, p);
                    }
                    client.Client.Shutdown(SocketShutdown.Send);
                    lock (sync)
                    {
                        if (!closed)
                            Monitor.Wait(sync, 2000);
                    }
                }
                catch (Exception)
                {
                }
                Close();
            }
        }

        // A room member as the host sees it: a socket, or the hosting Room's own member (Room, Session).
        private sealed class Member
        {
            public string Id;
            public Connection Connection;
            public Room Room;
            public int Session;

            public void Send(byte[] payload)
            {
                if (Connection != null)
                    Connection.Send(payload);
                else
                    Room.Receive(Session, payload);
            }
        }

        // The hosting side of a room: listens on the port, admits members, starts the room and relays.
        // Lock order: RoomHost.sync, then Room.sync (a Room never calls in here while holding its own).
        private sealed class RoomHost
        {
            private readonly object sync = new object();
            private readonly TcpListener tcpListener;
            private readonly bool friend;
            private readonly int variant;
            private readonly int target;
            private readonly int minimum;
            private readonly List<Member> members = new List<Member>();
            private readonly List<Connection> connections = new List<Connection>();
            private readonly Stopwatch sinceJoin = Stopwatch.StartNew();
            private int nextId = 1;
            private bool started;
            private volatile bool stopped;

            private RoomHost(TcpListener tcpListener, bool friend, int minOpponents, int maxOpponents, int variant)
            {
                this.tcpListener = tcpListener;
                this.friend = friend;
                this.variant = variant;
                target = Math.Max(1, maxOpponents + 1);
                minimum = Math.Min(target, Math.Max(1, minOpponents + 1));
            }

            public bool Stopped
            {
                get { return stopped; }
            }

            // Listens on the port, or returns null if it is taken.
            public static RoomHost TryOpen(bool friend, int minOpponents, int maxOpponents, int variant)
            {
                TcpListener l = new TcpListener(IPAddress.Parse(Address), Port);
                try
                {
                    l.Start();
                }
                catch (SocketException)
                {
                    return null;
                }
                return new RoomHost(l, friend, minOpponents, maxOpponents, variant);
            }

            // Adds the hosting Room's own member (as "p1") and starts accepting others.
            public Member Open(Room room, int session)
            {
                Member m = new Member { Room = room, Session = session };
                lock (sync) { Add(m); }
                new Thread(AcceptLoop) { IsBackground = true, Name = "Room host" }.Start();
                return m;
            }

            public void FromMember(Member m, byte[] p)
            {
                lock (sync) { Handle(m, p); }
            }

            public void Stop(bool graceful)
            {
                lock (sync)
                {
                    if (stopped)
                        return;
                    stopped = true;
                    try
                    {
                        tcpListener.Stop();
                    }
                    catch (Exception)
                    {
                    }
                    foreach (Connection c in connections)
                    {
                        if (graceful)
                            c.CloseAfterSend();
                        else
                            c.Close();
                    }
                    connections.Clear();
                    members.Clear();
                }
            }

            private void AcceptLoop()
            {
                while (!stopped)
                {
                    try
                    {
                        if (!tcpListener.Pending())
                        {
                            Tick();
                            Thread.Sleep(15);
                            continue;
                        }
                        TcpClient c = tcpListener.AcceptTcpClient();
                        c.NoDelay = true;
                        Connection conn = null;
                        conn = new Connection(c, p => OnFrame(conn, p), () => OnClosed(conn));
                        lock (sync)
                        {
                            if (stopped)
                            {
                                c.Close();
                                return;
                            }
                            connections.Add(conn);
                        }
                        conn.Start();
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(15);
                    }
                }
            }

            // A friend room with enough members starts when no one new joined for the grace time.
            private void Tick()
            {
                lock (sync)
                {
                    if (!stopped && !started && friend && members.Count >= minimum
                        && sinceJoin.Elapsed.TotalSeconds >= StartGraceSeconds)
                        Start();
                }
            }

            // A frame from a socket: a member's Data/Leave, or a newcomer's Join/Query.
            private void OnFrame(Connection conn, byte[] p)
            {
                lock (sync)
                {
                    Member m = members.Find(x => x.Connection == conn);
                    if (m != null)
                    {
                        Handle(m, p);
                        return;
                    }
                    if (stopped || !connections.Contains(conn))
                        return;
                    if (p[0] == Kind.Join)
                    {
                        BinaryReader r = Reader(p);
                        bool wantsFriend = r.ReadBoolean();
                        int wantsVariant = r.ReadInt32();
                        if (!started && members.Count < target && wantsFriend == friend && (friend || wantsVariant == variant))
                        {
                            Add(new Member { Connection = conn });
                            return;
                        }
                    }
                    bool waiting = friend && !started && members.Count < target;
                    conn.Send(p[0] == Kind.Query ? Payload(Kind.Invitation, w => w.Write(waiting)) : Payload(Kind.Refused, null));
                    conn.CloseAfterSend();
                    connections.Remove(conn);
                }
            }

            private void OnClosed(Connection conn)
            {
                lock (sync)
                {
                    connections.Remove(conn);
                    Member m = members.Find(x => x.Connection == conn);
                    if (m != null)
                        Remove(m);
                }
            }

            private void Handle(Member m, byte[] p)
            {
                if (stopped || !members.Contains(m))
                    return;
                if (p[0] == Kind.Data && started)
                {
                    byte[] message = Payload(Kind.Message, w => { w.Write(m.Id); w.Write(p.Length - 1); w.Write(p, 1, p.Length - 1); });
                    foreach (Member other in members)
                    {
                        if (other != m)
                            other.Send(message);
                    }
                }
                else if (p[0] == Kind.Leave)
                {
                    Remove(m);
                    if (m.Connection != null)
                        m.Connection.CloseAfterSend();
                }
            }

            private void Add(Member m)
            {
                m.Id = "p" + nextId++;
                members.Add(m);
                sinceJoin.Restart();
                m.Send(Payload(Kind.Accepted, w => w.Write(m.Id)));
                Broadcast(Payload(Kind.Connecting, w => { w.Write(members.Count); w.Write(target); }));
                if (members.Count >= target)
                    Start();
            }

            // A member left: after the start the others are told and the room ends when no one is left;
            // before it the counts change, or the room closes if the host's own member left.
            private void Remove(Member m)
            {
                members.Remove(m);
                if (started)
                {
                    Broadcast(Payload(Kind.Left, w => w.Write(m.Id)));
                    if (members.Count == 0)
                        Stop(true);
                }
                else if (m.Connection == null)
                {
                    Broadcast(Payload(Kind.Closed, null));
                    Stop(true);
                }
                else
                {
                    Broadcast(Payload(Kind.Connecting, w => { w.Write(members.Count); w.Write(target); }));
                }
            }

            private void Start()
            {
                started = true;
                List<string> ids = members.ConvertAll(x => x.Id);
                Broadcast(Payload(Kind.Started, w =>
                {
                    w.Write(ids.Count);
                    ids.ForEach(w.Write);
                }));
            }

            private void Broadcast(byte[] payload)
            {
                foreach (Member m in members)
                    m.Send(payload);
            }
        }
    }
}
