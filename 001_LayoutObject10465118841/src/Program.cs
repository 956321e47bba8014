/*
 * Starts the layout tool with visual styles on and GDI text rendering as the default, both set
 * before any control exists, then runs Form1 until it closes.
 */
using System;
using System.Windows.Forms;

namespace LayoutObject
{
    static class Program
    {
        // アプリケーションのメイン エントリ ポイント
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
