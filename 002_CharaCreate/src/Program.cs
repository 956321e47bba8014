/*
 * Starts the character tool: enables visual styles, sets GDI text rendering as the default before
 * any window is made, then runs Form1 as the main window.
 */
using System;
using System.Windows.Forms;

namespace CharacterTool
{
    /// <summary>
    /// アプリケーションの開始
    /// </summary>
    static class Program
    {
        /// @breif  メインエントリポイント
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault( false );
            Application.Run( new Form1() );
        }
    }
}
