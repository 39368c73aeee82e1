// Stand-in for the Beckhoff ADS client 4.x: the enums, event arguments, stream and reader that
// TwincatDevice uses.
using System;
using System.IO;
using System.Text;

namespace TwinCAT
{
    public enum ConnectionState
    {
        None,
        Disconnected,
        Connected,
        Lost,
    }

    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionStateChangedEventArgs(ConnectionState newState) { NewState = newState; }

        public ConnectionState NewState { get; private set; }
    }
}

namespace TwinCAT.Ads
{
    public enum AdsState
    {
        Invalid,
        Idle,
        Reset,
        Init,
        Start,
        Run,
        Stop,
        Config,
        Error,
    }

    public enum AdsTransMode
    {
        None,
        Cyclic,
        OnChange,
    }

    public struct StateInfo
    {
        public AdsState AdsState;
    }

    public class AdsStateChangedEventArgs : EventArgs
    {
        public AdsStateChangedEventArgs(StateInfo state) { State = state; }

        public StateInfo State { get; private set; }
    }

    public class AdsNotificationEventArgs : EventArgs
    {
        public AdsNotificationEventArgs(int notificationHandle, AdsStream dataStream, int offset)
        {
            NotificationHandle = notificationHandle;
            DataStream = dataStream;
            Offset = offset;
        }

        public int NotificationHandle { get; private set; }
        public AdsStream DataStream { get; private set; }
        public int Offset { get; private set; }
    }

    public class AdsNotificationErrorEventArgs : EventArgs
    {
    }

    /// <summary>An ADS error of the simulated target.</summary>
    public class AdsErrorException : Exception
    {
        public AdsErrorException(string message) : base(message) { }
    }

    /// <summary>Holds the bytes of one variable, as the PLC sends them.</summary>
    public class AdsStream : MemoryStream
    {
        public AdsStream(int length) : base(new byte[length], 0, length, true, true)
        {
        }
    }

    /// <summary>Reads PLC values from little-endian bytes.</summary>
    public class AdsBinaryReader : BinaryReader
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        public AdsBinaryReader(Stream stream) : base(stream)
        {
        }

        /// <summary>Reads up to byteLength bytes and cuts the text at the first NUL.</summary>
        public string ReadPlcAnsiString(int byteLength)
        {
            byte[] bytes = ReadBytes((int)Math.Min(byteLength, BaseStream.Length - BaseStream.Position));
            int end = Array.IndexOf(bytes, (byte)0);
            return Encoding.Latin1.GetString(bytes, 0, end < 0 ? bytes.Length : end);
        }

        /// <summary>TIME is held as milliseconds.</summary>
        public TimeSpan ReadPlcTIME()
        {
            return TimeSpan.FromMilliseconds(ReadUInt32());
        }

        /// <summary>DATE is held as seconds since 1970-01-01.</summary>
        public DateTime ReadPlcDATE()
        {
            return Epoch.AddSeconds(ReadUInt32());
        }
    }
}

namespace TwinCAT.Ads.ValueAccess
{
    public enum ValueAccessMode
    {
        IndexGroupOffset,
        Symbolic,
        IndexGroupOffsetPreferred,
    }
}
