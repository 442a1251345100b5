using Microsoft.DirectX.Direct3D;

namespace RM3DEngine
{
    /// <summary>
    /// Scene light. An out-world light lights only the out-world objects.
    /// </summary>
    public class RMLight
    {
        public string Name = "";
        public Light Light = new Light();
        public bool OutWorld = false;
    }
}
