using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectSound;

namespace RM3DEngine {

	/// <summary>
	/// Wraps one DirectSound secondary buffer and its 3D companion buffer; a file that cannot be
	/// read leaves the previous buffers in place, so members must be called only after a
	/// successful load.
	/// </summary>
	public class RMSound3D : IDisposable	{		
		private string sName;
		public string Name {
			get { return sName; }
			set { sName = value; }
		}
		
		// This object will be used tu play the sound
		private SecondaryBuffer secondaryBuffer = null;
		public SecondaryBuffer SecondaryBuffer {
			get { return secondaryBuffer; }
		}
		
		// Par contre, le 3DBuffer est par instance aussi  
		private Buffer3D buffer3D = null;
		private Buffer3DSettings buffer3DSettings;
		
		//  Sauvons le chemin du sound file
		private string sSoundFile = "";
		// Assign the sound buffer's position
		public Vector3 Position {
			// Unlike MinDistance and MaxDistance, this accessor has no null check and needs a
			// loaded 3D buffer.
			set { buffer3D.Position = value; }
			get { return buffer3D.Position; }
		}
		//  Get/Set the MinDistance for 3D Calculations
		public float MinDistance {
			get {
				if ( null != buffer3D )
					return buffer3D.MinDistance;
				// -1 stands for "no 3D buffer loaded", since a real distance is never negative.
				return -1;
			}
			set {
				if ( null != buffer3D )
					buffer3D.MinDistance = value;
			}
		}
		// Get/Set the MaxDistance for 3D calculations
		public float MaxDistance {
			get {
				if ( null != buffer3D )
					return buffer3D.MaxDistance;
				return -1;
			}
			set {
				if ( null != buffer3D )
					buffer3D.MaxDistance = value;
			}
		}
		// Constructor	
		public RMSound3D(string _sName){
			sName = _sName;
		}
		// Charge un fichier wav en 3D
		private void LoadWavSoundFile(string _sFileName, bool _bMute3DAtMaximumDistance){
			//  Set the buffer description
			BufferDescription soundBufferDescription = new BufferDescription();

			//  Required for 3D buffers
			soundBufferDescription.Control3D = true;

			//  We want to control the volume
			soundBufferDescription.ControlVolume = true;

			//  We want to control the frequency
			soundBufferDescription.ControlFrequency = true;

			//  Want the sound to mute at the maximum distance, yes or no?
			soundBufferDescription.Mute3DAtMaximumDistance = _bMute3DAtMaximumDistance;

			//  Stop the current buffer
			if ( null != secondaryBuffer ) {
				// Rewinding after the stop means a reload never resumes from the old play cursor.
				secondaryBuffer.Stop();
				secondaryBuffer.SetCurrentPosition( 0 );
			}
			//  Create the new SecondaryBuffer using the file name,
			//  Buffer description, and our current sound device
			try {
				SecondaryBuffer nouveau = new SecondaryBuffer(_sFileName, soundBufferDescription, RM3DCore.SoundDevice);
				// The new buffer replaces the previous pair, which is released.
				if ( null != secondaryBuffer )
					secondaryBuffer.Dispose();
				if ( null != buffer3D )
					buffer3D.Dispose();
				buffer3D = null;
				secondaryBuffer = nouveau;

				//  Current version of DirectX does not support all 3D buffer flags.
				//  NotVirtualized means that the algorithm is not supported under
				//  the current CPU.
				//  See DirectX documentation for more information on this.
				if ( secondaryBuffer.NotVirtualized )
					Console.WriteLine("The 3D virtualization algorithm requested is not supported under this operating system.  It is available only on Windows 2000, Windows ME, and Windows 98 with WDM drivers and beyond. This buffer was created without virtualization.");
			}
			catch (ArgumentException e) {
				//  Wave file must be mono for 3D control.
				Console.WriteLine(e.Message + " Wave file must be mono for 3D control.");
				// On failure the method returns before sSoundFile is updated, so a later restore
				// reloads the last file that loaded successfully.
				return;
			}
			catch {
				Console.WriteLine("Could not create sound buffer.");
				return;
			}

			//  For 3D buffers, the sound must be PCM format.
			//  Check to see if the wave is PCM.
			if ( 1 != (1 & (int)soundBufferDescription.Format.FormatTag) ) {
				Console.WriteLine("Wave file must be PCM for 3D control.");
				//  Clean up
				if ( null != secondaryBuffer )
					secondaryBuffer.Dispose();
				// Cleared so the methods that check for null see that no buffer is loaded.
				secondaryBuffer = null;
				return;
			}

			//  Now let's get the 3D buffer settings.
			try {
				buffer3D = new Buffer3D(secondaryBuffer);
			}
			catch (DirectXException ) {
				//  We could not initialize the 3D buffer from the secondary buffer.
				Console.WriteLine("Could not Get the 3D buffer from the secondary buffer");
				return;
			}

			//  All right, let's store the 3D settings from the buffer.
			buffer3DSettings = buffer3D.AllParameters;

			//  Set the mode to head relative.
			//  (Mode3D.HeadRelative)
			//  We can also disable the 3D effects.
			//  (Mode3D.Disable)
			//  Or, set it to mode Mode3D.Normal
			buffer3DSettings.Mode = Mode3D.HeadRelative;

			//  Assign the buffer settings we just called.
			buffer3D.AllParameters = buffer3DSettings;
			// Remembered so that Play can reload the same file after the buffer is lost.
			sSoundFile = _sFileName;
		}
		public void LoadWavSoundFile(string _sFileName){
			LoadWavSoundFile(_sFileName, false);
		}
		public void LoadWavSoundFile(string _sFileName, float _fMinDistance, float _fMaxDistance){
			LoadWavSoundFile(_sFileName, _fMinDistance, _fMaxDistance, false);
		}
		public void LoadWavSoundFile(string _sFileName, float _fMinDistance, float _fMaxDistance, bool _bMute3DAtMaximumDistance){
			// The distances are written into the settings copy afterwards, so they override
			// whatever the load read back from the buffer.
			LoadWavSoundFile(_sFileName, _bMute3DAtMaximumDistance);
			//  Set the distance where the sound stops getting louder.
			buffer3DSettings.MinDistance =_fMinDistance;

			//  Set the distance where the sound is so far away it can't get any quieter.
			buffer3DSettings.MaxDistance = _fMaxDistance;

			//  Apply our buffer settings.
			if ( null != buffer3D )
				buffer3D.AllParameters = buffer3DSettings;	
		}
		// Stoper le son      
		public void Stop(){
			// Stoppe le son
			if ( null != buffer3D ){
				// The guard checks buffer3D but then uses secondaryBuffer; both are set together
				// on a successful load, and a failed reload clears buffer3D.
				secondaryBuffer.Stop();
				secondaryBuffer.SetCurrentPosition( 0 );
			}
		}
		// Bouge le son
		public void Move(Vector3 _v3Position){
			buffer3DSettings.Position = _v3Position;
			if ( null != buffer3D ){
				// Only the position is pushed here, while MoveSpeed pushes every parameter,
				// including velocity.
				buffer3D.Position = buffer3DSettings.Position;
			}
		}

		// Bouge la position et la vitesse du son
		public void MoveSpeed(Vector3 _v3Position, Vector3 _v3Velocity){
			buffer3DSettings.Position = _v3Position;
			buffer3DSettings.Velocity = _v3Velocity;
			if ( null != buffer3D ){
				buffer3D.AllParameters = buffer3DSettings;
			}
		}

		// Essaye de restorer le buffer si c'est en Lost
		private bool RestoreBuffer(){
			// Test si le buffer de son est perdu
			BufferStatus soundStatus = secondaryBuffer.Status;
			// Si non, il n'est pas perdu
			if ( !soundStatus.BufferLost ) return false;
			// Essaye de restore
			do {
				// Restore is retried until the status no longer reports the buffer as lost; this
				// blocks for as long as the device keeps it lost.
				secondaryBuffer.Restore();
				soundStatus = secondaryBuffer.Status;
			} while ( soundStatus.BufferLost );
			return true;
		}

		// Joue le son avec flags
		public void Play(BufferPlayFlags _flags){
			// Restore le buffer si c'était lost (recharger en cas de restore)
			if ( RestoreBuffer() ){
				// Restoring brings back the memory but not the wave data, so the file is reloaded.
				// The reload uses the two-argument overload, which resets the mute flag and the
				// distances to their defaults.
				LoadWavSoundFile(sSoundFile);
				secondaryBuffer.SetCurrentPosition(0);
			}
			// Essaye de jouer le son
			secondaryBuffer.Play(0, _flags);
		}
		// Joue le son standard
		public void Play(){
			// Restore le buffer si c'était lost (recharger en cas de restore)
			if ( RestoreBuffer() ){
				LoadWavSoundFile(sSoundFile);
				secondaryBuffer.SetCurrentPosition(0);
			}
			// Essaye de jouer le son
			secondaryBuffer.Play(0, BufferPlayFlags.Default);
		}
		/// IDisposable implementation
		public void Dispose(){
			// Test if the sound buffer isn't disposed
			if ( null != secondaryBuffer && !secondaryBuffer.Disposed )
				secondaryBuffer.Dispose();
			// Test if the 3D buffer isn't disposed
			if ( null != buffer3D && !buffer3D.Disposed )
				buffer3D.Dispose();
		}
	}
}
