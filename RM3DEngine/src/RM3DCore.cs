/*
 * Sets up and owns the DirectX devices the engine shares through static state: Direct3D devices
 * bound to Windows Forms controls, plus one DirectSound device and DirectInput keyboard and mouse
 * devices. InitRM3DCore reads a set of Device flags and calls the matching init methods. Each
 * Direct3D init appends to three parallel lists, renderControls, presentsParams and d3DDevices, so
 * one index names a control, its present parameters and its device. Rendering calls find that
 * index from the control, and a failed Present resets the device. Clean releases everything and
 * empties the lists so initialization can run again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectSound;
using Microsoft.DirectX.DirectInput;
using Manager = Microsoft.DirectX.Direct3D.Manager;
using DeviceType = Microsoft.DirectX.Direct3D.DeviceType;

namespace RM3DEngine
{
    /// <summary>
    /// Static-only holder: the private constructor prevents instances, and all state lives in
    /// static fields shared by every caller.
    /// </summary>
    public sealed class RM3DCore
    {
        /// <summary>
        /// Index of the newest Direct3D device, -1 while none exist. InitRM3DCore raises it once
        /// per D3D or D3DStereo flag, and Clean puts it back to -1.
        /// </summary>
        static int iCurrentD3DDevice = -1;
        /// <summary>
        /// Controls in registration order; a control's position here is its index into
        /// presentsParams and d3DDevices.
        /// </summary>
        static List<Control>          renderControls = new List<Control>();
        static List<Microsoft.DirectX.Direct3D.Device> d3DDevices = new List<Microsoft.DirectX.Direct3D.Device>();
        static Microsoft.DirectX.DirectSound.Device soundDevice = null;
        static Microsoft.DirectX.DirectInput.Device keyBoardDevice = null;
        static Microsoft.DirectX.DirectInput.Device mouseDevice = null;
       
        //the correct D3D presents param for each RenderControl
        static List<PresentParameters> presentsParams = new List<PresentParameters>();
        /// <summary>
        /// A single 1024x1024 render target. Each Direct3D init replaces it, and SetRenderToTexture
        /// draws into it.
        /// </summary>
        internal static Texture renderTexture = null;
        internal static RenderToSurface renderToSurface = null;
        
        /// <summary>
        /// Flag for MonitorFromWindow that makes it return a null handle when the window touches no
        /// monitor.
        /// </summary>
        const int MONITOR_DEFAULTTONULL = 0;
        const int MONITOR_DEFAULTTOPRIMARY = 1;
        const int MONITOR_DEFAULTTONEAREST = 2;
        [DllImport("user32.dll")]
        static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

        #region Private Methods

        private RM3DCore() {}

        /// <summary>
        /// Returns the shared list index for a control, or -1 if it was never registered. A control
        /// registered twice resolves to its first index.
        /// </summary>
        internal static int GetRenderControlD3DdeviceID(Control _renderControl)
        {
            return renderControls.IndexOf(_renderControl);
        }
        
        /// <summary>
        /// Finds the Direct3D adapter for the monitor that holds most of the control by comparing
        /// monitor handles. If the window is on no monitor or no adapter matches, it falls back to
        /// adapter 0.
        /// </summary>
        private static int GetRenderAdapterID(Control _renderControl)
        {
            IntPtr hSrcMon = MonitorFromWindow(_renderControl.Handle, MONITOR_DEFAULTTONULL);
            foreach (AdapterInformation adapter in Manager.Adapters)
            {
                IntPtr hm = Manager.GetAdapterMonitor(adapter.Adapter);
                if (hm == hSrcMon)
                {
                    return adapter.Adapter;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the newest Direct3D index: for example 0 after a first call with D3D and 1 after
        /// a second. A call with only Sound, Keyboard or Mouse returns the current value unchanged,
        /// which is -1 if no Direct3D device exists. Device.None returns -1 before anything is
        /// created. With both D3D and D3DStereo set, the control is registered twice and two
        /// devices are made.
        /// </summary>
        public static int InitRM3DCore(Control _controlRender, Device _device)
        {
            if (_device == Device.None)
                return -1;

            if ((_device & Device.D3D) != 0)
            {
                // The control must be in renderControls before D3DDeviceInit runs, since the
                // format helpers find their present parameters through its index.
                renderControls.Add(_controlRender);
                D3DDeviceInit(_controlRender, false, false);
                iCurrentD3DDevice++;
            }

            if ((_device & Device.D3DStereo) != 0)
            {
                renderControls.Add(_controlRender);
                D3DDeviceInit(_controlRender, false, true);
                iCurrentD3DDevice++;
            }

            if ((_device & Device.Sound) != 0)
                SoundDeviceInit(_controlRender);

            if ((_device & Device.Keyboard) != 0)
                KeyboardDeviceInit(_controlRender);

            if ((_device & Device.Mouse) != 0)
                MouseDeviceInit(_controlRender);

            return iCurrentD3DDevice;
        }
       
        //choose the correct format for the main device
        static Format GetCorrectFormat(Control _renderControl)
        { 
            // Both lookups need the control registered and its present parameters already in the
            // list with Windowed set.
            int adapterID  = GetRenderAdapterID(_renderControl);
            int correctDevice = GetRenderControlD3DdeviceID(_renderControl);
            
            // Tries hardware back buffer formats from 32-bit downward against the adapter's
            // current display mode and this device's windowed flag. If none pass, R5G6B5 is
            // returned without being tested.
            if (Manager.CheckDeviceType(adapterID, DeviceType.Hardware, 
                                       Manager.Adapters[adapterID].CurrentDisplayMode.Format, Format.X8R8G8B8, presentsParams[correctDevice].Windowed))
                return Format.X8R8G8B8;
            if (Manager.CheckDeviceType(adapterID, DeviceType.Hardware, 
                                       Manager.Adapters[adapterID].CurrentDisplayMode.Format, Format.X8B8G8R8, presentsParams[correctDevice].Windowed))
                return Format.X8B8G8R8;
            if (Manager.CheckDeviceType(adapterID, DeviceType.Hardware, 
                                       Manager.Adapters[adapterID].CurrentDisplayMode.Format, Format.A8R8G8B8, presentsParams[correctDevice].Windowed))
                return Format.A8R8G8B8; 
            if (Manager.CheckDeviceType(adapterID, DeviceType.Hardware, 
                                       Manager.Adapters[adapterID].CurrentDisplayMode.Format, Format.R8G8B8, presentsParams[correctDevice].Windowed))
                return Format.R8G8B8;
            
            return  Format.R5G6B5;
        }
        
        /// <summary>
        /// Picks the first depth-stencil format the adapter accepts with this device's back buffer
        /// format, which is passed as both the adapter and render target format. The order is
        /// D24S8, D24X8, then D32, else D16 without a check. BackBufferFormat must already be set.
        /// </summary>
        internal static DepthFormat GetCorrectDepthFormat(Control _renderControl)
        {
            //Try Z
            int adapterID  = GetRenderAdapterID(_renderControl);
            int correctDevice = GetRenderControlD3DdeviceID(_renderControl);
            
            if (Manager.CheckDepthStencilMatch(adapterID, DeviceType.Hardware, 
                    presentsParams[correctDevice].BackBufferFormat, presentsParams[correctDevice].BackBufferFormat, DepthFormat.D24S8))
                return DepthFormat.D24S8;
            if (Manager.CheckDepthStencilMatch(adapterID, DeviceType.Hardware, 
                    presentsParams[correctDevice].BackBufferFormat, presentsParams[correctDevice].BackBufferFormat, DepthFormat.D24X8))
                return DepthFormat.D24X8;
            if (Manager.CheckDepthStencilMatch(adapterID, DeviceType.Hardware, 
                    presentsParams[correctDevice].BackBufferFormat, presentsParams[correctDevice].BackBufferFormat, DepthFormat.D32))
                return DepthFormat.D32;
        
            return  DepthFormat.D16;
        }

        /// <summary>
        /// Asks how many non-maskable multisample quality levels the adapter supports for the back
        /// buffer format in windowed mode, and returns one less, the highest valid level. For
        /// example, 4 levels give 3, while 1 or 0 levels give 0 or -1.
        /// </summary>
        internal static int MultiSampleQuality(Control _renderControl)
        {
            int quality = 0;
            int result;
            int correctDevice = GetRenderControlD3DdeviceID(_renderControl);
            Manager.CheckDeviceMultiSampleType(GetRenderAdapterID(_renderControl), DeviceType.Hardware, presentsParams[correctDevice].BackBufferFormat, true,
                MultiSampleType.NonMaskable, out result, out quality);

            return --quality;
        }
        
        #region DirectX Device
        
        /// <summary>
        /// Creates one Direct3D device for the control and appends its present parameters and
        /// device to the shared lists. b16bits forces an R5G6B5 back buffer instead of probing.
        /// bstereo presents once per vertical retrace instead of at the default interval.
        /// </summary>
        internal static void D3DDeviceInit(Control _controlRender, bool b16bits, bool bstereo)
        {
            PresentParameters presentParam = new PresentParameters();
            
            if (bstereo)
                presentParam.PresentationInterval = PresentInterval.One;
            else
                presentParam.PresentationInterval = PresentInterval.Default;
            
            // Added before its fields are filled: the list holds this same object, and
            // GetCorrectFormat, GetCorrectDepthFormat and MultiSampleQuality read it through the
            // control's index. Windowed and then BackBufferFormat must therefore be set before the
            // helpers that read them.
            presentsParams.Add(presentParam);
            presentParam.DeviceWindow            = _controlRender;
            presentParam.Windowed                = true;                      
            presentParam.BackBufferFormat        = (b16bits) ? Format.R5G6B5 : GetCorrectFormat(_controlRender);
            presentParam.EnableAutoDepthStencil  = true;                      
            presentParam.AutoDepthStencilFormat  = GetCorrectDepthFormat(_controlRender);
            presentParam.SwapEffect              = SwapEffect.Discard;        
            
            presentParam.MultiSample             = MultiSampleType.None;
            // Example: 3 returned quality levels select NonMaskable at quality 3, while 0 or -1
            // leaves MultiSample at None.
            presentParam.MultiSampleQuality      = MultiSampleQuality(_controlRender);
            if (presentParam.MultiSampleQuality > 0)
                presentParam.MultiSample = MultiSampleType.NonMaskable;
            else
                presentParam.MultiSample = MultiSampleType.None;
   
            
            int adapterID = GetRenderAdapterID(_controlRender);
            Microsoft.DirectX.Direct3D.Device device;
            // Hardware vertex processing is tried first. Any exception from creating it retries
            // with software vertex processing on the same adapter, and a second failure reaches
            // the caller.
            try
            {
                device = new Microsoft.DirectX.Direct3D.Device(adapterID, DeviceType.Hardware, _controlRender,
                    CreateFlags.HardwareVertexProcessing, presentParam);
            }
            catch
            {
                device = new Microsoft.DirectX.Direct3D.Device(adapterID, DeviceType.Hardware, _controlRender,
                    CreateFlags.SoftwareVertexProcessing, presentParam);
            }

            // Lost-device checks: running out of video memory only shows a message, and the
            // device is still added so that d3DDevices stays in step with renderControls.
            // Any other failure creates a software device, which is added in place of this one.
            try
            {
                device.TestCooperativeLevel();
                d3DDevices.Add(device);
            }
            catch (OutOfVideoMemoryException e)
            {
                MessageBox.Show("OutOfVideoMemoryException\n" + e.Message);
                d3DDevices.Add(device);
            }
            catch
            {
                device.Dispose();
                device = new Microsoft.DirectX.Direct3D.Device(adapterID, DeviceType.Hardware, _controlRender,
                    CreateFlags.SoftwareVertexProcessing, presentParam);
                d3DDevices.Add(device);
            }

            // Applies the default states now and again after every reset, because a reset returns
            // render, sampler and texture states to their defaults.
            SetStandardParameters(device, null);
            device.DeviceReset += new EventHandler(SetStandardParameters);

            // RenderToTexture
            try
            {
                // Fixed 1024x1024 target using the back buffer and depth formats. A failure is
                // only logged, which leaves these fields null or holding earlier objects. The pair
                // of an earlier init is released first.
                if (renderToSurface != null && !renderToSurface.Disposed)
                    renderToSurface.Dispose();
                if (renderTexture != null && !renderTexture.Disposed)
                    renderTexture.Dispose();
                renderToSurface = new RenderToSurface(device, 1024, 1024, presentParam.BackBufferFormat, true, presentParam.AutoDepthStencilFormat);
                renderTexture = new Texture(device, 1024, 1024, 1, Usage.RenderTarget, presentParam.BackBufferFormat, Pool.Default);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
           


        }

        /// <summary>
        /// Has the event handler shape so it can serve DeviceReset; sender must be the Direct3D
        /// device. It turns on lighting and linear min, mag and mip filtering on stage 0. Stage 0
        /// alpha comes from the diffuse colour alone, since SelectArg1 ignores AlphaArgument2.
        /// </summary>
        internal static void SetStandardParameters(object sender, EventArgs e)
        {
            Microsoft.DirectX.Direct3D.Device device = (Microsoft.DirectX.Direct3D.Device)sender;
            device.RenderState.Lighting = true;
            device.SamplerState[0].MinFilter = TextureFilter.Linear;
            device.SamplerState[0].MagFilter = TextureFilter.Linear;
            device.SamplerState[0].MipFilter = TextureFilter.Linear;
            device.TextureState[0].AlphaOperation = TextureOperation.SelectArg1;
            device.TextureState[0].AlphaArgument1 = TextureArgument.Diffuse;
            device.TextureState[0].AlphaArgument2 = TextureArgument.TextureColor;
        }
        
        /// <summary>
        /// Writes the new mode into the stored present parameters and resets that device. In
        /// windowed mode, width, height and refresh rate are forced to 0 so the back buffer follows
        /// the window's client area, whatever size was passed. Returns false when Reset throws, for
        /// example while the device is still lost. An index outside the lists throws before the try
        /// is reached.
        /// </summary>
        static bool D3DDeviceReset(int _iIDD3DDevice, bool _bWindowed, int _iWidth, int _iHeight)
        {
            presentsParams[_iIDD3DDevice].DeviceWindow                = renderControls[_iIDD3DDevice];
            presentsParams[_iIDD3DDevice].Windowed                    = _bWindowed;                      
            presentsParams[_iIDD3DDevice].BackBufferWidth             = _iWidth;
            presentsParams[_iIDD3DDevice].BackBufferHeight            = _iHeight;

            if (_bWindowed)
            {
                presentsParams[_iIDD3DDevice].BackBufferWidth = 0;
                presentsParams[_iIDD3DDevice].BackBufferHeight = 0;
                presentsParams[_iIDD3DDevice].FullScreenRefreshRateInHz = 0;
            }
            
            try
            {
                d3DDevices[_iIDD3DDevice].Reset(presentsParams[_iIDD3DDevice]);
            }
            catch
            {
                return false;
            }

            return true;
        }
      
      /// <summary>
      /// Targets device 0, the first registered control.
      /// </summary>
      public static bool D3DDeviceReset(bool _bWindowed, int _iWidth, int _iHeight)
      {
          return D3DDeviceReset(0, _bWindowed, _iWidth, _iHeight);
      }

      /// <summary>
      /// Resolves the control to its index; a control that was never registered gives -1.
      /// </summary>
      public static bool D3DDeviceReset(Control _controlRender, bool _bWindowed, int _iWidth, int _iHeight)
      {
          return D3DDeviceReset(GetRenderControlD3DdeviceID(_controlRender), _bWindowed, _iWidth, _iHeight);
      }

     
     
        /// <summary>
        /// Clears the colour buffer to the given colour and depth to 1.0, the far plane, on the
        /// control's device.
        /// </summary>
        internal static void ClearFrame(Control _controlRender, Color color)
        {
            d3DDevices[GetRenderControlD3DdeviceID(_controlRender)].Clear(ClearFlags.Target | ClearFlags.ZBuffer, color, 1.0f, 0);
        }

        /// <summary>
        /// Must be followed by EndRender for the same control, which ends the scene and presents
        /// it.
        /// </summary>
        internal static void StartRender(Control _controlRender)
        {
            d3DDevices[GetRenderControlD3DdeviceID(_controlRender)].BeginScene();
        }

        internal static bool EndRender(Control _controlRender)
        {

            d3DDevices[GetRenderControlD3DdeviceID(_controlRender)].EndScene();
            try
            {
                // A failed Present, such as on a lost device, triggers a reset that keeps the
                // current windowed flag with zero sizes. EndRender then returns whether that reset
                // worked.
                d3DDevices[GetRenderControlD3DdeviceID(_controlRender)].Present();
            }
            catch
            {
                return D3DDeviceReset(_controlRender, Windowed[GetRenderControlD3DdeviceID(_controlRender)], 0, 0);
            }

            return true;
        }

        /// <summary>
        /// Sends later drawing into mip level 0 of renderTexture until RestoreRenderToBackBuffer is
        /// called. Both need a prior D3DDeviceInit, and the pair belongs to the device created
        /// last.
        /// </summary>
        public static void SetRenderToTexture()
        {
            // SetRenderToTexture
            renderToSurface.BeginScene(renderTexture.GetSurfaceLevel(0));
        }

        public static void RestoreRenderToBackBuffer()
        {
            // Ends the render-to-surface scene; Triangle is the filter used to fill the texture's
            // mip levels.
            renderToSurface.EndScene(Filter.Triangle);
        }
        #endregion

        #region DirectSound Device
        /// <summary>
        /// Creates the default DirectSound device with priority cooperation on the control's
        /// window. On failure it shows an error box and rethrows, so callers such as TestDevice
        /// still see the exception.
        /// </summary>
        public static void SoundDeviceInit(Control _controlRender)
        {
            try
            {
                soundDevice = new Microsoft.DirectX.DirectSound.Device();
                soundDevice.SetCooperativeLevel(_controlRender, CooperativeLevel.Priority);
            }
            catch
            {
                MessageBox.Show(RM3DRes.MSG_NoSound, "RM3D", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw;
            }
        }
        #endregion

        #region DirectInput Device
        /// <summary>
        /// Defaults to exclusive foreground access, so input arrives only while the window is
        /// active. The device is not acquired here.
        /// </summary>
        public static void MouseDeviceInit(Control _controlRender)
        {
            CooperativeLevelFlags _coopFlags = CooperativeLevelFlags.Exclusive;
            _coopFlags |= CooperativeLevelFlags.Foreground;
            
            MouseDeviceInit(_controlRender, _coopFlags);
        }

        /// <summary>
        /// Stores the new mouse device in the shared field read by MouseDevice; Clean unacquires
        /// and disposes it.
        /// </summary>
        public static void MouseDeviceInit(Control _controlRender, CooperativeLevelFlags _coopFlags)
        {
            mouseDevice = new Microsoft.DirectX.DirectInput.Device(SystemGuid.Mouse);
            mouseDevice.SetCooperativeLevel(_controlRender, _coopFlags);
        }
       
        /// <summary>
        /// Uses the same exclusive foreground default as the mouse.
        /// </summary>
        public static void KeyboardDeviceInit(Control _controlRender)
        {
            CooperativeLevelFlags _coopFlags = CooperativeLevelFlags.Exclusive;
            _coopFlags |= CooperativeLevelFlags.Foreground;
            
            KeyboardDeviceInit(_controlRender, _coopFlags);
        }

        /// <summary>
        /// Stores the new keyboard device in the shared field read by KeyboardDevice; Clean
        /// unacquires and disposes it.
        /// </summary>
        public static void KeyboardDeviceInit(Control _controlRender, CooperativeLevelFlags _coopFlags)
        {
            keyBoardDevice = new Microsoft.DirectX.DirectInput.Device(SystemGuid.Keyboard);
            keyBoardDevice.SetCooperativeLevel(_controlRender, _coopFlags);
        }
        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs a trial setup and returns a text report: display details on success, then the sound
        /// and keyboard results. Each stage has its own try, so one failure does not skip the
        /// others. Clean runs at the end, so no devices or registrations survive the test,
        /// including any that existed before the call.
        /// </summary>
        public static String TestDevice(Control _ctrlRender)
        {
            String result = String.Empty;

            try
            {
                InitRM3DCore(_ctrlRender, Device.D3D);
                D3DDeviceInit(_ctrlRender, false, false);
                result = RM3DRes.MSG_DeviceDisplayOK;
                // Each detail is read from the device at the control's index, the first device
                // registered for it.
                result += "\r\n  DeviceType: " + d3DDevices[GetRenderControlD3DdeviceID(_ctrlRender)].CreationParameters.DeviceType;
                result += "\r\n  AutoDepthStencilFormat: " + d3DDevices[GetRenderControlD3DdeviceID(_ctrlRender)].PresentationParameters.AutoDepthStencilFormat;
                result += "\r\n  BackBufferCount: " + d3DDevices[GetRenderControlD3DdeviceID(_ctrlRender)].PresentationParameters.BackBufferCount.ToString();
                result += "\r\n  BackBufferFormat: " + d3DDevices[GetRenderControlD3DdeviceID(_ctrlRender)].PresentationParameters.BackBufferFormat;
                result += "\r\n  BackBufferHeight: " + d3DDevices[GetRenderControlD3DdeviceID(_ctrlRender)].PresentationParameters.BackBufferHeight.ToString();
                result += "\r\n  BackBufferWidth: " + d3DDevices[GetRenderControlD3DdeviceID(_ctrlRender)].PresentationParameters.BackBufferWidth.ToString();
                result += "\r\n  MultiSample: " + d3DDevices[GetRenderControlD3DdeviceID(_ctrlRender)].PresentationParameters.MultiSample;
                result += "\r\n  MultiSampleQuality: " + d3DDevices[GetRenderControlD3DdeviceID(_ctrlRender)].PresentationParameters.MultiSampleQuality.ToString();
            }
            catch
            {
                result += RM3DRes.MSG_DeviceDisplayNOK;
            }

            try
            {
                SoundDeviceInit(_ctrlRender);
                result += "\r\n" + RM3DRes.MSG_DeviceSoundOK;
                result += "\r\n  SecondaryStereo: " + soundDevice.Caps.SecondaryStereo.ToString();
            }
            catch
            {
                result += "\r\n" + RM3DRes.MSG_DeviceSoundNOK;
            }

            try
            {
                KeyboardDeviceInit(_ctrlRender);
                result += "\r\n" + RM3DRes.MSG_DeviceKeyboardOK;
            }
            catch
            {
                result += "\r\n" + RM3DRes.MSG_DeviceKeyboardNOK;
            }


            RM3DCore.Clean();
            return result;
        }

        /// <summary>
        /// Rotates a direction by the camera's rotation, using Y as yaw, X as pitch and Z as roll.
        /// TransformNormal ignores translation and changes only the local copy, which is returned.
        /// A zero rotation gives the identity matrix and returns the direction unchanged.
        /// </summary>
        public static Vector3 GetCorrectDirection(Vector3 direction, RMCamera camera)
        {
            Matrix matrix = Matrix.RotationYawPitchRoll(camera.Rotation.Y, camera.Rotation.X, camera.Rotation.Z);
            direction.TransformNormal(matrix);
            return direction;
        }
        
        /// <summary>
        /// Disposes the render texture and surface first, since both belong to a D3D device. Every
        /// device is released afterwards, one control may hold several. After that it waits,
        /// pumping messages, until each disposal finishes, then resets every list and the counter
        /// so init can start again.
        /// </summary>
        public static void Clean()
        {

            if (renderTexture != null && !renderTexture.Disposed)
                renderTexture.Dispose();

            if (renderToSurface != null && !renderToSurface.Disposed)
                renderToSurface.Dispose();

            foreach (Microsoft.DirectX.Direct3D.Device d3DDevice in d3DDevices)
            {
                if (d3DDevice != null && !d3DDevice.Disposed)
                {
                    d3DDevice.Dispose();
                }
            }

            
            if (soundDevice != null && !soundDevice.Disposed)
            {
                soundDevice.Dispose();
            }

            if (keyBoardDevice != null)
            {
                keyBoardDevice.Unacquire();
                keyBoardDevice.Dispose();
                // Nulled so the next init creates a new device and a repeated Clean skips this
                // one.
                keyBoardDevice = null;
            }

            if (mouseDevice != null)
            {
                mouseDevice.Unacquire();
                mouseDevice.Dispose();
                mouseDevice = null;
            }
            
            foreach (Microsoft.DirectX.Direct3D.Device d3DDevice in d3DDevices)
            {
                if (d3DDevice != null)
                {
                    while (!d3DDevice.Disposed)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
            }

            if (soundDevice != null)
            {
                while (!soundDevice.Disposed)
                {
                    System.Windows.Forms.Application.DoEvents();
                }

                // Nulled only after the disposal loop finishes, so the next SoundDeviceInit starts
                // fresh.
                soundDevice = null;
            }

            // After this, indices start again at 0, in step with iCurrentD3DDevice returning to
            // -1.
            renderControls.Clear();
            d3DDevices.Clear();
            presentsParams.Clear();

            iCurrentD3DDevice = -1; 
        }
        #endregion

        #region Properties

        /// <summary>
        /// Throws when no Direct3D device exists, since the list is empty.
        /// </summary>
        public static Microsoft.DirectX.Direct3D.Device D3DDevice
        {
            get { return d3DDevices[0]; }          
        }
       
        /// <summary>
        /// The live shared list, indexed the same way as RenderControls and Windowed.
        /// </summary>
        public static List<Microsoft.DirectX.Direct3D.Device> D3DDevices
        {
            get { return d3DDevices; }
        }
       

        public static Microsoft.DirectX.DirectSound.Device SoundDevice
        {
            get { return soundDevice; }
        }
       
        public static Microsoft.DirectX.DirectInput.Device KeyboardDevice
        {
            get { return keyBoardDevice; }
        }
        
        public static Microsoft.DirectX.DirectInput.Device MouseDevice
        {
            get { return mouseDevice; }
        }

        /// <summary>
        /// Builds a new list on each read, one flag per device in registration order. Changing it
        /// does not change the stored present parameters.
        /// </summary>
        public static List<bool> Windowed
        {
            get
            {
                List<bool> bWindowed = new List<bool>();
                foreach (PresentParameters _presentParameter in presentsParams)
                    bWindowed.Add(_presentParameter.Windowed);

                return bWindowed;
            }
        }

        internal static List<Control> RenderControls
        {
            get { return renderControls; }
        }


        #endregion
      
    }
}
