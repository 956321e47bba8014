using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The forms share singletons (DataBox, ReportList, CommonData): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// Answers the message boxes that a step opens, and tells what they said.
    static class Dialogs
    {
        /// <summary>
        /// Runs step while a 20 ms timer closes each visible message box with answer and records
        /// its text in the order shown. The timer ticks only while a message loop runs, and a modal
        /// box runs one. The list is empty when no box opens.
        /// </summary>
        public static List<string> Answer(Action step, DialogResult answer = DialogResult.OK)
        {
            var texts = new List<string>();
            var timer = new Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                // Copied to a list first, because closing a box changes Application.OpenForms
                // while it is being enumerated.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
                {
                    texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                    // Set before Close so that the call that showed the box returns answer.
                    box.DialogResult = answer;
                    box.Close();
                }
            };
            timer.Start();
            // Disposed even when step throws, so a leftover timer cannot answer a later test's
            // boxes.
            try { step(); }
            finally { timer.Dispose(); }
            return texts;
        }

        /// Opens a modal form with open, then does act on it inside the form's own loop.
        public static void Drive<T>(Action open, Action<T> act) where T : Form
        {
            Drive(open, form => form is T, form => act((T)form));
        }

        /// <summary>
        /// act runs once, on the newest visible form that which accepts. act must close that form,
        /// or open never returns.
        /// </summary>
        static void Drive(Action open, Func<Form, bool> which, Action<Form> act)
        {
            Exception failure = null;
            var timer = new Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && which(f));
                if (form == null) return;
                // Stopped before act, so dialogs that act opens and waits on cannot run act a
                // second time.
                timer.Stop();
                // An exception here would surface inside the dialog's own message loop. It is
                // kept, the form is closed so that open returns, and the exception is then thrown
                // again, wrapped.
                try { act(form); }
                catch (Exception ex) { failure = ex; form.Close(); }
            };
            timer.Start();
            try { open(); }
            finally { timer.Dispose(); }
            if (failure != null) throw new Exception("inside a dialog", failure);
        }

        /// Answers the file dialog that open shows (Mono's own) with a path, until it takes it.
        public static void File(Action open, string path)
        {
            // Mono's file dialog starts on the desktop folder and stops on a message when there is none.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            // Never stopped once the dialog is found. The path is typed and the button clicked on
            // every tick while a DialogForm is visible, so a refused path gets another try.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.GetType().Name == "DialogForm");
                if (dialog == null) return;
                // Comparing the exact type leaves ComboBox subclasses out of the count.
                dialog.Controls.OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).ElementAt(1).Text = path;
                dialog.Controls.OfType<Button>().ElementAt(1).PerformClick();
            };
            timer.Start();
            try { open(); }
            finally { timer.Dispose(); }
        }

        /// Picks a base colour in the colour dialog that open shows (Mono's own) and answers OK.
        public static void Colour(Action open, Color colour)
        {
            Drive(open, form => form.GetType().Name == "DialogForm", dialog =>
            {
                // Colours are compared by ToArgb because Color equality also compares names. Last
                // picks one swatch when several share the colour. Single throws unless there is
                // exactly one base colour control.
                Control swatch = dialog.Controls.Cast<Control>().Single(c => c.GetType().Name == "BaseColorControl").Controls.Cast<Control>()
                    .Where(c => c.GetType().Name == "SmallColorControl")
                    .Last(c => ((Color)c.GetType().GetProperty("InternalColor", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(c)).ToArgb() == colour.ToArgb());
                // Down, up, then click, at a point inside the swatch, in the order a real click
                // arrives.
                Raise(swatch, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                Raise(swatch, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                Raise(swatch, "OnClick", EventArgs.Empty);
                dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            });
        }

        /// Types text into a grid cell, its edit left open.
        public static void TypeText(DataGridView grid, int col, int row, string text)
        {
            grid.CurrentCell = grid[col, row];
            // EditingControl exists only once the edit has begun. The text reaches the cell only
            // when the edit ends.
            grid.BeginEdit(false);
            grid.EditingControl.Text = text;
        }

        /// Types text into a grid cell and leaves it, as a person does.
        public static void TypeInto(DataGridView grid, int col, int row, string text)
        {
            TypeText(grid, col, row, text);
            grid.EndEdit();
        }

        /// <summary>
        /// Searches every descendant and throws unless exactly one control has the name.
        /// </summary>
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static ToolStripMenuItem Menu(Form form, string name)
        {
            return Items(form.MainMenuStrip.Items).Single(item => item.Name == name);
        }

        static IEnumerable<ToolStripMenuItem> Items(ToolStripItemCollection items)
        {
            // Depth first, each item before its drop-down items. Separators and other non-menu
            // items are skipped, along with anything under them.
            foreach (ToolStripMenuItem item in items.OfType<ToolStripMenuItem>())
            {
                yield return item;
                foreach (ToolStripMenuItem child in Items(item.DropDownItems)) yield return child;
            }
        }

        /// Raises a control's event the way Windows Forms does, through its protected On... method.
        public static void Raise(Control control, string method, EventArgs args)
        {
            // Matches the exact runtime type of args, so a MouseEventArgs reaches
            // OnMouseDown(MouseEventArgs). A missing method fails on Invoke with a null reference.
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)
                .Invoke(control, new object[] { args });
        }
    }
}
