/*
 * Drives Form1 and its dialogs Form2, Form3 and Form4 through menus, buttons, grid cells and mouse
 * events, then checks the shared CommonData, the parameter grid and the map's pixels. Types and
 * Values flatten the type tree and an object's parameters into strings, so that one assertion can
 * compare a whole structure. Every test starts from the fixture with sample.rdt loaded, and most
 * also open sample.opos, which supplies a map and three objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LayoutObject;
using Xunit;

namespace Tests
{
    public class LayoutObjectTests : LayoutFixture
    {
        DataGridView Params => Dialogs.Find<DataGridView>(form, "dataGridView1");

        /// <summary>
        /// Each type becomes No and Name, a colon, then its elements separated by commas as
        /// No+Name/IconDataName/individuals, with the individuals joined by "|" as "Name DataType
        /// DefaultParam", and types joined by ";". Every level stops at the first No of -1, so a
        /// lone type 0 without elements reads "0植物:".
        /// </summary>
        static string Types() => string.Join(";", Data.TypeListCommon.Types.TakeWhile(t => t.No != -1).Select(t => t.No + t.Name + ":" + string.Join(",",
            t.Elements.TakeWhile(el => el.No != -1).Select(el => el.No + el.Name + "/" + el.IconDataName + "/" + string.Join("|",
                el.Individuals.TakeWhile(i => i.No != -1).Select(i => i.Name + " " + i.DataType + " " + i.DefaultParam))))));

        /// <summary>
        /// Joins the parameter values with spaces up to the parameter whose DataType is
        /// "terminator", so X 35, Y 0, Z 35 reads "35 0 35".
        /// </summary>
        static string Values(ObjectItem item) => string.Join(" ", item.Params.TakeWhile(p => p.DataType != "terminator").Select(p => p.Value));

        /// <summary>
        /// Kept in ToArgb form so it compares directly with Pixel.
        /// </summary>
        static readonly int IconRed = Color.FromArgb(220, 40, 40).ToArgb();

        [Fact]
        public void StartOpensTheWindowWithItsMenus()
        {
            Assert.True(form.Visible);
            Assert.Equal(new[] { "ファイル", "登録" }, form.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.True(Menu("オブジェクト追加").Enabled && Menu("種類登録").Enabled && Menu("種類別要素登録").Enabled);
        }

        [Fact]
        public void TypeDialogAddsAndDeletesTypesAndCancelDiscards()
        {
            Open("配置データを開く", "sample.opos");
            // The first object is centred at 100,100, so this click selects it.
            Click(100, 100);
            Assert.Same(Objects[0], Data.SelectItem);

            Dialogs.Drive<Form3>(() => Menu("種類登録").PerformClick(), dialog =>
            {
                var name = Dialogs.Find<TextBox>(dialog, "textBox1");
                var add = Dialogs.Find<Button>(dialog, "button1");
                // An empty name is refused with a message, and so is the name of the sample's
                // existing type.
                Assert.Equal(new[] { "名前が入力されていません。" }, Dialogs.Answer(() => add.PerformClick()));
                name.Text = "建物";
                Assert.Equal(new[] { "名前が重複しています。" }, Dialogs.Answer(() => add.PerformClick()));
                name.Text = "植物";
                add.PerformClick();
                var grid = Dialogs.Find<DataGridView>(dialog, "dataGridView1");
                grid.CurrentCell = grid[1, 0];
                Dialogs.Find<Button>(dialog, "button2").PerformClick();
                Dialogs.Find<Button>(dialog, "button3").PerformClick();
            });
            // Deleting the type the sample objects used leaves no objects, no selection, an empty
            // parameter grid and an update number of 0.
            Assert.Equal("0植物:", Types());
            Assert.Empty(Objects);
            Assert.Null(Data.SelectItem);
            Assert.Equal(0, Params.RowCount);
            Assert.Equal(0, Data.Form1UpdateNo);

            Dialogs.Drive<Form3>(() => Menu("種類登録").PerformClick(), dialog =>
            {
                var grid = Dialogs.Find<DataGridView>(dialog, "dataGridView1");
                grid.CurrentCell = grid[1, 0];
                Dialogs.Find<TextBox>(dialog, "textBox1").Text = "道路";
                Dialogs.Find<Button>(dialog, "button1").PerformClick();
                // With row 0 current, the new type goes in above it.
                Assert.Equal(new object[] { "道路", "植物" }, new[] { grid[1, 0].Value, grid[1, 1].Value });
                // Cancelling asks for confirmation, and answering OK discards the added type, so
                // the list stays as it was.
                Assert.Equal(new[] { "設定が反映されませんがよろしいですか？" },
                    Dialogs.Answer(() => Dialogs.Find<Button>(dialog, "button4").PerformClick(), DialogResult.OK));
            });
            Assert.Equal("0植物:", Types());
        }

        [Fact]
        public void ElementDialogAddsAnElementWithItsIconAndDeletesOne()
        {
            // An icon in a folder whose name has a space in it.
            Directory.CreateDirectory(Path.Combine(dir, "icon dir"));
            // The copy in a folder whose name contains a space checks that IconDataName keeps the
            // relative path "icon dir/icon.bmp".
            File.Copy(Path.Combine(dir, "icon.bmp"), Path.Combine(dir, "icon dir", "icon.bmp"));
            Dialogs.Drive<Form4>(() => Menu("種類別要素登録").PerformClick(), dialog =>
            {
                var grid = Dialogs.Find<DataGridView>(dialog, "dataGridView1");
                // Captured so that Assert.Same can confirm by reference that inserting a row does
                // not reload or move the icon of the row below.
                object houseIcon = grid[2, 0].Value;
                Dialogs.Find<TextBox>(dialog, "textBox1").Text = "木";
                Dialogs.File(() => Dialogs.Find<Button>(dialog, "button5").PerformClick(), Path.Combine(dir, "icon dir", "icon.bmp"));
                // Added above the first row: the row below keeps its own icon.
                grid.CurrentCell = grid[1, 0];
                Dialogs.Find<Button>(dialog, "button1").PerformClick();
                Assert.Equal(new object[] { "木", "家" }, new[] { grid[1, 0].Value, grid[1, 1].Value });
                Assert.Same(houseIcon, grid[2, 1].Value);
                // Row 1 now holds the sample's element, and deleting it leaves only the new one,
                // numbered 0.
                grid.CurrentCell = grid[1, 1];
                Dialogs.Find<Button>(dialog, "button2").PerformClick();
                Dialogs.Find<Button>(dialog, "button3").PerformClick();
            });
            // The new element gets the same three default float individuals that the sample
            // element has.
            string types = "0建物:0木/icon dir/icon.bmp/X座標 float 0|Y座標 float 0|Z座標 float 0";
            Assert.Equal(types, Types());

            Dialogs.Drive<Form4>(() => Menu("種類別要素登録").PerformClick(), dialog =>
            {
                Dialogs.Find<TextBox>(dialog, "textBox1").Text = "岩";
                Dialogs.File(() => Dialogs.Find<Button>(dialog, "button5").PerformClick(), Path.Combine(dir, "icon.bmp"));
                Dialogs.Find<Button>(dialog, "button1").PerformClick();
                // The added element is discarded on cancel, so the type list matches the one saved
                // before.
                Dialogs.Answer(() => Dialogs.Find<Button>(dialog, "button4").PerformClick(), DialogResult.OK);
            });
            Assert.Equal(types, Types());
        }

        [Fact]
        public void ObjectDialogPlacesAnObjectThatAppearsOnTheMap()
        {
            Open("配置データを開く", "sample.opos");
            // Nothing is drawn at this corner until the new object exists.
            Assert.NotEqual(IconRed, Pixel(5, 5));
            Dialogs.Drive<Form2>(() => Menu("オブジェクト追加").PerformClick(), dialog =>
            {
                var ok = Dialogs.Find<Button>(dialog, "buttonOk");
                Assert.Equal(new[] { "追加対象が設定されていません" }, Dialogs.Answer(() => ok.PerformClick()));
                Dialogs.Find<ComboBox>(dialog, "comboBoxType").SelectedIndex = 0;
                Dialogs.Find<ComboBox>(dialog, "comboBoxElement").SelectedIndex = 0;
                ok.PerformClick();
            });
            // The three sample objects plus the new one, whose parameters all start at 0, and real
            // 0 maps to pixel 0 here, so its icon covers 5,5.
            Assert.Equal(4, Objects.Length);
            Assert.Equal("0 0 0", Values(Objects[3]));
            Assert.Equal(IconRed, Pixel(5, 5));
        }

        [Fact]
        public void SavedTypesOpenAgain()
        {
            string before = Types();
            Open("種類定義を保存", "saved.rdt");
            // Saving records the full path of the saved file as the current file name.
            Assert.Equal(Path.Combine(dir, "saved.rdt"), Data.RdtDataFileName);
            Data.TypeListCommon.Clear();
            Open("種類定義を開く", "saved.rdt");
            // Pins the sample content, so the comparison after reloading cannot pass on two empty
            // lists.
            Assert.Equal("0建物:0家/icon.bmp/X座標 float 0|Y座標 float 0|Z座標 float 0", before);
            Assert.Equal(before, Types());
        }

        [Fact]
        public void PlacementDataShowsTheMapAndTheObjectsWhereTheirParametersSay()
        {
            Open("配置データを開く", "sample.opos");
            Assert.Equal(new Size(200, 150), new Size(Data.MapDefaultSizeX, Data.MapDefaultSizeY));
            // The map's default size is 200 by 150 but it is shown at 400 by 300, and the icon is
            // 48 here against 24 without a map.
            Assert.Equal(new Size(400, 300), Map.Size);
            Assert.Equal(48, Data.GetDisplayIconSize());
            // Pixel position is four times the X and Z values, so 75,30 gives 300,120.
            Assert.Equal(new[] { new PointF(100, 100), new PointF(200, 200), new PointF(300, 120) }, Objects.Select(o => new PointF(o.PosX, o.PosY)));
            // Ten pixels left of and below the third centre lies inside its 48-pixel icon.
            Assert.Equal(IconRed, Pixel(300 - 10, 120 + 10));
            // This point is away from every icon and shows the map image's own colour.
            Assert.Equal(Color.FromArgb(70, 110, 200).ToArgb(), Pixel(130, 290));
        }

        [Fact]
        public void DraggingAnObjectMovesItsXAndZAndTheGridEditsIt()
        {
            Open("配置データを開く", "sample.opos");
            // The point lies inside the first object's icon, so pressing selects it and begins a
            // move, and the grid shows its X, Y and Z.
            Mouse("Down", 104, 96);
            Assert.True(Objects[0].IsSelected && Objects[0].IsMove);
            Assert.Equal(new object[] { "25", "0", "25" }, Enumerable.Range(0, 3).Select(r => Params[1, r].Value));
            Mouse("Move", 124, 116);
            Mouse("Up", 144, 136);
            Assert.True(Objects[0].IsRelease && !Objects[0].IsMove);
            // The press-to-release delta of 40,40 pixels moves the centre from 100,100 to 140,140,
            // and 140 divided by 4 gives the new X and Z of 35.
            Assert.Equal(new PointF(140, 140), new PointF(Objects[0].PosX, Objects[0].PosY));
            Assert.Equal("35 0 35", Values(Objects[0]));
            Assert.Equal("35", Params[1, 0].Value);

            Dialogs.TypeInto(Params, 1, 1, "5");
            Dialogs.TypeInto(Params, 1, 0, "10");
            Assert.Equal("10 5 35", Values(Objects[0]));
            // Editing X in the grid moves the icon too: 10 times 4 gives 40, and editing Y leaves
            // the position alone.
            Assert.Equal(40, Objects[0].PosX);

            // No icon covers this point, so pressing here clears the selection.
            Mouse("Down", 300, 20);
            Assert.Null(Data.SelectItem);
            Assert.False(Objects[0].IsSelected);
        }

        [Fact]
        public void SavedLayoutOpensAgainInAFreshStart()
        {
            // Before any map is there.
            Open("レイアウトを保存", "nomap.pdt");
            // A layout saved without a map loads back with MapData null.
            Assert.True(Data.LoadPdtFile(Path.Combine(dir, "nomap.pdt")));
            Assert.Null(Data.MapData);

            Open("配置データを開く", "sample.opos");
            // The second parameter of object 1 is changed and object 2 is hidden, to see whether
            // both survive the save.
            Objects[1].Params[1].Value = "7";
            Objects[2].IsVisible = false;
            Menu("不可視情報を保存").PerformClick();
            Assert.True(Data.IsSaveVisibleData);
            Open("レイアウトを保存", "saved.pdt");

            FreshStart();
            Open("レイアウトを開く", "saved.pdt");
            Assert.Equal(Path.Combine(dir, "saved.pdt"), Data.PdtDataFileName);
            Assert.Equal("map.bmp", Data.MapData);
            Assert.Equal(new Size(400, 300), Map.Size);
            // The reloaded layout brings back the map name, its size, every value, each visibility
            // flag and the parameter names.
            Assert.Equal(new[] { "25 0 25", "50 7 50", "75 0 30" }, Objects.Select(Values));
            Assert.Equal(new[] { true, true, false }, Objects.Select(o => o.IsVisible));
            Assert.Equal("X座標", Objects[0].Params[0].Name);
            Assert.Equal(new PointF(200, 200), new PointF(Objects[1].PosX, Objects[1].PosY));
            // The hidden third object is neither drawn nor hit at its position.
            Assert.NotEqual(IconRed, Pixel(300, 120));
            Mouse("Down", 300, 120);
            Assert.Null(Data.SelectItem);

            // With a type registered above the objects' own, so that type 0 has no element.
            Dialogs.Drive<Form3>(() => Menu("種類登録").PerformClick(), dialog =>
            {
                var grid = Dialogs.Find<DataGridView>(dialog, "dataGridView1");
                grid.CurrentCell = grid[1, 0];
                Dialogs.Find<TextBox>(dialog, "textBox1").Text = "道路";
                Dialogs.Find<Button>(dialog, "button1").PerformClick();
                Dialogs.Find<Button>(dialog, "button3").PerformClick();
            });
            Open("種類定義を保存", "types.rdt");
            Open("レイアウトを保存", "types.pdt");
            FreshStart();
            // Reloading raises no message, and the objects keep their type, now numbered 1, and
            // are drawn again.
            Assert.Empty(Dialogs.Answer(() => Open("レイアウトを開く", "types.pdt")));
            Assert.Equal(new[] { 1, 1, 1 }, Objects.Select(o => o.TypeID));
            Assert.Equal(IconRed, Pixel(100, 100));
        }

        [Fact]
        public void ExportWritesBposAndBpsfWithEachObjectsNumbersAndValues()
        {
            Open("配置データを開く", "sample.opos");
            // Into a folder with a dot in its name.
            Directory.CreateDirectory(Path.Combine(dir, "v1.0"));
            // The dot in the folder name checks that only the file's own extension changes when
            // the bpsf path is built from the bpos name.
            Open("bpos出力", "v1.0/out.bpos");
            Assert.Equal(Path.Combine(dir, "v1.0/out.bpos"), Data.BposDataFileName);
            Assert.True(File.Exists(Path.Combine(dir, "v1.0/out.bpos")));
            using (var reader = new BinaryReader(File.OpenRead(Path.Combine(dir, "v1.0/out.bpsf"))))
            {
                foreach (var (no, x, z) in new[] { (0, 25f, 25f), (1, 50f, 50f), (2, 75f, 30f) })
                {
                    // Each record is four ints, the object number, 0, 0 and the number again,
                    // followed by the floats X, Y and Z.
                    Assert.Equal(new[] { no, 0, 0, no }, new[] { reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32() });
                    Assert.Equal(new[] { x, 0f, z }, new[] { reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle() });
                }
                // After the last object comes a closing record of -1, 0, 0, 0, -1.
                Assert.Equal(new[] { -1, 0, 0, 0, -1 }, Enumerable.Range(0, 5).Select(i => reader.ReadInt32()));
            }
        }

        [Fact]
        public void CoordinatesConvertForBothMapTypes()
        {
            Data.MapSizeX = 400;
            Data.MapSizeY = 300;
            Data.MapTopLeftPosX = -50;
            Data.MapTopLeftPosZ = 25;
            Data.MapBottomRightPosX = 50;
            Data.MapBottomRightPosZ = -50;
            // X spans -50 to 50 across 400 pixels, so 5 lies 55 of 100 units from the left: 55 /
            // 100 * 400 = 220.
            Assert.Equal(220, Data.RealPosXToBitmapPosX(5));
            Assert.Equal(5, Data.BitmapPosXToRealPosX(220));
            Data.MapType = 0;
            // Z runs from 25 at the top to -50 at the bottom, and 5 is 20 of those 75 units from
            // the top: 20 / 75 * 300 = 80. Map type 0 gives the value negated, type 1 as it is.
            Assert.Equal(-80, Data.RealPosZToBitmapPosY(5));
            Assert.Equal(5, Data.BitmapPosYToRealPosZ(-80));
            Data.MapType = 1;
            Assert.Equal(80, Data.RealPosZToBitmapPosY(5));
            Assert.Equal(5, Data.BitmapPosYToRealPosZ(80));
            Data.MapBottomRightPosX = -50;
            // When left and right X are equal, the conversion gives 0.
            Assert.Equal(0, Data.RealPosXToBitmapPosX(5));
        }

        [Fact]
        public void HitStopsAtTheIconsEdge()
        {
            var item = new ObjectItem { PosX = 100, PosY = 100 };
            // No map is open, so the icon is 24 pixels and reaches 12 each side of 100,100: 88 and
            // 112 hit, 87 and 113 miss.
            Assert.Equal(24, Data.GetDisplayIconSize());
            Assert.True(Data.IsHit(88, 88, item));
            Assert.True(Data.IsHit(112, 112, item));
            Assert.False(Data.IsHit(87, 100, item));
            Assert.False(Data.IsHit(100, 113, item));
        }

        [Fact]
        public void MissingOrCutShortFilesDoNotLoad()
        {
            // Files cut to the first 60 or 30 bytes stand for damaged data.
            File.WriteAllBytes(Path.Combine(dir, "cut.opos"), File.ReadAllBytes(Path.Combine(dir, "sample.opos")).Take(60).ToArray());
            File.WriteAllBytes(Path.Combine(dir, "cut.rdt"), File.ReadAllBytes(Path.Combine(dir, "sample.rdt")).Take(30).ToArray());
            Assert.False(Data.LoadRdtFile(Path.Combine(dir, "cut.rdt")));
            Assert.False(Data.LoadPdtFile(Path.Combine(dir, "missing.pdt")));
            Assert.False(Data.LoadLdtFile(Path.Combine(dir, "missing.ldt")));
            // Opening a cut placement file through the menu shows one load-failure message and
            // leaves no map image.
            Assert.Equal(new[] { "ファイルの読み込みに失敗しました。" }, Dialogs.Answer(() => Open("配置データを開く", "cut.opos")));
            Assert.Null(Map.Image);
        }
    }
}
