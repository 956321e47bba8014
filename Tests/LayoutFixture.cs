/*
 * Gives each UI test its own temporary folder holding copies of the example files, makes it the
 * working directory, resets the shared CommonData singleton, then shows Form1 and loads sample.rdt
 * through its menu. Dispose reverses this in order: it closes the form, restores the directory and
 * deletes the folder. The helpers drive Form1's menus, raise mouse events on the map picture box
 * and read its rendered pixels.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LayoutObject;

namespace Tests
{
    /// LayoutObject started afresh in a folder holding a copy of the example, sample.rdt open.
    public abstract class LayoutFixture : IDisposable
    {
        /// <summary>
        /// A new GUID-named folder per fixture, so no two tests share files.
        /// </summary>
        protected readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        readonly string startDir = Environment.CurrentDirectory;
        protected readonly Form1 form;

        internal static CommonData Data => CommonData.Instance;
        protected PictureBox Map => Dialogs.Find<PictureBox>(form, "pictureBox1");
        /// <summary>
        /// The item array ends at the first entry whose No is -1, so only that prefix counts as
        /// placed objects.
        /// </summary>
        internal static ObjectItem[] Objects => Data.RegistObjectList.ObjectItems.TakeWhile(o => o.No != -1).ToArray();

        protected LayoutFixture()
        {
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "example")))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
            Environment.CurrentDirectory = dir;
            // The singleton is static, so without this reset state left by an earlier test would
            // reach the new Form1.
            FreshStart();
            form = new Form1();
            form.Show();
            Open("種類定義を開く", "sample.rdt");
        }

        public void Dispose()
        {
            form.Dispose();
            Environment.CurrentDirectory = startDir;
            Directory.Delete(dir, true);
        }

        /// CommonData as the program begins with it.
        protected static void FreshStart() => typeof(CommonData).GetConstructor(System.Type.EmptyTypes).Invoke(Data, null);

        /// <summary>
        /// Looks the item up by control name, built from the given name plus "ToolStripMenuItem".
        /// </summary>
        protected ToolStripMenuItem Menu(string name) => Dialogs.Menu(form, name + "ToolStripMenuItem");

        protected void Open(string menu, string file) => Dialogs.File(() => Menu(menu).PerformClick(), Path.Combine(dir, file));

        /// <summary>
        /// Calls the map's OnMouse method named by what, with the left button, one click and no
        /// wheel delta.
        /// </summary>
        protected void Mouse(string what, int x, int y) => Dialogs.Raise(Map, "OnMouse" + what, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));

        protected void Click(int x, int y)
        {
            Mouse("Down", x, y);
            Mouse("Up", x, y);
        }

        /// <summary>
        /// Renders the map into a bitmap of its own size and returns the ARGB value, so x and y
        /// must lie inside the map.
        /// </summary>
        protected int Pixel(int x, int y)
        {
            using (var shot = new Bitmap(Map.Width, Map.Height))
            {
                Map.DrawToBitmap(shot, new Rectangle(0, 0, Map.Width, Map.Height));
                return shot.GetPixel(x, y).ToArgb();
            }
        }
    }
}
