// Stand-in for Managed DirectX 1.1, namespace Microsoft.DirectX.DirectSound: no sound is played.
// A wave file's header gives its format and duration; a buffer reports Playing from Play until
// that duration has passed (looping: until Stop). Loading a missing file fails.
using System;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectSound
{
    public enum CooperativeLevel { Normal = 1, Priority = 2 }
    public enum WaveFormatTag { Pcm = 1 }
    public enum Mode3D { Normal = 0, HeadRelative = 1, Disable = 2 }
    [Flags] public enum BufferPlayFlags { Default = 0, Looping = 1 }

    public struct Caps { public bool SecondaryStereo { get; set; } }

    public class Device : IDisposable
    {
        public void SetCooperativeLevel(Control owner, CooperativeLevel level) { }
        /// <summary>
        /// Always reports SecondaryStereo as true here, whatever the hardware, unlike DirectSound,
        /// which reports the sound card's capabilities.
        /// </summary>
        public Caps Caps { get { return new Caps { SecondaryStereo = true }; } }
        public bool Disposed { get; private set; }
        public void Dispose() { Disposed = true; }
    }

    public static class DSoundHelper { public static readonly float DefaultMaxDistance = 1e9f; }

    public struct WaveFormat
    {
        public WaveFormatTag FormatTag { get; set; }
        public short Channels { get; set; }
        public int SamplesPerSecond { get; set; }
        public short BitsPerSample { get; set; }
        public short BlockAlign { get; set; }
        public int AverageBytesPerSecond { get; set; }
    }

    public class BufferDescription
    {
        public bool PrimaryBuffer { get; set; }
        public bool Control3D { get; set; }
        public bool ControlVolume { get; set; }
        public bool ControlFrequency { get; set; }
        public bool Mute3DAtMaximumDistance { get; set; }
        public WaveFormat Format { get; set; }
    }

    public struct BufferStatus
    {
        public bool Playing { get; set; }
        public bool BufferLost { get; set; }
    }

    public class Buffer : IDisposable
    {
        public Buffer(BufferDescription description, Device device) { Format = description.Format; }
        protected Buffer() { }
        public WaveFormat Format { get; set; }
        public int Frequency { get; set; }
        public bool Disposed { get; private set; }
        public virtual void Dispose() { Disposed = true; }
    }

    public class SecondaryBuffer : Buffer
    {
        readonly int dataBytes;
        DateTime start;
        bool playing, looping;
        double offsetSeconds;

        public SecondaryBuffer(string file, Device device) : this(file, new BufferDescription(), device) { }

        /// <summary> Reads the RIFF header of the wave file, and writes its format into the description. </summary>
        public SecondaryBuffer(string file, BufferDescription description, Device device)
        {
            if (!File.Exists(file)) throw new FileNotFoundException("Wave file not found", file);
            using (BinaryReader r = new BinaryReader(File.OpenRead(file)))
            {
                if (new string(r.ReadChars(4)) != "RIFF") throw new InvalidDataException("Not a wave file: " + file);
                r.ReadInt32();
                if (new string(r.ReadChars(4)) != "WAVE") throw new InvalidDataException("Not a wave file: " + file);
                WaveFormat format = new WaveFormat();
                while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                {
                    string id = new string(r.ReadChars(4));
                    int size = r.ReadInt32();
                    long next = r.BaseStream.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        format.FormatTag = (WaveFormatTag)r.ReadInt16();
                        format.Channels = r.ReadInt16();
                        format.SamplesPerSecond = r.ReadInt32();
                        format.AverageBytesPerSecond = r.ReadInt32();
                        format.BlockAlign = r.ReadInt16();
                        format.BitsPerSample = r.ReadInt16();
                    }
                    else if (id == "data")
                        dataBytes = size;
                    r.BaseStream.Position = next;
                }
                Format = format;
                Frequency = format.SamplesPerSecond;
                description.Format = format;
            }
        }

        /// <summary> Length of the sound in seconds, at the buffer's frequency. </summary>
        public double Duration
        {
            get
            {
                if (Format.AverageBytesPerSecond == 0) return 0;
                double rate = Format.SamplesPerSecond == 0 || Frequency == 0 ? 1 : (double)Frequency / Format.SamplesPerSecond;
                return dataBytes / (double)Format.AverageBytesPerSecond / rate;
            }
        }

        public bool NotVirtualized { get { return false; } }

        public void Play(int priority, BufferPlayFlags flags)
        {
            if (!playing || !Status.Playing) { start = DateTime.Now; }
            playing = true;
            looping = (flags & BufferPlayFlags.Looping) != 0;
        }

        /// <summary>
        /// Stop rewinds to the start here, so the next Play begins again from zero, unlike
        /// DirectSound, where Stop leaves the play cursor where it stopped and Play resumes from
        /// there.
        /// </summary>
        public void Stop() { playing = false; offsetSeconds = 0; }

        public void SetCurrentPosition(int position)
        {
            offsetSeconds = Format.AverageBytesPerSecond == 0 ? 0 : position / (double)Format.AverageBytesPerSecond;
            start = DateTime.Now;
        }

        /// <summary>
        /// Restore does nothing, and Status never sets BufferLost, so a buffer is never lost here,
        /// unlike DirectSound, where a buffer can be lost and must be restored before it plays
        /// again.
        /// </summary>
        public void Restore() { }

        public BufferStatus Status
        {
            get
            {
                bool on = playing && (looping || offsetSeconds + (DateTime.Now - start).TotalSeconds < Duration);
                return new BufferStatus { Playing = on };
            }
        }
    }

    public struct Buffer3DSettings
    {
        public Mode3D Mode { get; set; }
        public float MinDistance { get; set; }
        public float MaxDistance { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 Velocity { get; set; }
    }

    public class Buffer3D : IDisposable
    {
        public Buffer3D(SecondaryBuffer buffer) { }
        /// <summary>
        /// AllParameters, Position, MinDistance and MaxDistance are separate stored values here, so
        /// setting one leaves the others unchanged, unlike DirectSound, where they all read and
        /// write the same 3D parameters of the buffer.
        /// </summary>
        public Buffer3DSettings AllParameters { get; set; }
        public Vector3 Position { get; set; }
        public float MinDistance { get; set; }
        public float MaxDistance { get; set; }
        public bool Disposed { get; private set; }
        public void Dispose() { Disposed = true; }
    }

    public struct Listener3DSettings
    {
        public float DopplerFactor { get; set; }
        public float RolloffFactor { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 Velocity { get; set; }
        public Vector3 OrientFront { get; set; }
        public Vector3 OrientTop { get; set; }
    }

    public class Listener3D : IDisposable
    {
        public Listener3D(Buffer primary) { }
        public Listener3DSettings AllParameters { get; set; }
        public float DopplerFactor { get; set; }
        public float RolloffFactor { get; set; }
        public Vector3 Position { get; set; }
        public bool Disposed { get; private set; }
        public void Dispose() { Disposed = true; }
    }
}
