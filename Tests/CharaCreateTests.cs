/*
 * Drives the character table form through its grid, which has three title rows, one row per
 * character and an empty last row, with names in column 0 and parameters in the columns after it.
 * Edits go through the grid's own key and mouse handling. They are checked both in the cells and
 * in ReportList, and again in what is saved as bdat, written as binary, header and class source,
 * or print text. Message boxes are answered, and their texts gathered, by Dialogs.Answer. Each
 * test gets its own temporary folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CharaCreate;
using CharacterTool;
using Xunit;

namespace Tests
{
    public class CharaCreateTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own shown form and
        /// folder.
        /// </summary>
        readonly Form1 form = new Form1();
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        /// <summary>
        /// Kept so that Dispose can undo tests that change the current folder.
        /// </summary>
        readonly string startDir = Environment.CurrentDirectory;
        /// <summary>
        /// Fetched from the singleton on each use instead of being held in a field.
        /// </summary>
        static DataGridView Grid => DataBox.GetInstance().GetGridCharacter();
        static ReportList List => ReportList.GetInstance();

        public CharaCreateTests() { form.Show(); }

        public void Dispose()
        {
            // The working folder goes back first, so the temporary folder is no longer the current
            // one when it is deleted with everything in it.
            Environment.CurrentDirectory = startDir;
            form.Dispose();
            Directory.Delete(dir, true);
        }

        // A cell typed in and ended with Return, through the key processing of the grid's editing box.
        static void Edit(int col, int row, string text)
        {
            // The cell's editor is opened and filled, and then a WM_KEYDOWN (0x100) for Return
            // goes through PreProcessMessage, so the grid ends the edit as it would on a real
            // Enter; DoEvents then runs any queued work.
            Dialogs.TypeText(Grid, col, row, text);
            Message keyDown = Message.Create(Grid.EditingControl.Handle, 0x100, (IntPtr)Keys.Return, IntPtr.Zero);
            Grid.EditingControl.PreProcessMessage(ref keyDown);
            Application.DoEvents();
        }

        static void Select(int col, int row)
        {
            Grid.CurrentCell = Grid[col, row];
        }

        // A press and release on a cell as Mono's X11 driver hands them over: the button is down while the press is handled.
        static void Click(int col, int row)
        {
            Rectangle cell = Grid.GetCellDisplayRectangle(col, row, false);
            var args = new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 5, 0);
            // The X11 driver's static MouseState is set by reflection so the press is handled with
            // the left button down; the finally clears it even if the handler throws, so later
            // input sees no button held.
            FieldInfo state = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("MouseState", BindingFlags.Static | BindingFlags.NonPublic);
            state.SetValue(null, MouseButtons.Left);
            try { Dialogs.Raise(Grid, "OnMouseDown", args); }
            finally { state.SetValue(null, MouseButtons.None); }
            // The release comes after the state is cleared, as the driver hands it over.
            Dialogs.Raise(Grid, "OnMouseUp", args);
            Application.DoEvents();
        }

        [Fact]
        public void StartShowsThreeTitleRowsOneDataRowAndThreeColumns()
        {
            Assert.Equal(3, Grid.ColumnCount);
            // The rows are 3 title rows, 1 data row and the empty last row, and the columns are
            // names plus two parameters.
            Assert.Equal(3 + 1 + 1, Grid.RowCount);
            // Grid row 3 is the first data row; its name cell shows a placeholder.
            Assert.Equal("NotData...", Grid[0, 3].Value);
            Assert.Equal("Param1", Grid[1, 0].Value);
            // The filler over the title rows' name cells ends above the first data row's name.
            Assert.True(form.panel3.Bottom <= Grid.Top + Grid.GetRowDisplayRectangle(3, false).Top);
        }

        [Fact]
        public void EditedCellsReachTheListAndAnEntryInTheLastRowAddsARow()
        {
            // Two adds give data rows 3 to 5, which leaves the empty last row at row 6.
            form.追加ToolStripMenuItem.PerformClick();
            form.追加ToolStripMenuItem.PerformClick();
            // Grid row 0 is a title row, so (1, 0) is title (0, 1); a data row's list index is its
            // grid row minus 3, so (2, 4) is entry (1, 2).
            Edit(1, 0, "HP");
            Edit(0, 3, "Hero");
            Edit(1, 3, "12");
            Edit(2, 4, "-1.5");
            Assert.Equal("HP", List.GetTitleString(0, 1));
            Assert.Equal("Hero", List.GetName(0));
            Assert.Equal(new[] { "12", "-1.5" }, new[] { List.GetAll(0, 1), List.GetAll(1, 2) });
            // Delete empties a number to 0.
            Select(2, 4);
            Dialogs.Raise(Grid, "OnKeyDown", new KeyEventArgs(Keys.Delete));
            Assert.Equal("0", List.GetAll(1, 2));
            Assert.Equal("0", Grid[2, 4].Value);

            // A value with a minus sign inside is refused with a message, and the entry is left at
            // "0".
            Assert.Equal(new[] { "文字列の指定はできません" }, Dialogs.Answer(() => Edit(1, 3, "1-2")));
            Assert.Equal("0", List.GetAll(0, 1));

            // A name ended by a click on the next cell, then a number, typed into the empty last row make one data row.
            Dialogs.TypeText(Grid, 0, 6, "Mage");
            // The click on (1, 6) ends the open name edit; Mage and 4 then make a fourth data row,
            // for 3 + 4 + 1 = 8 rows.
            Click(1, 6);
            Edit(1, 6, "4");
            Assert.Equal(4, List.GetCount());
            Assert.Equal(new[] { "Mage", "4" }, new[] { List.GetName(3), List.GetAll(3, 1) });
            Assert.Equal(3 + 4 + 1, Grid.RowCount);
        }

        [Fact]
        public void ClickingANumericCellShowsTheUpDownThatChangesIt()
        {
            NumericUpDown upDown = DataBox.GetInstance().GetnumericUpDown1();
            // Pressing a numeric data cell shows the up-down, and a change to its value goes
            // straight into both the list and the cell.
            Click(1, 3);
            Assert.True(upDown.Visible);

            upDown.Value = 7;
            Assert.Equal("7", List.GetAll(0, 1));
            Assert.Equal("7", Grid[1, 3].Value);

            // Pressing a title cell hides it again.
            Click(1, 0);
            Assert.False(upDown.Visible);

            // A number past the box's range leaves it hidden and the number as it is.
            Edit(2, 3, "2000000");
            Click(2, 3);
            Assert.False(upDown.Visible);
            Assert.Equal("2000000", List.GetAll(0, 2));
        }

        [Fact]
        public void ContextMenuAddsRowsAndLocksCellsAndButtonsLockAll()
        {
            form.追加ToolStripMenuItem.PerformClick();
            // The added row gets the default name name2.
            Assert.Equal("name2", Grid[0, 4].Value);

            Select(1, 4);
            // Locking tints the current cell LightYellow and sets its flag in the list; a later
            // click on the cell makes it read-only.
            form.ロックToolStripMenuItem.PerformClick();
            Assert.Equal(Color.LightYellow, Grid[1, 4].Style.BackColor);
            Assert.Equal("1", List.GetLockFlagAll(1, 1));
            Dialogs.Raise(Grid, "OnCellClick", new DataGridViewCellEventArgs(1, 4));
            Assert.True(Grid[1, 4].ReadOnly);

            form.ロック解除ToolStripMenuItem.PerformClick();
            Assert.Equal(Color.White, Grid[1, 4].Style.BackColor);
            Assert.Equal("0", List.GetLockFlagAll(1, 1));

            // button5 locks everything, titles and rows alike; button4 clears every lock.
            form.button5.PerformClick();
            Assert.Equal("1", List.GetTitleLockString(2, 2));
            Assert.Equal("1", List.GetLockFlagAll(0, 0));
            Assert.True(Grid[2, 3].ReadOnly);
            form.button4.PerformClick();
            Assert.Equal("0", List.GetTitleLockString(2, 2));
            Assert.Equal("0", List.GetLockFlagAll(0, 0));
        }

        [Fact]
        public void ColumnsAreInsertedAndDeletedAtTheSelectedColumn()
        {
            Edit(1, 3, "5");
            Select(1, 3);
            // The value 5 in column 1 is locked before a column is inserted there.
            form.ロックToolStripMenuItem.PerformClick();
            Select(1, 0);
            // button2 inserts a fresh "Param" column at the selected column; the old column moves
            // to column 2 and takes its value, lock and colour with it.
            form.button2.PerformClick();
            Assert.Equal(4, Grid.ColumnCount);
            Assert.Equal(new object[] { "Param", "Param1" }, new[] { Grid[1, 0].Value, Grid[2, 0].Value });
            Assert.Equal("5", List.GetAll(0, 2));
            // The row's lock goes with its value.
            Assert.Equal(new[] { "0", "1" }, new[] { List.GetLockFlagAll(0, 1), List.GetLockFlagAll(0, 2) });
            Assert.Equal(Color.LightYellow, Grid[2, 3].Style.BackColor);

            Select(1, 0);
            // button3 deletes the selected column, the inserted one, so 5 and its lock return to
            // column 1. A second delete leaves the names plus one column, now Param2.
            form.button3.PerformClick();
            Assert.Equal(new[] { "5", "1" }, new[] { List.GetAll(0, 1), List.GetLockFlagAll(0, 1) });
            Select(1, 0);
            form.button3.PerformClick();
            Assert.Equal(2, Grid.ColumnCount);
            Assert.Equal("Param2", Grid[1, 0].Value);

            Select(1, 0);
            // With one parameter column left, deleting it, moving it, and inserting with column 0
            // current each show a message and leave two columns.
            Assert.Equal(new[] { "error! 項目数を０にすることはできません" }, Dialogs.Answer(() => form.button3.PerformClick()));
            Assert.Equal(new[] { "error! 項目数を２以上の時に行える操作です" }, Dialogs.Answer(() => form.button7.PerformClick()));
            Select(0, 0);
            Assert.Equal(new[] { "error! 2行目以降のセルを選択した状態で行ってください" }, Dialogs.Answer(() => form.button2.PerformClick()));
            Assert.Equal(2, Grid.ColumnCount);
        }

        [Fact]
        public void MovingAColumnCarriesTitlesValuesLocksAndWidthWithTwoRows()
        {
            form.追加ToolStripMenuItem.PerformClick();
            Edit(1, 3, "1");
            Edit(1, 4, "2");
            Select(1, 0);
            form.ロックToolStripMenuItem.PerformClick();
            // Two rows hold 1 and 2 in column 1, and its title is locked and its width set to 150,
            // before it moves.
            Grid.Columns[1].Width = 150;

            Select(1, 0);
            // button7 moves column 1 to the right: the titles, both rows' values, the title lock
            // and the widths all swap, 100 being the other column's width.
            form.button7.PerformClick();
            Assert.Equal(new[] { "Param2", "Param1" }, new[] { List.GetTitleString(0, 1), List.GetTitleString(0, 2) });
            Assert.Equal(new[] { "0", "1" }, new[] { List.GetAll(0, 1), List.GetAll(0, 2) });
            Assert.Equal("2", List.GetAll(1, 2));
            Assert.Equal("1", List.GetTitleLockString(0, 2));
            Assert.Equal(new[] { "100", "150" }, new[] { List.GetWidthString(1), List.GetWidthString(2) });

            // The current cell followed the moved column, so button6 with no new selection brings
            // it back to column 1.
            form.button6.PerformClick();
            Assert.Equal("Param1", List.GetTitleString(0, 1));
            Assert.Equal("2", List.GetAll(1, 1));
            Assert.Equal("150", List.GetWidthString(1));
        }

        [Fact]
        public void ColumnsStopAtBothEdges()
        {
            Select(2, 0);
            // The last column cannot move right, and column 1 cannot move left; the title stays
            // where it was.
            Assert.Equal(new[] { "error!!これ以上は右へ移動できません" }, Dialogs.Answer(() => form.button7.PerformClick()));
            Select(1, 0);
            Assert.Equal(new[] { "error!!これ以上は左へ移動できません" }, Dialogs.Answer(() => form.button6.PerformClick()));
            Assert.Equal("Param1", List.GetTitleString(0, 1));
        }

        [Fact]
        public void ChangingTheColumnCountAndInitialisingKeepTheRows()
        {
            form.追加ToolStripMenuItem.PerformClick();
            Edit(0, 3, "Hero");
            Edit(2, 3, "9");
            // Each change starts with the empty last row current.
            Click(0, 5);
            form.変更ToolStripMenuItem.PerformClick();
            // 変更 opens Label_Value showing the current count of 3. Setting 2 and pressing button1
            // closes it and drops a column while keeping both rows.
            Label_Value dialog = Application.OpenForms.OfType<Label_Value>().Single();
            Assert.Equal(3, dialog.numericUpDown1.Value);
            dialog.numericUpDown1.Value = 2;
            dialog.button1.PerformClick();
            Assert.Empty(Application.OpenForms.OfType<Label_Value>());
            Assert.Equal(2, Grid.ColumnCount);
            Assert.Equal(3 + 2 + 1, Grid.RowCount);
            Assert.Equal(new object[] { "Hero", "name2" }, new[] { Grid[0, 3].Value, Grid[0, 4].Value });

            Click(0, 5);
            // button1 on the main form brings the grid to five columns, with Getdcount agreeing,
            // and keeps the names and rows.
            form.button1.PerformClick();
            Assert.Equal(5, Grid.ColumnCount);
            Assert.Equal(5, DataBox.GetInstance().Getdcount());
            Assert.Equal("Hero", List.GetName(0));
            Assert.Equal("Param4", Grid[4, 0].Value);
            Assert.Equal(3 + 2 + 1, Grid.RowCount);

            // A name then typed into the empty last row adds a row of its own.
            Edit(0, 5, "Knight");
            // Knight lands in grid row 5 and becomes list entry 2, after Hero and name2.
            Assert.Equal(new[] { "Hero", "name2", "Knight" }, new[] { List.GetName(0), List.GetName(1), List.GetName(2) });
            Assert.Equal(new object[] { "name2", "Knight" }, new[] { Grid[0, 4].Value, Grid[0, 5].Value });
        }

        [Fact]
        public void SavedBdatOpensAgainWithEverything()
        {
            string path = Path.Combine(dir, "chara.bdat");
            // A title, a name, a negative integer, a decimal, a lock, a column width and the
            // richTextBox4 text are all set before saving.
            Edit(1, 0, "HP");
            Edit(0, 3, "Hero");
            Edit(1, 3, "-1");
            Edit(2, 3, "2.5");
            Select(1, 3);
            form.ロックToolStripMenuItem.PerformClick();
            Grid.Columns[2].Width = 130;
            form.richTextBox4.Text = "Brave";
            form.fileNameBdat = path;
            // With fileNameBdat set, the overwrite save writes to that path and says so.
            Assert.Equal(new[] { "上書き保存しました" }, Dialogs.Answer(() => form.上書き保存ToolStripMenuItem.PerformClick()));

            // button1 and the further edits change the form, so LoadFile has to restore every
            // item.
            form.button1.PerformClick();
            Edit(0, 3, "Other");
            form.richTextBox4.Text = "";
            Assert.True(form.LoadFile(path));
            Assert.Equal(3, Grid.ColumnCount);
            Assert.Equal(new object[] { "HP", "Hero", "-1", "2.5" }, new[] { Grid[1, 0].Value, Grid[0, 3].Value, Grid[1, 3].Value, Grid[2, 3].Value });
            Assert.Equal("1", List.GetLockFlagAll(0, 1));
            Assert.Equal(Color.LightYellow, Grid[1, 3].Style.BackColor);
            Assert.Equal(130, Grid.Columns[2].Width);
            Assert.Equal("Brave", form.richTextBox4.Text);

            // After the file is deleted, Ctrl+S on the grid saves to the same remembered path
            // again.
            File.Delete(path);
            Select(2, 3);
            Assert.Equal(new[] { "上書き保存しました" }, Dialogs.Answer(() => Dialogs.Raise(Grid, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.S))));
            Assert.True(File.Exists(path));
        }

        [Fact]
        public void DroppedFilesAreAcceptedAndABadFileShowsTheLoadError()
        {
            string bad = Path.Combine(dir, "bad.bdat");
            File.WriteAllBytes(bad, new byte[] { 3, 0, 0, 0 });
            // A FileDrop holding the path and offering Copy; entering sets the effect to Copy, and
            // dropping loads the file.
            var drag = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { bad }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
            Dialogs.Raise(form, "OnDragEnter", drag);
            Assert.Equal(DragDropEffects.Copy, drag.Effect);
            Assert.Equal(new[] { "ファイルの読み込みに失敗しました" }, Dialogs.Answer(() => Dialogs.Raise(form, "OnDragDrop", drag)));
            // After the failure, the form's title shows the placeholder.
            Assert.Equal("NotData...", form.Text);

            // A file cut short after its titles: the grid shows what the list then holds.
            using (var writer = new BinaryWriter(File.Create(bad)))
            {
                writer.Write(3);
                writer.Write(1);
                for (int i = 0; i < 9; i++) writer.Write("t");
            }
            // LoadFile reports false, yet the grid is rebuilt from what the list then holds, so
            // the row count is checked against List.GetCount().
            Assert.False(form.LoadFile(bad));
            Assert.Equal(3, Grid.ColumnCount);
            Assert.Equal(3 + List.GetCount() + 1, Grid.RowCount);
            Assert.Equal("t", Grid[1, 0].Value);
        }

        [Fact]
        public void BinaryOutputHoldsEachRowFromColumnOneAsIntOrSingle()
        {
            string path = Path.Combine(dir, "chara.bbcd");
            // Row 3 gets -3 and -1.25, and an added row gets 40 and 6.
            Edit(1, 3, "-3");
            Edit(2, 3, "-1.25");
            form.追加ToolStripMenuItem.PerformClick();
            Edit(1, 4, "40");
            Edit(2, 4, "6");
            form.fileNameBbcd = path;
            Select(1, 3);
            // Ctrl+Shift+S writes to fileNameBbcd. The reader checks each value in order, with an
            // integer read as Int32 and a decimal as Single, and checks that the stream ends right
            // after the last one.
            Assert.Equal(new[] { "上書き保存しました" }, Dialogs.Answer(() => Dialogs.Raise(Grid, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Shift | Keys.S))));

            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                Assert.Equal(-3, reader.ReadInt32());
                Assert.Equal(-1.25f, reader.ReadSingle());
                Assert.Equal(40, reader.ReadInt32());
                Assert.Equal(6, reader.ReadInt32());
                Assert.Equal(reader.BaseStream.Length, reader.BaseStream.Position);
            }

            // A lone minus sign is no number: the output says that it failed, and the program goes on.
            Edit(1, 3, "-");
            Select(1, 3);
            Assert.Equal(new[] { "ファイルの書き込みに失敗しました" }, Dialogs.Answer(() => Dialogs.Raise(Grid, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Shift | Keys.S))));
        }

        [Fact]
        public void HeaderAndClassLandInTheCurrentFolder()
        {
            // The header and class go to the current folder, here the temporary one; Dispose sets
            // it back.
            Environment.CurrentDirectory = dir;
            Edit(2, 3, "0.5");
            // The richTextBox4 text goes into the class and file names; column 1, holding 0, is
            // declared int and column 2, holding 0.5, float, each commented with its title.
            form.richTextBox4.Text = "Hero";
            Assert.Equal(new[] { "ファイルに書き込みました" }, Dialogs.Answer(() => form.ヘッダー出力上書きToolStripMenuItem.PerformClick()));

            string header = File.ReadAllText(Path.Combine(dir, "CHeroCharacterToolData.h"));
            Assert.Contains("\tint\t\t\tm_box1; // Param1", header);
            Assert.Contains("\tfloat\tm_box2; // Param2", header);
            Assert.Contains("class CHeroCharacterToolData", header);
            Assert.Contains("#include \"CHeroCharacterToolData.h\"", File.ReadAllText(Path.Combine(dir, "CHeroCharacterToolData.cpp")));
        }

        [Fact]
        public void PrintDataLandsInTheCurrentFolder()
        {
            Environment.CurrentDirectory = dir;
            Edit(0, 3, "Hero");
            Edit(1, 3, "8");
            // The print text goes to PrintData.txt in the current folder, with each title after
            // full-width spaces and a row as its name, a tab and its values.
            Assert.Equal(new[] { "印刷用メモ帳を出力しました" }, Dialogs.Answer(() => form.印刷用メモ帳出力ToolStripMenuItem.PerformClick()));

            string text = File.ReadAllText(Path.Combine(dir, "PrintData.txt"));
            Assert.Contains("項目名\u3000\u3000：Param1", text);
            Assert.Contains("Hero\t8", text);
        }

        [Fact]
        public void NumbersAreToldApartByPointAndSign()
        {
            DataBox box = DataBox.GetInstance();
            // ConvertValue returns a signed integer unchanged, "error" for a decimal and empty
            // text for empty text; ConvertDeInt refuses a negative number; ConvertDecimal gives
            // 100 for "-0.25" and 1 for "7".
            Assert.Equal("-12", box.ConvertValue("-12"));
            Assert.Equal("error", box.ConvertValue("1.5"));
            Assert.Equal("", box.ConvertValue(""));
            Assert.Equal(100f, box.ConvertDecimal("-0.25"));
            Assert.Equal(1f, box.ConvertDecimal("7"));
            Assert.Equal("error", box.ConvertDeInt("-4"));
            Assert.Equal("4", box.ConvertDeInt("4"));
        }
    }
}
