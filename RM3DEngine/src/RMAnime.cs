using System;
using System.IO;


using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace RM3DEngine {
	/// <summary>
	/// Custom frame has an additional transform matrix.
	/// </summary>
	public class CustomFrame : Frame {
		protected Matrix customTransform = Matrix.Identity;

		/// <summary>
		/// Construction.
		/// </summary>
		public CustomFrame() {}
		
		/// <summary>
		/// Construction.
		/// </summary>
		/// <param name="name"></param>
		public CustomFrame(string name) {
			Name = name;
		}

		public Matrix CustomTransform {
			get { return customTransform; }
			set { customTransform = value; }
		}
	}
	
	/// <summary>
	/// Custom mesh container class.
	/// Stores textures of all sub mesh.
	/// </summary>
	public class CustomMeshContainer : MeshContainer {
		string xFilePath;
		Texture[] textures;
		
		/// <summary>
		/// Construction
		/// </summary>
		/// <param name="xFilePath"></param>
		/// <param name="name"></param>
		/// <param name="meshData"></param>
		/// <param name="materials"></param>
		/// <param name="effectInstances"></param>
		/// <param name="adjacency"></param>
		/// <param name="skinInfo"></param>
		public CustomMeshContainer(string xFilePath, string name, MeshData meshData, ExtendedMaterial[] materials, EffectInstance[] effectInstances, GraphicsStream adjacency, SkinInformation skinInfo) {
			Name = name;
			MeshData = meshData;
			SetMaterials(materials);
			SetEffectInstances(effectInstances);
			SetAdjacency(adjacency);
			SkinInformation = skinInfo;
			
			textures = null;
			this.xFilePath = xFilePath;
		}
		
		/// <summary>
		/// Create all the texture objects for each material
		/// </summary>
		public void Initialize() {
			// Extract everything we have a name for
			ExtendedMaterial[] mat = GetMaterials();
			// One slot per material, matching subset index i in DoRender; materials without a
			// texture name leave a null slot, which unbinds the texture during drawing.
			textures = new Texture[mat.Length];
			for( int i = 0; i < mat.Length; i++ ){
				if( mat[i].TextureFilename != null){
					// On récupére le chemin du fichier x
					string texFile = Path.Combine(Path.GetDirectoryName(xFilePath), mat[i].TextureFilename);
					textures[i] = TextureLoader.FromFile( MeshData.Mesh.Device, texFile);
				}
			}
		}
		
		public Texture[] Textures {
			get { return textures; }
		}
	}
	
	/// <summary>
	/// Custom allocate hierarchy class.
	/// </summary>
	public class CustomAllocateHierarchy : AllocateHierarchy{
		string xFilePath;
		
		/// <summary>
		/// Construction.
		/// </summary>
		/// <param name="xFilePath"></param>
		public CustomAllocateHierarchy( string xFilePath ){
			this.xFilePath = xFilePath;
		}
		
		public override Frame CreateFrame( string name ){
			// Make a custom frame class object and return it, the callee will cast it to Frame class object
			CustomFrame frame = new CustomFrame( name );
			return frame;
		}
		
		public override MeshContainer CreateMeshContainer( string name, MeshData meshData, ExtendedMaterial[] materials, EffectInstance[] effectInstances, GraphicsStream adjacency, SkinInformation skinInfo){
			// Make a custom mesh container class object and return it
			CustomMeshContainer meshContainer = new CustomMeshContainer(xFilePath, name, meshData, materials, effectInstances, adjacency, skinInfo);
			// Textures load while the hierarchy is being read, so a missing texture file makes the
			// whole load fail.
			meshContainer.Initialize();
			// The callee will cast it to MeshContaner class object and use it for the mesh conatiner.
			return meshContainer;
		}
	}
	/// <summary>
	/// Animated model built from a frame hierarchy; each frame's world transform is its own matrix
	/// times its custom matrix times its parent's.
	/// </summary>
	public class RMAnime : RMObject {
		private AnimationRootFrame rootFrame;
		private bool bAutoAnim = false;
		private int iTemps = 0;
		private float fVitesseAnimation=1;

		// Constructor
		public RMAnime(string name) : base(name){}
		// Constructor
		public RMAnime(int _iD3DDeviceID, string name) : base(_iD3DDeviceID, name){}
		// retourne si l'animation est automatique ou pas
		public bool AutoAnimation {
			get{ return bAutoAnim;}
			// The animation starts from now when it is turned on.
			set{ if (value && !bAutoAnim) iTemps = Environment.TickCount; bAutoAnim = value;}
		}
		// retourne la vitesse des animations en fonction du temps réel. (1 normal)
		public float VitesseAnimation {
			get { return fVitesseAnimation; }
			set { fVitesseAnimation = value; }
		}
		// Création des textures
		public override void CreateFromX(int _iD3DDeviceID, string file, string externaltexture){
			// Jump tp CreateFromX
			base.CreateFromX(_iD3DDeviceID, file, externaltexture);
			// Load the XFile containing animation and convert it into an original hierarchy of frames.
			rootFrame = Mesh.LoadHierarchyFromFile(file, MeshFlags.Managed,  RM3DCore.D3DDevices[_iD3DDeviceID] , new CustomAllocateHierarchy(file), null);
		}
		public override void CreateFromX(int _iD3DDeviceID, string file){
			// Jump tp CreateFromX
			base.CreateFromX(_iD3DDeviceID, file, null);
			// Load the XFile containing animation and convert it into an original hierarchy of frames.
			rootFrame = Mesh.LoadHierarchyFromFile(file, MeshFlags.Managed, RM3DCore.D3DDevices[_iD3DDeviceID] , new CustomAllocateHierarchy(file), null);
		}
		// Advance animation time.
		public void AvancerAnimation(float temps){
			// Advance TIME!
			rootFrame.AnimationController.AdvanceTime(temps);
		}
		// Reset time.
		public void ResetAnimation(){
			// Reset TIME!
			rootFrame.AnimationController.ResetTime();
		}
		// Retourne le Temps Ecouls
		public double TempEcoule {
			get{
				return rootFrame.AnimationController.Time;
			}
		}
		// Recursively step through frame hierarchy and draw all mesh containers.
		// recursive call!
		protected void RenderFrame(Frame frame, Matrix parentTransformationMatrix){
			// Draw sibling frame
			if ( frame.FrameSibling != null ){
				// Siblings share the parent matrix, not this frame's combined one.
				RenderFrame(frame.FrameSibling, parentTransformationMatrix);
			}

			// Created a combined transformation matrix
			Matrix combinedTransformationMatrix;
			// Direct3D uses row vectors, so the left-hand matrix applies first: the local frame,
			// then the custom offset, then the parent. Every frame has to be a CustomFrame, which
			// CustomAllocateHierarchy ensures.
			combinedTransformationMatrix = frame.TransformationMatrix * ((CustomFrame)frame).CustomTransform * parentTransformationMatrix;

			// Draw first child frame
			if ( frame.FrameFirstChild != null ){
				// Children inherit the combined matrix, so moving a parent moves every descendant.
				RenderFrame(frame.FrameFirstChild, combinedTransformationMatrix);
			}
			// Draw mesh container at the end
			// Render the loaded frames
			if ( frame.MeshContainer != null )
				DoRender(frame, combinedTransformationMatrix);
		}
		// Render a frame.
		protected void DoRender(Frame frame, Matrix m){
			// Set the world matrix for the current frame. 
			RM3DCore.D3DDevices[this.iD3DDeviceID].SetTransform(TransformType.World, m * World);
			// "World" is another transformation matrix. 
			// You can use it to change the position of loaded object.
			// Transform   = CurrentFrame * CustomFrame * Parent * World
			//       (1)           (2)          (3)        (4)
			//       (1)...Letting CurrentFrame
			//       (2)...Letting Custom Frame
			//       (3)...Letting Parent
			// So, if you want to move animation's position change World.
			// If you want to move only some mesh's position just change that frame's "Custom".

			ExtendedMaterial[] materials = frame.MeshContainer.GetMaterials();

			// Get the array of materials out of the mesh container.

			Texture[] texture = ((CustomMeshContainer)frame.MeshContainer).Textures;
			// Also get the array of texture.

			// Set the material and texture for each mesh subset.
			for(int i = 0; i < materials.Length; i++){
				// A null entry draws this subset without a texture.
				RM3DCore.D3DDevices[this.iD3DDeviceID].SetTexture(0, texture[i]);
				// Set the material properties for the device
				RM3DCore.D3DDevices[this.iD3DDeviceID].Material = materials[i].Material3D;
				// Draws the mesh subset.
				frame.MeshContainer.MeshData.Mesh.DrawSubset(i);
			}
		}

		// Rendreule mesh. appelùDirect3D
		public override void Rendu(){
			if (bAutoAnim){
				// TickCount is in milliseconds, hence the 0.001 to get seconds. For example, 40 ms
				// at speed 2 advances the animation 0.08 s since the last frame, or since
				// AutoAnimation was turned on.
				AvancerAnimation((float)((Environment.TickCount - iTemps) *0.001 * fVitesseAnimation));
				iTemps = Environment.TickCount;
			}
			// Start recursive calls, passing in the identity matrix.
			RenderFrame(rootFrame.FrameHierarchy, Matrix.Identity);
		}
		// Libõe la mémoire.
		public override void Dispose(){
			// Test si on n'a pas déjàlibéréla mémoire
			if (!bDisposed){
				// Let's reset animation time.
				if ( rootFrame.AnimationController != null )
					rootFrame.AnimationController.ResetTime();

				// Let's delete whole loaded frame hierarchy.
				if ( rootFrame.FrameHierarchy != null )
					DisposeFrame(rootFrame.FrameHierarchy);
				// Let's dispose animation controller too.
				if ( rootFrame.AnimationController != null )
					rootFrame.AnimationController.Dispose();
				// Base dispose
				base.Dispose();
			}
		}
		// Delete whole frames.
		protected void DisposeFrame(Frame frame){
			// recursive call!
			// recursively dispose sibling frame 
			if ( frame.FrameSibling != null ){
				// The hierarchy is walked in the same order as RenderFrame, so every mesh
				// container is reached exactly once.
				DisposeFrame(frame.FrameSibling);
			}

			// recursively dispose first child frame 
			if ( frame.FrameFirstChild != null ){
				DisposeFrame(frame.FrameFirstChild);
			}

			// Dispose mesh container at the end
			if ( frame.MeshContainer != null )
				DoDisposeFrame(frame);
		}
		// Dispose a single frame.
		protected void DoDisposeFrame(Frame frame){
			// Get textures of the mesh container.
			Texture[] texture = ((CustomMeshContainer)frame.MeshContainer).Textures;

			// Release all texture resources.
			for( int i = 0; i < texture.Length; i++ ){
				// Entries can be null for materials that had no texture file.
				if ( texture[i] != null )
					texture[i].Dispose();
			}

			// Dispose the mesh data of mesh container.
			if ( frame.MeshContainer.MeshData.Mesh != null )
				frame.MeshContainer.MeshData.Mesh.Dispose();
		}
	}
}
