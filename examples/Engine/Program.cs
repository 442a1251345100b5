using System;
using System.IO;
using System.Windows.Forms;
using RM3DEngine;

// Example of the engine's jobs that the exercises do not reach: a scene file rendered in a
// window, picking the object under a point, saving the scene, and the device report.
class Program
{
    [STAThread]
    static void Main()
    {
        Form form = new Form { Text = "RM3DEngine", ClientSize = new System.Drawing.Size(800, 600) };
        form.Show();
        int device = RM3DCore.InitRM3DCore(form, RM3DEngine.Device.D3D);
        RMScene scene = new RMScene(device);
        string dir = Path.GetDirectoryName(typeof(Program).Assembly.Location);
        scene.Load(Path.Combine(dir, "scene.xml"));
        scene.AddText2D(new RMText2D(device, "titre", "RM3DEngine", 10, 10, System.Drawing.Color.White, 20, Microsoft.DirectX.Direct3D.FontWeight.Bold, "Arial"));
        for (int i = 0; i < 5; i++)
        {
            Console.WriteLine("frame " + i + ": " + scene.Render());
            Application.DoEvents();
        }
        RMObject picked = scene.PickObject(400, 300);
        Console.WriteLine("picked at (400, 300): " + (picked == null ? "nothing" : picked.Name));
        picked = scene.PickObject(10, 10);
        Console.WriteLine("picked at (10, 10): " + (picked == null ? "nothing" : picked.Name));
        string saved = Path.Combine(dir, "scene-saved.xml");
        scene.Save(saved);
        Console.WriteLine("saved to " + saved);
        Console.WriteLine(RM3DCore.TestDevice(form));
        scene.Dispose();
        RM3DCore.Clean();
    }
}
