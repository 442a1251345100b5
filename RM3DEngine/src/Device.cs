/*
 * Bit flags for engine subsystems; Hardware, Hal, Reference and Software all equal 7 (D3D, Sound,
 * Keyboard), so they cannot be told apart.
 */
namespace RM3DEngine
{
    public enum Device
    {
        None=0,
        D3D = 1,
        Sound = 2,
        Keyboard = 4,
        Mouse = 8,
        D3DStereo = 16,
        Hardware = D3D | Sound | Keyboard,
        Hal = D3D | Sound | Keyboard,
        Reference = D3D | Sound | Keyboard,
        Software = D3D | Sound | Keyboard,
        Emulateur = D3D | Keyboard,
        All = D3D | Sound | Keyboard | Mouse
    }
}
