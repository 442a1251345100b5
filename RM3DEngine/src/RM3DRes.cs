/*
 * Provides the engine's fixed French user messages as read-only properties: one for when no sound
 * device could be set up, and a success and a failure text for each of the Direct3D display,
 * DirectSound sound and DirectInput keyboard devices.
 */
namespace RM3DEngine
{
    /// <summary>
    /// Messages of the engine
    /// </summary>
    internal static class RM3DRes
    {
        internal static string MSG_NoSound { get { return "Aucun périphérique son n'a pu être initialisé."; } }
        internal static string MSG_DeviceDisplayOK { get { return "Affichage Direct3D : OK"; } }
        internal static string MSG_DeviceDisplayNOK { get { return "Affichage Direct3D : échec"; } }
        internal static string MSG_DeviceSoundOK { get { return "Son DirectSound : OK"; } }
        internal static string MSG_DeviceSoundNOK { get { return "Son DirectSound : échec"; } }
        internal static string MSG_DeviceKeyboardOK { get { return "Clavier DirectInput : OK"; } }
        internal static string MSG_DeviceKeyboardNOK { get { return "Clavier DirectInput : échec"; } }
    }
}
