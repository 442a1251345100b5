using System;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectSound;

namespace RM3DEngine
{
	public class RMListener : IDisposable
	{
		/// <summary>
		/// Both fields are assigned in the constructor, so the null checks in the setters never
		/// fail after construction.
		/// </summary>
		private Listener3D listener3D;
		private Listener3DSettings listener3DSetting;
		/// <summary> Primary buffer the listener is built on </summary>
		private Microsoft.DirectX.DirectSound.Buffer bTemp = null;
		/// <summary>
		/// Direct Sound 3 Listenner for listen 3D sounds
		/// </summary>
		public Listener3D Listener3D
		{
			get {return listener3D;}
		}
		/// <summary>
		/// Direct Sound 3 Listnner settings
		/// </summary>
		public	Listener3DSettings Listener3DSettings
		{
			get {return listener3DSetting;}
		}
		/// <summary>
		/// Sound Speed influence
		/// </summary>
		public float DopplerFactor
		{
			get { return listener3DSetting.DopplerFactor;}
			// The settings are a copy, so every change has to be written back through
			// AllParameters before the listener uses it.
			set 
			{ 
				listener3DSetting.DopplerFactor = value;
				if (null!=listener3D)
					listener3D.AllParameters = listener3DSetting;
			}
		}
		/// <summary>
		/// Attenuation on distance
		/// </summary>
		public float RolloffFactor
		{
			get { return listener3DSetting.RolloffFactor;}
			set 
			{ 
				listener3DSetting.RolloffFactor = value;
				if (null!=listener3D)
					listener3D.AllParameters = listener3DSetting;
			}
		}
		public RMListener()
		{
			// The listener needs a primary buffer with 3D control on RM3DCore.SoundDevice, so that
			// device must exist first.
			BufferDescription dscBuffer = new BufferDescription();
			dscBuffer.PrimaryBuffer = true;
			dscBuffer.Control3D = true;dscBuffer.ControlVolume=true;
			WaveFormat wfFormat = new WaveFormat();
			wfFormat.FormatTag = WaveFormatTag.Pcm;
			wfFormat.Channels = 1;
			wfFormat.SamplesPerSecond = 22050;
			wfFormat.BitsPerSample = 16;
			// 16 bits over 8 times 1 channel gives a block align of 2 bytes, and 22050 times 2
			// gives 44100 bytes per second.
			wfFormat.BlockAlign = (short)(wfFormat.BitsPerSample/ 8 * wfFormat.Channels);
			wfFormat.AverageBytesPerSecond = wfFormat.SamplesPerSecond * wfFormat.BlockAlign;

			listener3DSetting= new Listener3DSettings();
			bTemp = new Microsoft.DirectX.DirectSound.Buffer(dscBuffer, RM3DCore.SoundDevice);
			bTemp.Format = wfFormat;
			listener3D = new Listener3D(bTemp);
			// Set distance parameters to make it easier to
			// hear the sounds.
			listener3D.DopplerFactor = 1.0f;
			listener3D.RolloffFactor = 1.0f;

			// Read back after the direct sets so the cached settings match the listener; the
			// settings made above are replaced here.
			listener3DSetting = listener3D.AllParameters;
		}
		/// <summary>
		/// Move the Listener 3D to the 3D position
		/// </summary>
		/// <param name="_v3Position">3D position</param>
		public void Move(Vector3 _v3Position)
		{
			listener3DSetting.Position = _v3Position;
			if (null!=listener3D)
			{
				listener3D.AllParameters = listener3DSetting;
			}
		}
		/// <summary>
		/// Move the Listener 3D to the position with a speed
		/// </summary>
		/// <param name="_v3Position">Position</param>
		/// <param name="_v3Velocity">Speed</param>
		public void MoveSpeed(Vector3 _v3Position, Vector3 _v3Velocity)
		{
			listener3DSetting.Position = _v3Position;
			listener3DSetting.Velocity = _v3Velocity;

			if (null!=listener3D)
			{
				listener3D.AllParameters = listener3DSetting;
			}
		}
		/// <summary>
		/// Rotate the Listener with a 3D position and a top vector
		/// </summary>
		/// <param name="_v3Front">Position to look at</param>
		/// <param name="_v3Top">Top vector</param>
		public void Rotation(Vector3 _v3Front, Vector3 _v3Top)
		{
			listener3DSetting.OrientFront = _v3Front;
			listener3DSetting.OrientTop = _v3Top;
			if (null!=listener3D)
			{
				listener3D.AllParameters = listener3DSetting;
			}
		}
		public void Dispose()
		{
			// Throws if listener3D is null; the constructor always sets it unless it failed.
			if (!listener3D.Disposed)
				listener3D.Dispose();
			if (bTemp != null)
				bTemp.Dispose();
		}
	}
}
