/*
 * Exercises the layout form's arrows between placed objects: registering arrow kinds in Form5,
 * linking two objects, selecting and deleting an arrow, carrying arrows through a layout file and
 * the bpos export, and keeping arrows joined when types or elements are deleted. Each test opens
 * sample.opos first, which puts object 0 at (100, 100), object 1 at (200, 200) and object 2 at
 * (300, 120). KindList and Arrows flatten the results read from Data and Objects into strings.
 * Drawn lines are checked by pixel colour at points that lie on them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LayoutObject;
using Xunit;

namespace Tests
{
    public class ArrowTests : LayoutFixture
    {
        /// <summary>
        /// The kind picker on the main form; its SelectedIndex decides the kind that Link draws,
        /// and its items follow the registered kinds.
        /// </summary>
        ComboBox Kinds => Dialogs.Find<ComboBox>(form, "comboBox1");

        public ArrowTests()
        {
            Open("配置データを開く", "sample.opos");
        }

        /// <summary>
        /// Each kind as number, name, '#' and ARGB in hex, so "0道#ffff0000" is kind 0 named 道 in
        /// opaque red; an entry numbered -1 is listed too.
        /// </summary>
        static string KindList() => string.Join(",", Data.LinkDataListCommon.LinkDatas.Select(l => l.No + l.Name + "#" + l.Color.ToArgb().ToString("x")));

        /// <summary>
        /// Per object, its sends as kind&gt;target and, after '/', its receives as kind&lt;sender,
        /// with objects joined by commas; entries holding -1 on both sides are printed too. In
        /// "-1&gt;-1/0&lt;0-1&lt;-1", object 1 sends nothing and receives kind 0 from object 0.
        /// </summary>
        static string Arrows() => string.Join(",", Objects.Select(o =>
            string.Join("", o.LinkSends.Select(s => s.LinkNo + ">" + s.TargetNo)) + "/" + string.Join("", o.LinkReceives.Select(r => r.LinkNo + "<" + r.SenderNo))));

        /// <summary>
        /// Calls the form's protected OnKeyDown or OnKeyUp, as what names.
        /// </summary>
        void Key(string what, Keys key) => Dialogs.Raise(form, "OnKey" + what, new KeyEventArgs(key));

        // Press one object, then the other with the key held: an arrow of the chosen kind between them.
        void Link(int fromX, int fromY, int toX, int toY)
        {
            Click(fromX, fromY);
            // The key is down only across the second press and is released after it, so the next
            // click in a test starts without it.
            Key("Down", Keys.ShiftKey | Keys.Shift);
            Click(toX, toY);
            Key("Up", Keys.ShiftKey);
        }

        // Object 0 sits at (100, 100), object 1 at (200, 200): linked with the first kind of sample.ldt.
        void LinkFirstTwo()
        {
            Open("矢印定義を開く", "sample.ldt");
            Link(100, 100, 200, 200);
        }

        [Fact]
        public void ArrowKindDialogAddsDeletesAndSavesKinds()
        {
            // Drive runs the steps inside the modal Form5's loop and rethrows any failure once it
            // has closed.
            Dialogs.Drive<Form5>(() => Menu("矢印定義登録").PerformClick(), dialog =>
            {
                var name = Dialogs.Find<TextBox>(dialog, "textBox1");
                var add = Dialogs.Find<Button>(dialog, "button1");
                Assert.Equal(new[] { "名前が入力されていません。" }, Dialogs.Answer(() => add.PerformClick()));
                // Dialogs.Colour answers the colour dialog that the add button opens, so each kind
                // gets its colour as it is added.
                foreach (var (kind, colour) in new[] { ("道", Color.Red), ("川", Color.Blue), ("柵", Color.Lime) })
                {
                    name.Text = kind;
                    Dialogs.Colour(() => add.PerformClick(), colour);
                }
                // The name box still holds 柵, so a fourth add meets a name already taken.
                Assert.Equal(new[] { "名前が重複しています。" }, Dialogs.Answer(() => add.PerformClick()));
                var grid = Dialogs.Find<DataGridView>(dialog, "dataGridView1");
                // Row 1 (川) is made current so that button2 deletes it.
                grid.CurrentCell = grid[1, 1];
                Dialogs.Find<Button>(dialog, "button2").PerformClick();
                // The rows close up and renumber: 柵 moves from number 2 to 1.
                Assert.Equal(new object[] { 0, "道", 1, "柵" }, new[] { grid[0, 0].Value, grid[1, 0].Value, grid[0, 1].Value, grid[1, 1].Value });
                Dialogs.Find<Button>(dialog, "button3").PerformClick();
            });
            // The main list and the picker now hold the two kinds that are left, with 柵
            // renumbered.
            Assert.Equal("0道#ffff0000,1柵#ff00ff00,-1none#ff000000", KindList());
            Assert.Equal(new[] { "道", "柵" }, Kinds.Items.Cast<string>());

            Dialogs.Drive<Form5>(() => Menu("矢印定義登録").PerformClick(), dialog =>
            {
                Dialogs.Find<TextBox>(dialog, "textBox1").Text = "塀";
                Dialogs.Colour(() => Dialogs.Find<Button>(dialog, "button1").PerformClick(), Color.Red);
                // button4's message is answered OK, and the kind list stays as it was, so 塀 added
                // in this visit is not kept.
                Dialogs.Answer(() => Dialogs.Find<Button>(dialog, "button4").PerformClick(), DialogResult.OK);
            });
            Assert.Equal("0道#ffff0000,1柵#ff00ff00,-1none#ff000000", KindList());

            // Saving, clearing and reopening shows that the file alone carries numbers, names and
            // colours, and that the opened path is remembered.
            Open("矢印定義を保存", "saved.ldt");
            Data.LinkDataListCommon.Clear();
            Open("矢印定義を開く", "saved.ldt");
            Assert.Equal(Path.Combine(dir, "saved.ldt"), Data.LdtDataFileName);
            Assert.Equal("0道#ffff0000,1柵#ff00ff00,-1none#ff000000", KindList());
        }

        [Fact]
        public void HoldingTheKeyLinksTwoObjectsWithAnArrowThatFollowsADrag()
        {
            // Before linking, the midpoint of objects 0 and 1 is not red, so the later check shows
            // the line was drawn.
            Assert.NotEqual(Color.Red.ToArgb(), Pixel(150, 150));
            LinkFirstTwo();
            // Object 0 sends kind 0 to object 1, and object 1 receives it from object 0; object 2
            // has no arrows. Both ends also hold the objects themselves.
            Assert.Equal("0>1-1>-1/-1<-1,-1>-1/0<0-1<-1,-1>-1/-1<-1", Arrows());
            Assert.Same(Objects[1], Objects[0].LinkSends[0].TargetItem);
            Assert.Same(Objects[0], Objects[1].LinkReceives[0].SenderItem);
            Assert.Equal(Color.Red.ToArgb(), Pixel(150, 150));

            // Object 1 is dragged from (200, 200) to (200, 100); the line now runs from (100, 100)
            // to (200, 100), so its midpoint (150, 100) is red and the old midpoint is not.
            Mouse("Down", 200, 200);
            Mouse("Move", 200, 100);
            Mouse("Up", 200, 100);
            Assert.Equal(Color.Red.ToArgb(), Pixel(150, 100));
            Assert.NotEqual(Color.Red.ToArgb(), Pixel(150, 150));

            // Kind index 1 of sample.ldt draws blue; this arrow runs from object 2 at (300, 120)
            // to object 0 at (100, 100).
            Kinds.SelectedIndex = 1;
            Link(300, 120, 100, 100);
            Assert.Equal(1, Objects[2].LinkSends[0].LinkNo);
            // On that line x = 250 gives y = 120 - 50 × 20 / 200 = 115.
            Assert.Equal(Color.Blue.ToArgb(), Pixel(250, 115));
        }

        [Fact]
        public void PressingAnArrowSelectsItAndDeleteRemovesBothEnds()
        {
            LinkFirstTwo();
            // A second arrow of the same kind into the same object, from object 2 at (300, 120).
            Link(300, 120, 200, 200);
            // Mono leaves the keyboard nowhere when a dialog closes: the press takes it back.
            Dialogs.Drive<Form5>(() => Menu("矢印定義登録").PerformClick(), dialog => Dialogs.Find<Button>(dialog, "button3").PerformClick());
            // (250, 160) is the midpoint between object 2 at (300, 120) and object 1 at (200,
            // 200), so this press selects the second arrow.
            Click(250, 160);
            Assert.True(form.ContainsFocus);
            Assert.Same(Objects[2].LinkSends[0], Data.SelectArrow);
            // Pressing another arrow moves the selection: only that arrow is marked, and no object
            // stays selected.
            Click(150, 150);
            Assert.Same(Objects[0].LinkSends[0], Data.SelectArrow);
            Assert.True(Data.SelectArrow.IsSelected);
            Assert.False(Objects[2].LinkSends[0].IsSelected);
            Assert.Null(Data.SelectItem);

            // Delete removes the send from object 0 and the matching receive from object 1, while
            // object 1 keeps the receive from object 2 (0<2), whose line still draws at (250,
            // 160).
            Key("Down", Keys.Delete);
            Assert.Null(Data.SelectArrow);
            Assert.Equal("-1>-1/-1<-1,-1>-1/0<2-1<-1,0>1-1>-1/-1<-1", Arrows());
            Assert.NotEqual(Color.Red.ToArgb(), Pixel(150, 150));
            Assert.Equal(Color.Red.ToArgb(), Pixel(250, 160));

            // Opening other placement data drops the selection with the objects.
            LinkFirstTwo();
            Click(150, 150);
            Open("配置データを開く", "sample.opos");
            Assert.Null(Data.SelectArrow);
        }

        [Fact]
        public void ArrowsSurviveALayoutFileAndGoIntoTheExport()
        {
            LinkFirstTwo();
            // The layout is saved, the program is reset and the file is reopened; the arrows, the
            // kinds from sample.ldt in the picker and the drawn line all come back.
            Open("レイアウトを保存", "arrows.pdt");
            FreshStart();
            Open("レイアウトを開く", "arrows.pdt");
            Assert.Equal("0>1-1>-1/-1<-1,-1>-1/0<0-1<-1,-1>-1/-1<-1", Arrows());
            Assert.Equal(new[] { "道", "川" }, Kinds.Items.Cast<string>());
            Assert.Equal(Color.Red.ToArgb(), Pixel(150, 150));

            // The export is read back in the order it was written, as Int32 values and
            // length-prefixed strings, so each read has to match the writer's sequence.
            Open("bpos出力", "arrows.bpos");
            using (var reader = new BinaryReader(File.OpenRead(Path.Combine(dir, "arrows.bpos"))))
            {
                Assert.Equal(new[] { 0, 0, 0, 0, 1 }, Enumerable.Range(0, 5).Select(i => reader.ReadInt32()));
                Assert.Equal(new[] { "float", "25", "float", "0", "float", "25", "terminator", "none" }, Enumerable.Range(0, 8).Select(i => reader.ReadString()));
                Assert.Equal(new[] { 0, 1, -1, -1, -1, -1 }, Enumerable.Range(0, 6).Select(i => reader.ReadInt32()));
                Assert.Equal(new[] { 1, 0, 0, 1, 1 }, Enumerable.Range(0, 5).Select(i => reader.ReadInt32()));
                // The second record's eight strings are read only to move past them.
                Enumerable.Range(0, 8).Select(i => reader.ReadString()).ToList();
                Assert.Equal(new[] { -1, -1, 0, 0, -1, -1 }, Enumerable.Range(0, 6).Select(i => reader.ReadInt32()));
            }
        }

        // Types the name, when one is given, and presses a registration dialog's button with the given row current.
        static void Press(Form dialog, string button, int row, string name = null)
        {
            var grid = Dialogs.Find<DataGridView>(dialog, "dataGridView1");
            // Column 1 of the row is made current so that the button acts on that row; with no
            // name given, the box keeps its text.
            grid.CurrentCell = grid[1, row];
            if (name != null) Dialogs.Find<TextBox>(dialog, "textBox1").Text = name;
            Dialogs.Find<Button>(dialog, button).PerformClick();
        }

        // Objects 0 (100, 100) and 1 (200, 200) each send an arrow to object 2 (300, 120); object 1 then goes with its kind.
        const string ArrowLeftAfterObject1Goes = "0>1-1>-1/-1<-1,-1>-1/0<0-1<-1";

        /// <summary>
        /// Object 2 at (300, 120) receives two arrows of the first kind, one from object 0 and one
        /// from object 1.
        /// </summary>
        void LinkBothToTheThird()
        {
            Open("矢印定義を開く", "sample.ldt");
            Link(100, 100, 300, 120);
            Link(200, 200, 300, 120);
        }

        [Fact]
        public void TypeEditsKeepEachObjectOnItsTypeAndItsArrowsJoined()
        {
            Action open = () => Menu("種類登録").PerformClick();
            // Types 植物, 岩 and 水 are added at rows 1 to 3 and button3 ends the dialog; object 1 is
            // then put on type 1 and object 2 on type 3.
            Dialogs.Drive<Form3>(open, dialog => { Press(dialog, "button1", 1, "植物"); Press(dialog, "button1", 2, "岩"); Press(dialog, "button1", 3, "水"); Press(dialog, "button3", 0); });
            Objects[1].TypeID = 1;
            Objects[2].TypeID = 3;
            LinkBothToTheThird();

            // 岩, then 植物 above it.
            Dialogs.Drive<Form3>(open, dialog => { Press(dialog, "button2", 2); Press(dialog, "button2", 1); Press(dialog, "button3", 0); });
            // Deleting type 1 takes object 1 with it, which leaves two objects; object 2 still
            // finds 水 even though 岩, above it, is gone too.
            Assert.Equal(new[] { "建物", "水" }, Objects.Select(o => Data.GetType(o.TypeID).Name));
            // Object 0's arrow now points at the former object 2, now index 1, which receives from
            // object 0 only.
            Assert.Equal(ArrowLeftAfterObject1Goes, Arrows());

            Dialogs.Drive<Form3>(open, dialog => { Press(dialog, "button1", 1, "新"); Press(dialog, "button3", 0); });
            Assert.Equal(new[] { "建物", "水" }, Objects.Select(o => Data.GetType(o.TypeID).Name));
        }

        [Fact]
        public void ElementEditsKeepEachObjectOnItsElementAndItsArrowsJoined()
        {
            Action open = () => Menu("種類別要素登録").PerformClick();
            Action<Form4, int, string> add = (dialog, row, name) =>
            {
                // Each element add first answers the file dialog opened by button5 with icon.bmp
                // from the test folder.
                Dialogs.File(() => Dialogs.Find<Button>(dialog, "button5").PerformClick(), Path.Combine(dir, "icon.bmp"));
                Press(dialog, "button1", row, name);
            };
            Dialogs.Drive<Form4>(open, dialog => { add(dialog, 1, "木"); add(dialog, 2, "岩"); add(dialog, 3, "池"); Press(dialog, "button3", 0); });
            Objects[1].ElementID = 1;
            Objects[2].ElementID = 3;
            LinkBothToTheThird();

            // As in the type test, row 2 goes and then row 1: object 1 goes with 木, and object 2
            // keeps 池.
            Dialogs.Drive<Form4>(open, dialog => { Press(dialog, "button2", 2); Press(dialog, "button2", 1); Press(dialog, "button3", 0); });
            Assert.Equal(new[] { "家", "池" }, Objects.Select(o => Data.GetElement(o.TypeID, o.ElementID).Name));
            Assert.Equal(ArrowLeftAfterObject1Goes, Arrows());

            Dialogs.Drive<Form4>(open, dialog => { add(dialog, 1, "新"); Press(dialog, "button3", 0); });
            Assert.Equal(new[] { "家", "池" }, Objects.Select(o => Data.GetElement(o.TypeID, o.ElementID).Name));
        }

        [Fact]
        public void ArrowHitFollowsTheLineOnly()
        {
            LinkFirstTwo();
            LinkSend arrow = Objects[0].LinkSends[0];
            // The arrow runs from (100, 100) to (200, 200). (158, 150) is 8 to the side, about 5.7
            // from the line, and still hits. (150, 175) is about 17.7 away and misses. (250, 250)
            // lies on the line's extension past object 1 and misses.
            Assert.True(Data.IsHitArrow(150, 150, arrow));
            Assert.True(Data.IsHitArrow(158, 150, arrow));
            Assert.False(Data.IsHitArrow(150, 175, arrow));
            Assert.False(Data.IsHitArrow(250, 250, arrow));
        }
    }
}
