/*
 * Holds one DirectSound secondary buffer loaded from a WAV file and created on
 * RM3DCore.SoundDevice, so the core's sound device must be set up before loading. Loading again
 * stops and releases the previous buffer first. Stop also rewinds, so the next Play starts from
 * the beginning.
 */
using System;
using Microsoft.DirectX.DirectSound;

namespace RM3DEngine
{
    public class RMSound2D : IDisposable
    {
        #region Attributes
        string sName;
        string sSoundFile;
        SecondaryBuffer secondaryBuffer; 
        #endregion

        #region Properties
        public string Name
        {
            get { return sName; }
            set { sName = value; }
        }
        
        public SecondaryBuffer SecondaryBuffer
        {
            get { return secondaryBuffer; }
        }
        
        public string SoundFile
        {
            get { return sSoundFile; }
        }
        #endregion

        #region Public Methods
        public RMSound2D(string _sName)
        {
            sName = _sName;
        }
        
        public RMSound2D(string _sName, string _sFileWavName) : this(_sName)
        {
            LoadWavSoundFile(_sFileWavName);
        }
        
        /// <summary>
        /// The old buffer is stopped and disposed before the new one is created, so a single
        /// RMSound2D never holds two buffers.
        /// </summary>
        public void LoadWavSoundFile(string _sFileWavName)
        {
            if (secondaryBuffer != null)
            {
                secondaryBuffer.Stop();
                secondaryBuffer.Dispose();
                secondaryBuffer = null;
            }
            
            secondaryBuffer = new SecondaryBuffer(_sFileWavName, RM3DCore.SoundDevice);
            sSoundFile = _sFileWavName;
        }

        /// <summary>
        /// The 0 is the DirectSound priority; BufferPlayFlags.Looping keeps playing until Stop is
        /// called.
        /// </summary>
        public void Play(BufferPlayFlags _flags)
        {
            secondaryBuffer.Play(0, _flags); 
        }

        /// <summary>
        /// Flags of 0 play the buffer once from its current position.
        /// </summary>
        public void Play()
        {
            secondaryBuffer.Play(0, 0); 
        }

        public void Stop()
        {
            if (null != secondaryBuffer)
            {
                secondaryBuffer.Stop();
                secondaryBuffer.SetCurrentPosition(0);
            }
        }
        
        /// <summary>
        /// Safe to call more than once, since an already disposed buffer is skipped.
        /// </summary>
        public void Dispose()
        {
            if (secondaryBuffer != null && !secondaryBuffer.Disposed)
            secondaryBuffer.Dispose();
        }
        #endregion
    }
}
