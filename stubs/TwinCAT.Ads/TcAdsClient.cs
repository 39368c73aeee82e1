// Stand-in for the Beckhoff ADS client 4.x: a client that talks to a SimulatedTarget in this process
// instead of a PLC; events are raised on the calling thread.
using System;
using System.Collections.Generic;
using System.Threading;
using TwinCAT.Ads.TypeSystem;

namespace TwinCAT.Ads
{
    public class TcAdsClient : IDisposable
    {
        private const int TargetPortNotFound = 6;

        private string netId;
        private readonly Dictionary<int, KeyValuePair<Symbol, AdsStream>> notifications = new Dictionary<int, KeyValuePair<Symbol, AdsStream>>();
        private static int lastHandle;
        // A PLC sends the first sample of a new notification after the caller has its handle: it
        // waits here and goes out, on the calling thread, when the client next talks to the target.
        private readonly Queue<int> firstSamples = new Queue<int>();

        public event EventHandler<AdsNotificationEventArgs> AdsNotification;
        public event EventHandler<AdsNotificationErrorEventArgs> AdsNotificationError;
        public event EventHandler AdsSymbolVersionChanged;
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;
        public event EventHandler<AdsStateChangedEventArgs> AdsStateChanged;

        /// <summary>Accepted; the stand-in always raises its events on the calling thread.</summary>
        public bool Synchronize { get; set; }

        public ConnectionState ConnectionState
        {
            get { return Reachable() != null ? ConnectionState.Connected : ConnectionState.Disconnected; }
        }

        public void Connect(string netId, int port)
        {
            if (string.IsNullOrEmpty(netId))
                throw new ArgumentException("AmsNetId is empty.", nameof(netId));
            Disconnect();
            this.netId = netId;
            SimulatedTarget.Find(netId)?.Attach(this);
        }

        public int TryReadState(out StateInfo stateInfo)
        {
            SendFirstSamples();
            stateInfo = default(StateInfo);
            SimulatedTarget target = Reachable();
            if (target == null)
                return TargetPortNotFound;
            stateInfo.AdsState = target.AdsState;
            return 0;
        }

        public StateInfo ReadState()
        {
            int error = TryReadState(out StateInfo stateInfo);
            if (error != 0)
                throw new AdsErrorException("Target port not found.");
            return stateInfo;
        }

        /// <summary>
        /// transMode, cycleTime, maxDelay and userData are ignored here: a sample goes out each
        /// time the simulated target reports a change to the symbol, and the event args carry no
        /// user data. The real client instead samples cyclically or on change at cycleTime, bounded
        /// by maxDelay, and hands userData back with each notification.
        /// </summary>
        public int AddDeviceNotification(string variableName, AdsStream dataStream, AdsTransMode transMode, int cycleTime, int maxDelay, object userData)
        {
            SendFirstSamples();
            Symbol symbol = Target().FindSymbol(variableName);
            if (symbol == null)
                throw new AdsErrorException("Symbol not found: " + variableName);
            int handle = Interlocked.Increment(ref lastHandle);
            lock (notifications)
            {
                notifications[handle] = new KeyValuePair<Symbol, AdsStream>(symbol, dataStream);
                firstSamples.Enqueue(handle);
            }
            return handle;
        }

        public void DeleteDeviceNotification(int notificationHandle)
        {
            lock (notifications) notifications.Remove(notificationHandle);
        }

        /// <summary>Stores the value's bytes at the symbol with this index group and offset.</summary>
        public void WriteAny(long indexGroup, long indexOffset, object value)
        {
            SendFirstSamples();
            Target().Write(indexGroup, indexOffset, value);
        }

        public void Disconnect()
        {
            lock (notifications)
            {
                notifications.Clear();
                firstSamples.Clear();
            }
            SimulatedTarget.Find(netId)?.Detach(this);
            netId = null;
        }

        public void Dispose()
        {
            Disconnect();
        }

        internal SimulatedTarget Target()
        {
            return Reachable() ?? throw new AdsErrorException("Target port not found.");
        }

        /// <summary>The target this client is connected to while its link answers, else null.</summary>
        private SimulatedTarget Reachable()
        {
            SimulatedTarget target = SimulatedTarget.Find(netId);
            return target != null && target.Connected ? target : null;
        }

        /// <summary>Sends the symbol's current bytes to every notification of this client on it.</summary>
        internal void SymbolChanged(Symbol symbol)
        {
            List<KeyValuePair<int, KeyValuePair<Symbol, AdsStream>>> matches = new List<KeyValuePair<int, KeyValuePair<Symbol, AdsStream>>>();
            lock (notifications)
            {
                foreach (var entry in notifications)
                    if (entry.Value.Key == symbol)
                        matches.Add(entry);
            }
            foreach (var entry in matches)
                Notify(entry.Key, symbol, entry.Value.Value);
        }

        internal void RaiseAdsSymbolVersionChanged()
        {
            AdsSymbolVersionChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseAdsStateChanged(AdsState state)
        {
            AdsStateChanged?.Invoke(this, new AdsStateChangedEventArgs(new StateInfo { AdsState = state }));
        }

        internal void RaiseConnectionStateChanged(ConnectionState newState)
        {
            ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(newState));
        }

        private void SendFirstSamples()
        {
            while (true)
            {
                KeyValuePair<Symbol, AdsStream> entry;
                int handle;
                lock (notifications)
                {
                    if (firstSamples.Count == 0) return;
                    handle = firstSamples.Dequeue();
                    if (!notifications.TryGetValue(handle, out entry)) continue;
                }
                Notify(handle, entry.Key, entry.Value);
            }
        }

        private void Notify(int handle, Symbol symbol, AdsStream stream)
        {
            lock (symbol)
            {
                stream.Position = 0;
                stream.Write(symbol.Bytes, 0, (int)Math.Min(symbol.Bytes.Length, stream.Length));
            }
            stream.Position = 0;
            AdsNotification?.Invoke(this, new AdsNotificationEventArgs(handle, stream, 0));
        }
    }
}
