/*
 * Computes Direct3D view and projection matrices for one camera and sets them on the device at
 * index ID3DDeviceID in RM3DCore.D3DDevices. With UseTarget, Evaluate looks from Position toward
 * Target's position, or toward LocalTarget when Target is null. Otherwise it inverts the camera's
 * own rotation and translation. EvaluateStereo builds a view for one eye, chosen by LeftEyeFrame.
 * EvaluateStatic sets a fixed view at the origin. All three use the same projection. Dispose also
 * disposes Target, so the camera owns that object.
 */
using System;

namespace RM3DEngine
{
	public class RMCamera : IDisposable
	{
        private RMObject target = null;
        public Microsoft.DirectX.Vector3 LocalTarget = Microsoft.DirectX.Vector3.Empty;
        public Microsoft.DirectX.Vector3 Position = Microsoft.DirectX.Vector3.Empty;
        public Microsoft.DirectX.Vector3 Rotation = Microsoft.DirectX.Vector3.Empty;
        private bool useTarget = true;
        private bool bLeftEyeFrame=false;
        private int iD3DDeviceID=0;
        /// <summary>
        /// Angle in radians, used as the field of view in every projection below.
        /// </summary>
        private float fov = 1.0471976f; // Math.PI/3.0f;	//Field of View
        public bool LeftEyeFrame
        {
            get { return bLeftEyeFrame; }
            set { bLeftEyeFrame = value; }
        }
        public bool UseTarget
        {
            get { return useTarget; }
            set { useTarget = value; }
        }
        public RMObject Target
        {
            get {return target;}
            set  {target = value;}
        }
        public float FOV
        {
            get { return fov; }
            set { fov = value; }
        }
        /// <summary>
        /// Must be a valid index into RM3DCore.D3DDevices before any Evaluate method runs.
        /// </summary>
        public int ID3DDeviceID
        {
            get { return iD3DDeviceID; }
            set { iD3DDeviceID = value; }
        }
        public RMCamera()
		{
		}
        public RMCamera(int _iD3DDeviceID)
        {
            iD3DDeviceID = _iD3DDeviceID;
        }
		internal void Evaluate()
		{
            Microsoft.DirectX.Matrix matView;
            // A non-null Target overrides LocalTarget. The up vector is fixed at +Y, so roll is
            // ignored in this mode.
            if (useTarget)
                matView = Microsoft.DirectX.Matrix.LookAtLH(Position, (Target!=null)?Target.Position:LocalTarget, new Microsoft.DirectX.Vector3(0, 1, 0));
            else
            {
                // Rotation then translation gives the camera's world matrix; inverting it gives
                // the view matrix, which maps world space into camera space.
                matView = Microsoft.DirectX.Matrix.RotationYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) *
                    Microsoft.DirectX.Matrix.Translation(Position);
                matView.Invert();
            }
			// Aspect ratio is fixed at 4:3, with near plane 0.01 and far plane 10000, whatever the
			// real viewport is.
			Microsoft.DirectX.Matrix Projection = Microsoft.DirectX.Matrix.PerspectiveFovLH(fov, 1.3333334f, 0.01f, 10000.0f);
            RM3DCore.D3DDevices[iD3DDeviceID].SetTransform(Microsoft.DirectX.Direct3D.TransformType.View, matView);
            RM3DCore.D3DDevices[iD3DDeviceID].SetTransform(Microsoft.DirectX.Direct3D.TransformType.Projection, Projection);
		}
        /// <summary>
        /// Places one eye beside a shared target point so that left and right frames converge on
        /// it; call it once per eye with LeftEyeFrame set accordingly.
        /// </summary>
        internal void EvaluateStereo()
        {

            float	fSep		= 5;                                       // Stereo separation
            float fEye		= 0.5f;                                    // Distance to camera plane
            Microsoft.DirectX.Matrix matView;
            Microsoft.DirectX.Vector3 ptTarget;
            if(useTarget) {
                matView = Microsoft.DirectX.Matrix.LookAtLH(Position, (Target != null) ? Target.Position : LocalTarget, new Microsoft.DirectX.Vector3(0, 1, 0));
                ptTarget = (Target != null) ? Target.Position : LocalTarget;
            }
            else
            {
                // With no target, the point one unit ahead on +Z is used, then shifted by the
                // rotated position below.
                ptTarget = new Microsoft.DirectX.Vector3(0, 0, 1);
                matView = Microsoft.DirectX.Matrix.RotationYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) *
                      Microsoft.DirectX.Matrix.Translation(Position);
                matView.Invert();
            }
            // get camera Up direction
            Microsoft.DirectX.Vector3 InitialUp=new Microsoft.DirectX.Vector3(0,1,0);
            Microsoft.DirectX.Vector3 InitialFront = new Microsoft.DirectX.Vector3(0,0,1);
            // Up, front and position are all rotated by the same yaw, pitch and roll taken from
            // Rotation.
            Microsoft.DirectX.Vector3 CameraUp = Microsoft.DirectX.Vector3.TransformCoordinate(InitialUp, Microsoft.DirectX.Matrix.RotationYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z));
            Microsoft.DirectX.Vector3 CameraFront = Microsoft.DirectX.Vector3.TransformCoordinate(InitialFront, Microsoft.DirectX.Matrix.RotationYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z));
            Microsoft.DirectX.Vector3 ConvPosition = Microsoft.DirectX.Vector3.TransformCoordinate(Position, Microsoft.DirectX.Matrix.RotationYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z));
            // Example: with Position (0,0,0) and Rotation zero, ConvPosition is zero and ptTarget
            // stays (0,0,1).
            ptTarget = ptTarget + ConvPosition;

            // The eye sits fSep units back from the target along the camera front; continuing the
            // example, ptFront is (0,0,-4).
            Microsoft.DirectX.Vector3 ptFront=ptTarget - CameraFront * fSep;
            // Equals CameraFront * fSep, so after normalizing it is the front direction.
            Microsoft.DirectX.Vector3 ptDirection = ptTarget - ptFront;  // Forward direction
            ptDirection.Normalize();
            Microsoft.DirectX.Vector3 ptUp		= Microsoft.DirectX.Vector3.Normalize(CameraUp);   // Up direction

            // With direction (0,0,1) and up (0,1,0) the cross product is (-1,0,0); scaled by fEye
            // it becomes (-0.5,0,0).
            Microsoft.DirectX.Vector3 ptRight	= Microsoft.DirectX.Vector3.Cross(ptDirection, ptUp);  // Right direction
            ptRight.Normalize();
            ptRight	= ptRight * fEye;                                     // Scale right direction by the eye offset
            // In the example the left eye lands at (0.5,0,-4) and the right eye at (-0.5,0,-4), so
            // the eyes are 2 * fEye apart.
            if (LeftEyeFrame)
                ptFront =	ptFront	- ptRight;                                // Subtract right direction from eye position
            else
                ptFront = ptFront + ptRight;                                 // Add right direction to eye position

            // This replaces the matView set in the branches above; both eyes aim at the same
            // ptTarget.
            matView = Microsoft.DirectX.Matrix.LookAtLH(ptFront, ptTarget , CameraUp);

			Microsoft.DirectX.Matrix Projection = Microsoft.DirectX.Matrix.PerspectiveFovLH(fov, 1.3333334f, 0.01f, 10000.0f);
            RM3DCore.D3DDevices[iD3DDeviceID].SetTransform(Microsoft.DirectX.Direct3D.TransformType.View, matView);
            RM3DCore.D3DDevices[iD3DDeviceID].SetTransform(Microsoft.DirectX.Direct3D.TransformType.Projection, Projection);
        }
        /// <summary>
        /// Zero rotation and zero translation give the identity, so the view is fixed at the origin
        /// looking down +Z, ignoring Position, Rotation and Target.
        /// </summary>
        internal void EvaluateStatic()
        {
            Microsoft.DirectX.Matrix matView;
            matView = Microsoft.DirectX.Matrix.RotationYawPitchRoll(0,0,0) *
                Microsoft.DirectX.Matrix.Translation(0,0,0);
            matView.Invert();
            Microsoft.DirectX.Matrix Projection = Microsoft.DirectX.Matrix.PerspectiveFovLH(fov, 1.3333334f, 0.01f, 10000.0f);
            RM3DCore.D3DDevices[iD3DDeviceID].SetTransform(Microsoft.DirectX.Direct3D.TransformType.View, matView);
            RM3DCore.D3DDevices[iD3DDeviceID].SetTransform(Microsoft.DirectX.Direct3D.TransformType.Projection, Projection);
        }
        /// <summary>
        /// Disposes the Target object as well, so a target shared with other code is disposed here
        /// too.
        /// </summary>
        public void Dispose()
        {
            if (target != null)
                target.Dispose();
        }
	}
}
