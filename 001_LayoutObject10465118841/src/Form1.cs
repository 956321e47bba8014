/*
 * Main editing window. It loads and saves the definition, layout and placement files through one
 * shared dialog helper, draws each registered object's icon over a map bitmap, and draws the
 * arrows between objects. Almost all state lives in the CommonData singleton: the object and
 * arrow-type lists, the current selection, and the key flags. This form reads and updates that
 * state and then repaints. Mouse handlers select, drag or link objects. A drag writes the icon
 * position back into parameters 0 and 2, and parameter edits in the grid move the icon again. The
 * lists end with a terminator entry, and loops here stop when they reach it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LayoutObject
{
    public class Form1 : Form
    {
        private MenuStrip menuStrip1;
        private ToolStripMenuItem ファイルToolStripMenuItem;
        private ToolStripMenuItem 種類定義を開くToolStripMenuItem;
        private ToolStripMenuItem 種類定義を保存ToolStripMenuItem;
        private ToolStripMenuItem 矢印定義を開くToolStripMenuItem;
        private ToolStripMenuItem 矢印定義を保存ToolStripMenuItem;
        private ToolStripMenuItem レイアウトを開くToolStripMenuItem;
        private ToolStripMenuItem レイアウトを保存ToolStripMenuItem;
        private ToolStripMenuItem 配置データを開くToolStripMenuItem;
        private ToolStripMenuItem bpos出力ToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem 不可視情報を保存ToolStripMenuItem;
        private ToolStripMenuItem 登録ToolStripMenuItem;
        private ToolStripMenuItem オブジェクト追加ToolStripMenuItem;
        private ToolStripMenuItem 種類登録ToolStripMenuItem;
        private ToolStripMenuItem 種類別要素登録ToolStripMenuItem;
        private ToolStripMenuItem 矢印定義登録ToolStripMenuItem;
        private Panel panel1;
        private PictureBox pictureBox1;
        private Panel panel2;
        private Label label1;
        private ComboBox comboBox1;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        /// <summary>
        /// Holds components that Dispose releases; nothing in InitializeComponent adds to it, so it
        /// can stay null.
        /// </summary>
        private Container components;

        // 押している間、オブジェクトのクリックで矢印を結ぶキーのフラグ番号
        private const int KEY_LINK = 0;

        // ドラッグ開始時のマウス位置
        private Point m_GrabPos;
        // ドラッグ開始時のアイコン中心とマウス位置の差
        private PointF m_GrabOffset;

        public Form1()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Only disposes managed components when called from Dispose(), not from the finalizer
            // path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.menuStrip1 = new MenuStrip();
            this.ファイルToolStripMenuItem = new ToolStripMenuItem();
            this.種類定義を開くToolStripMenuItem = new ToolStripMenuItem();
            this.種類定義を保存ToolStripMenuItem = new ToolStripMenuItem();
            this.矢印定義を開くToolStripMenuItem = new ToolStripMenuItem();
            this.矢印定義を保存ToolStripMenuItem = new ToolStripMenuItem();
            this.レイアウトを開くToolStripMenuItem = new ToolStripMenuItem();
            this.レイアウトを保存ToolStripMenuItem = new ToolStripMenuItem();
            this.配置データを開くToolStripMenuItem = new ToolStripMenuItem();
            this.bpos出力ToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.不可視情報を保存ToolStripMenuItem = new ToolStripMenuItem();
            this.登録ToolStripMenuItem = new ToolStripMenuItem();
            this.オブジェクト追加ToolStripMenuItem = new ToolStripMenuItem();
            this.種類登録ToolStripMenuItem = new ToolStripMenuItem();
            this.種類別要素登録ToolStripMenuItem = new ToolStripMenuItem();
            this.矢印定義登録ToolStripMenuItem = new ToolStripMenuItem();
            this.panel1 = new Panel();
            this.pictureBox1 = new PictureBox();
            this.panel2 = new Panel();
            this.label1 = new Label();
            this.comboBox1 = new ComboBox();
            this.dataGridView1 = new DataGridView();
            this.Column1 = new DataGridViewTextBoxColumn();
            this.Column2 = new DataGridViewTextBoxColumn();
            this.menuStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.ファイルToolStripMenuItem,
            this.登録ToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(800, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // ファイルToolStripMenuItem
            // 
            this.ファイルToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.種類定義を開くToolStripMenuItem,
            this.種類定義を保存ToolStripMenuItem,
            this.矢印定義を開くToolStripMenuItem,
            this.矢印定義を保存ToolStripMenuItem,
            this.レイアウトを開くToolStripMenuItem,
            this.レイアウトを保存ToolStripMenuItem,
            this.配置データを開くToolStripMenuItem,
            this.bpos出力ToolStripMenuItem,
            this.toolStripSeparator1,
            this.不可視情報を保存ToolStripMenuItem});
            this.ファイルToolStripMenuItem.Name = "ファイルToolStripMenuItem";
            this.ファイルToolStripMenuItem.Size = new Size(53, 20);
            this.ファイルToolStripMenuItem.Text = "ファイル";
            // 
            // 種類定義を開くToolStripMenuItem
            // 
            this.種類定義を開くToolStripMenuItem.Name = "種類定義を開くToolStripMenuItem";
            this.種類定義を開くToolStripMenuItem.Size = new Size(220, 22);
            this.種類定義を開くToolStripMenuItem.Text = "種類定義を開く(.rdt)";
            this.種類定義を開くToolStripMenuItem.Click += new EventHandler(this.種類定義を開くToolStripMenuItem_Click);
            // 
            // 種類定義を保存ToolStripMenuItem
            // 
            this.種類定義を保存ToolStripMenuItem.Name = "種類定義を保存ToolStripMenuItem";
            this.種類定義を保存ToolStripMenuItem.Size = new Size(220, 22);
            this.種類定義を保存ToolStripMenuItem.Text = "種類定義を保存(.rdt)";
            this.種類定義を保存ToolStripMenuItem.Click += new EventHandler(this.種類定義を保存ToolStripMenuItem_Click);
            // 
            // 矢印定義を開くToolStripMenuItem
            // 
            this.矢印定義を開くToolStripMenuItem.Name = "矢印定義を開くToolStripMenuItem";
            this.矢印定義を開くToolStripMenuItem.Size = new Size(220, 22);
            this.矢印定義を開くToolStripMenuItem.Text = "矢印定義を開く(.ldt)";
            this.矢印定義を開くToolStripMenuItem.Click += new EventHandler(this.矢印定義を開くToolStripMenuItem_Click);
            // 
            // 矢印定義を保存ToolStripMenuItem
            // 
            this.矢印定義を保存ToolStripMenuItem.Name = "矢印定義を保存ToolStripMenuItem";
            this.矢印定義を保存ToolStripMenuItem.Size = new Size(220, 22);
            this.矢印定義を保存ToolStripMenuItem.Text = "矢印定義を保存(.ldt)";
            this.矢印定義を保存ToolStripMenuItem.Click += new EventHandler(this.矢印定義を保存ToolStripMenuItem_Click);
            // 
            // レイアウトを開くToolStripMenuItem
            // 
            this.レイアウトを開くToolStripMenuItem.Name = "レイアウトを開くToolStripMenuItem";
            this.レイアウトを開くToolStripMenuItem.Size = new Size(220, 22);
            this.レイアウトを開くToolStripMenuItem.Text = "レイアウトを開く(.pdt)";
            this.レイアウトを開くToolStripMenuItem.Click += new EventHandler(this.レイアウトを開くToolStripMenuItem_Click);
            // 
            // レイアウトを保存ToolStripMenuItem
            // 
            this.レイアウトを保存ToolStripMenuItem.Name = "レイアウトを保存ToolStripMenuItem";
            this.レイアウトを保存ToolStripMenuItem.Size = new Size(220, 22);
            this.レイアウトを保存ToolStripMenuItem.Text = "レイアウトを保存(.pdt)";
            this.レイアウトを保存ToolStripMenuItem.Click += new EventHandler(this.レイアウトを保存ToolStripMenuItem_Click);
            // 
            // 配置データを開くToolStripMenuItem
            // 
            this.配置データを開くToolStripMenuItem.Name = "配置データを開くToolStripMenuItem";
            this.配置データを開くToolStripMenuItem.Size = new Size(220, 22);
            this.配置データを開くToolStripMenuItem.Text = "配置データを開く(.opos)";
            this.配置データを開くToolStripMenuItem.Click += new EventHandler(this.配置データを開くToolStripMenuItem_Click);
            // 
            // bpos出力ToolStripMenuItem
            // 
            this.bpos出力ToolStripMenuItem.Name = "bpos出力ToolStripMenuItem";
            this.bpos出力ToolStripMenuItem.Size = new Size(220, 22);
            this.bpos出力ToolStripMenuItem.Text = "bpos出力";
            this.bpos出力ToolStripMenuItem.Click += new EventHandler(this.bpos出力ToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(217, 6);
            // 
            // 不可視情報を保存ToolStripMenuItem
            // 
            this.不可視情報を保存ToolStripMenuItem.CheckOnClick = true;
            this.不可視情報を保存ToolStripMenuItem.Name = "不可視情報を保存ToolStripMenuItem";
            this.不可視情報を保存ToolStripMenuItem.Size = new Size(220, 22);
            this.不可視情報を保存ToolStripMenuItem.Text = "不可視情報を保存";
            this.不可視情報を保存ToolStripMenuItem.CheckedChanged += new EventHandler(this.不可視情報を保存ToolStripMenuItem_CheckedChanged);
            // 
            // 登録ToolStripMenuItem
            // 
            this.登録ToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.オブジェクト追加ToolStripMenuItem,
            this.種類登録ToolStripMenuItem,
            this.種類別要素登録ToolStripMenuItem,
            this.矢印定義登録ToolStripMenuItem});
            this.登録ToolStripMenuItem.Name = "登録ToolStripMenuItem";
            this.登録ToolStripMenuItem.Size = new Size(41, 20);
            this.登録ToolStripMenuItem.Text = "登録";
            // 
            // オブジェクト追加ToolStripMenuItem
            // 
            this.オブジェクト追加ToolStripMenuItem.Name = "オブジェクト追加ToolStripMenuItem";
            this.オブジェクト追加ToolStripMenuItem.Size = new Size(160, 22);
            this.オブジェクト追加ToolStripMenuItem.Text = "オブジェクト追加";
            this.オブジェクト追加ToolStripMenuItem.Click += new EventHandler(this.オブジェクト追加ToolStripMenuItem_Click);
            // 
            // 種類登録ToolStripMenuItem
            // 
            this.種類登録ToolStripMenuItem.Name = "種類登録ToolStripMenuItem";
            this.種類登録ToolStripMenuItem.Size = new Size(160, 22);
            this.種類登録ToolStripMenuItem.Text = "種類登録";
            this.種類登録ToolStripMenuItem.Click += new EventHandler(this.種類登録ToolStripMenuItem_Click);
            // 
            // 種類別要素登録ToolStripMenuItem
            // 
            this.種類別要素登録ToolStripMenuItem.Name = "種類別要素登録ToolStripMenuItem";
            this.種類別要素登録ToolStripMenuItem.Size = new Size(160, 22);
            this.種類別要素登録ToolStripMenuItem.Text = "種類別要素登録";
            this.種類別要素登録ToolStripMenuItem.Click += new EventHandler(this.種類別要素登録ToolStripMenuItem_Click);
            // 
            // 矢印定義登録ToolStripMenuItem
            // 
            this.矢印定義登録ToolStripMenuItem.Name = "矢印定義登録ToolStripMenuItem";
            this.矢印定義登録ToolStripMenuItem.Size = new Size(160, 22);
            this.矢印定義登録ToolStripMenuItem.Text = "矢印定義登録";
            this.矢印定義登録ToolStripMenuItem.Click += new EventHandler(this.矢印定義登録ToolStripMenuItem_Click);
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = SystemColors.AppWorkspace;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 24);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(560, 576);
            this.panel1.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = SystemColors.ButtonHighlight;
            this.pictureBox1.Location = new Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(512, 512);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new PaintEventHandler(this.pictureBox1_Paint);
            this.pictureBox1.MouseDown += new MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBox1.MouseMove += new MouseEventHandler(this.pictureBox1_MouseMove);
            this.pictureBox1.MouseUp += new MouseEventHandler(this.pictureBox1_MouseUp);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.dataGridView1);
            this.panel2.Controls.Add(this.comboBox1);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = DockStyle.Right;
            this.panel2.Location = new Point(560, 24);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(240, 576);
            this.panel2.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.Dock = DockStyle.Top;
            this.label1.Location = new Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(240, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "矢印の種類";
            // 
            // comboBox1
            // 
            this.comboBox1.Dock = DockStyle.Top;
            this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new Point(0, 16);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new Size(240, 20);
            this.comboBox1.TabIndex = 1;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Location = new Point(0, 36);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidth = 32;
            this.dataGridView1.RowTemplate.Height = 21;
            this.dataGridView1.Size = new Size(240, 540);
            this.dataGridView1.TabIndex = 2;
            this.dataGridView1.CellEndEdit += new DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "パラメータ";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Width = 96;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "値";
            this.Column2.Name = "Column2";
            this.Column2.Width = 96;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 600);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.menuStrip1);
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "LayoutObject";
            this.KeyDown += new KeyEventHandler(this.Form1_KeyDown);
            this.KeyUp += new KeyEventHandler(this.Form1_KeyUp);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // 種類定義を開く
        private void 種類定義を開くToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The path is remembered only when the dialog was confirmed and LoadRdtFile returned
            // true; a cancel or failure leaves the previous file name in place.
            string path = DoFileWork(new OpenFileDialog(), "種類定義ファイル(*.rdt)|*.rdt|すべてのファイル(*.*)|*.*", CommonData.Instance.LoadRdtFile, "ファイルの読み込みに失敗しました。");
            if (path != null)
            {
                CommonData.Instance.RdtDataFileName = path;
            }
        }

        // 種類定義を保存
        private void 種類定義を保存ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = DoFileWork(new SaveFileDialog(), "種類定義ファイル(*.rdt)|*.rdt|すべてのファイル(*.*)|*.*", CommonData.Instance.SaveRdtFile, "ファイルの保存に失敗しました。");
            if (path != null)
            {
                CommonData.Instance.RdtDataFileName = path;
            }
        }

        // 矢印定義を開く
        private void 矢印定義を開くToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = DoFileWork(new OpenFileDialog(), "矢印定義ファイル(*.ldt)|*.ldt|すべてのファイル(*.*)|*.*", CommonData.Instance.LoadLdtFile, "ファイルの読み込みに失敗しました。");
            if (path != null)
            {
                CommonData.Instance.LdtDataFileName = path;
                // The arrow-type combo box must be rebuilt after loading, because it mirrors
                // LinkDatas by index.
                UpdateLinkDataList();
            }
        }

        // 矢印定義を保存
        private void 矢印定義を保存ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = DoFileWork(new SaveFileDialog(), "矢印定義ファイル(*.ldt)|*.ldt|すべてのファイル(*.*)|*.*", CommonData.Instance.SaveLdtFile, "ファイルの保存に失敗しました。");
            if (path != null)
            {
                CommonData.Instance.LdtDataFileName = path;
            }
        }

        // レイアウトを開く（種類定義と矢印定義も読み込まれる）
        private void レイアウトを開くToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = DoFileWork(new OpenFileDialog(), "レイアウトファイル(*.pdt)|*.pdt|すべてのファイル(*.*)|*.*", CommonData.Instance.LoadPdtFile, "ファイルの読み込みに失敗しました。");
            if (path != null)
            {
                CommonData.Instance.PdtDataFileName = path;
                // The loaded layout can change both the arrow types and the objects, so the combo
                // box is rebuilt and the map and icon positions are refreshed.
                UpdateLinkDataList();
                UpdateMap();
            }
        }

        // レイアウトを保存
        private void レイアウトを保存ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = DoFileWork(new SaveFileDialog(), "レイアウトファイル(*.pdt)|*.pdt|すべてのファイル(*.*)|*.*", CommonData.Instance.SavePdtFile, "ファイルの保存に失敗しました。");
            if (path != null)
            {
                CommonData.Instance.PdtDataFileName = path;
            }
        }

        // 配置データを開く
        private void 配置データを開くToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = DoFileWork(new OpenFileDialog(), "配置データファイル(*.opos)|*.opos|すべてのファイル(*.*)|*.*", CommonData.Instance.LoadOposFile, "ファイルの読み込みに失敗しました。");
            if (path != null)
            {
                // The file name is not stored here; only the map and the object positions are
                // refreshed.
                UpdateMap();
            }
        }

        // bpos出力（bpsfも同じ場所に出力）
        private void bpos出力ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The && short-circuits, so the bpsf conversion runs only after SaveBposFile succeeds,
            // and either failure shows the single error message.
            string path = DoFileWork(new SaveFileDialog(), "bposファイル(*.bpos)|*.bpos|すべてのファイル(*.*)|*.*", bposPath => CommonData.Instance.SaveBposFile(bposPath) && CommonData.Instance.ConvertBposToBpsf(bposPath), "ファイルの出力に失敗しました。");
            if (path != null)
            {
                CommonData.Instance.BposDataFileName = path;
            }
        }

        // 不可視情報を保存するかどうか
        private void 不可視情報を保存ToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // Only the flag is changed here; it is read whenever a later save runs.
            CommonData.Instance.IsSaveVisibleData = this.不可視情報を保存ToolStripMenuItem.Checked;
        }

        // ダイアログで選んだファイルに処理を行い、失敗はメッセージで知らせる
        // 処理できたファイル名を返す（キャンセルか失敗の時はnull）
        private string DoFileWork(FileDialog dialog, string filter, Func<string, bool> work, string errorMessage)
        {
            // The using disposes the dialog on every return path, including the cancel and failure
            // returns.
            using (dialog)
            {
                dialog.Filter = filter;
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }
                // work receives the chosen path and reports success as a bool; exceptions it
                // throws are not caught here.
                if (work(dialog.FileName) == false)
                {
                    ShowError(errorMessage);
                    return null;
                }
                return dialog.FileName;
            }
        }

        private void ShowError(string message)
        {
            MessageBox.Show(message, "エラー", MessageBoxButtons.OK);
        }

        // オブジェクト追加
        private void オブジェクト追加ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowDialogForm(new Form2());
        }

        // 種類登録
        private void 種類登録ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowDialogForm(new Form3());
        }

        // 種類別要素登録
        private void 種類別要素登録ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowDialogForm(new Form4());
        }

        // 矢印定義登録
        private void 矢印定義登録ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowDialogForm(new Form5());
        }

        private void ShowDialogForm(Form form)
        {
            // ShowDialog blocks until the registration form closes. A form shown modally is not
            // disposed on close, so it is disposed explicitly, and only then are the change flags
            // it left in CommonData applied.
            form.ShowDialog(this);
            form.Dispose();
            UpdateForm1();
        }

        // 登録画面で変更されたものを反映
        private void UpdateForm1()
        {
            // Form1UpdateNo is a bit set: 0x01 means the object list changed, 0x02 means the arrow
            // types changed; for example 0x03 does both.
            if ((CommonData.Instance.Form1UpdateNo & 0x01) != 0)
            {
                // 消えたオブジェクトの選択を外す
                if (CommonData.Instance.RegistObjectList.ObjectItems.Contains(CommonData.Instance.SelectItem) == false)
                {
                    // Clearing the selection keeps SelectItem from pointing at an object that is
                    // no longer drawn or hit-tested.
                    SelectObject(null);
                }
                this.pictureBox1.Invalidate();
            }
            if ((CommonData.Instance.Form1UpdateNo & 0x02) != 0)
            {
                UpdateLinkDataList();
            }
            // The flags are reset after applying them, so the next dialog starts from zero.
            CommonData.Instance.Form1UpdateNo = 0;
        }

        // 矢印の種類の一覧を作り直す
        private void UpdateLinkDataList()
        {
            this.comboBox1.Items.Clear();
            foreach (LinkData linkData in CommonData.Instance.LinkDataListCommon.LinkDatas)
            {
                // LinkDatas ends with a No == -1 terminator; stopping there keeps combo index i
                // equal to LinkDatas index i, which LinkObjects relies on.
                if (linkData.No == -1)
                {
                    break;
                }
                this.comboBox1.Items.Add(linkData.Name);
            }
            if (this.comboBox1.Items.Count > 0)
            {
                // The first type is selected by default; with no types the index stays -1, and
                // MouseDown then refuses to link.
                this.comboBox1.SelectedIndex = 0;
            }
            this.pictureBox1.Invalidate();
        }

        // 地図を読み込み、オブジェクトの表示位置を求める
        private void UpdateMap()
        {
            Bitmap map = null;
            try
            {
                // Constructing a Bitmap from a missing or unreadable file throws
                // ArgumentException, which is reported, and the current map and positions are left
                // unchanged.
                map = new Bitmap(CommonData.Instance.MapData);
            }
            catch (ArgumentException)
            {
                ShowError("地図データが読み込めません。");
                return;
            }
            CommonData.Instance.MapDefaultSizeX = map.Width;
            CommonData.Instance.MapDefaultSizeY = map.Height;
            // 前の地図を解放（ファイルを掴んだままにしない）
            if (this.pictureBox1.Image != null)
            {
                // The old image is disposed only after the new bitmap loaded successfully, so a
                // failed load still leaves a valid image on screen.
                this.pictureBox1.Image.Dispose();
            }
            this.pictureBox1.Image = map;
            // The picture box is sized from MapSizeX/MapSizeY rather than the bitmap itself;
            // StretchImage scales the bitmap to that size, and icon positions are computed in
            // these display coordinates.
            this.pictureBox1.Size = new Size(CommonData.Instance.MapSizeX, CommonData.Instance.MapSizeY);

            foreach (ObjectItem item in CommonData.Instance.RegistObjectList.ObjectItems)
            {
                if (item.No == -1)
                {
                    break;
                }
                SetItemPosition(item);
            }
            // Both selections are cleared because positions and possibly objects have been
            // replaced.
            SelectArrow(null);
            SelectObject(null);
        }

        // パラメータ0(X座標)と2(Z座標)から表示位置を求める
        private void SetItemPosition(ObjectItem item)
        {
            float value;
            for (int i = 0; i < item.Params.Count; i++)
            {
                // Params ends with an entry whose DataType is "terminator"; entries after it are
                // ignored.
                if (item.Params[i].DataType == "terminator")
                {
                    break;
                }
                // A value that does not parse as a float (in the current culture) is skipped, so
                // that axis keeps its previous display position.
                if (Single.TryParse(item.Params[i].Value, out value) == false)
                {
                    continue;
                }
                // Only index 0 (real X) and index 2 (real Z) drive the 2D position; Z maps to the
                // bitmap's vertical axis, and index 1 is never used.
                switch (i)
                {
                    case 0:
                        item.PosX = CommonData.Instance.RealPosXToBitmapPosX(value);
                        break;
                    case 2:
                        item.PosY = CommonData.Instance.RealPosZToBitmapPosY(value);
                        break;
                    default:
                        break;
                }
            }
        }

        // 表示位置をパラメータ0(X座標)と2(Z座標)に書き戻す
        private void SetItemParams(ObjectItem item)
        {
            // Inverse of SetItemPosition: it writes index 0 and index 2 back as text, formatted
            // with ToString in the current culture, and leaves every other parameter untouched.
            for (int i = 0; i < item.Params.Count; i++)
            {
                if (item.Params[i].DataType == "terminator")
                {
                    break;
                }
                switch (i)
                {
                    case 0:
                        item.Params[i].Value = CommonData.Instance.BitmapPosXToRealPosX(item.PosX).ToString();
                        break;
                    case 2:
                        item.Params[i].Value = CommonData.Instance.BitmapPosYToRealPosZ(item.PosY).ToString();
                        break;
                    default:
                        break;
                }
            }
        }

        private void SelectObject(ObjectItem item)
        {
            // The previous item's flag is cleared first, so at most one object carries IsSelected
            // through this method.
            if (CommonData.Instance.SelectItem != null)
            {
                CommonData.Instance.SelectItem.IsSelected = false;
            }
            CommonData.Instance.SelectItem = item;
            if (item != null)
            {
                item.IsSelected = true;
            }
            // Passing null empties the parameter grid.
            ShowParams(item);
            this.pictureBox1.Invalidate();
        }

        // 選択中のオブジェクトのパラメータ表示
        private void ShowParams(ObjectItem item)
        {
            this.dataGridView1.Rows.Clear();
            if (item == null)
            {
                return;
            }
            // Rows are added in Params order up to the terminator, so grid row i corresponds to
            // Params[i]; the edit handler depends on this.
            foreach (RegistValue param in item.Params)
            {
                if (param.DataType == "terminator")
                {
                    break;
                }
                this.dataGridView1.Rows.Add(param.Name, param.Value);
            }
        }

        // パラメータの編集
        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            ObjectItem item = CommonData.Instance.SelectItem;
            if (item == null)
            {
                return;
            }
            // The row index maps directly to Params because ShowParams built the rows in that
            // order and the grid forbids adding or deleting rows.
            item.Params[e.RowIndex].Value = Convert.ToString(this.dataGridView1.Rows[e.RowIndex].Cells[1].Value);
            // Re-deriving the position lets an edit of X or Z move the icon at once; edits to
            // other rows only rewrite the text.
            SetItemPosition(item);
            this.pictureBox1.Invalidate();
        }

        // 矢印とオブジェクトの描画
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            // The icon size is computed once per paint and is shared by the icon rectangles and
            // the arrow tips.
            int size = CommonData.Instance.GetDisplayIconSize();
            foreach (ObjectItem item in CommonData.Instance.RegistObjectList.ObjectItems)
            {
                if (item.No == -1)
                {
                    break;
                }
                // Arrows are drawn in a first pass, so every icon is drawn over them.
                foreach (LinkSend send in item.LinkSends)
                {
                    if (send.LinkNo == -1)
                    {
                        break;
                    }
                    if (IsVisibleArrow(send))
                    {
                        DrawArrow(e.Graphics, send, size);
                    }
                }
            }
            foreach (ObjectItem item in CommonData.Instance.RegistObjectList.ObjectItems)
            {
                if (item.No == -1)
                {
                    break;
                }
                if (item.IsVisible == false || item.IconImage == null)
                {
                    continue;
                }
                // The rectangle is centred on PosX/PosY; size / 2 is integer division, e.g. size
                // 32 and PosX 100.7 give left edge (int)(84.7) = 84.
                Rectangle rect = new Rectangle((int)(item.PosX - size / 2), (int)(item.PosY - size / 2), size, size);
                e.Graphics.DrawImage(item.IconImage, rect);
                if (item.IsSelected)
                {
                    // 選択中の印
                    rect.Inflate(3, 3);
                    using (Pen pen = new Pen(Color.Orange, 3))
                    {
                        e.Graphics.DrawRectangle(pen, rect);
                    }
                }
            }
        }

        private static bool IsVisibleArrow(LinkSend send)
        {
            // An arrow is drawn or hit-testable only if it, its sender and its target are all
            // visible and the target reference is set.
            return send.IsVisible && send.TargetItem != null && send.SenderItem.IsVisible && send.TargetItem.IsVisible;
        }

        // 送り側から受け側へ、種類の色で矢印を描く
        private void DrawArrow(Graphics g, LinkSend send, int iconSize)
        {
            Color color = Color.Black;
            // The colour is taken from the LinkData whose No matches; an arrow with no matching
            // type stays black.
            foreach (LinkData linkData in CommonData.Instance.LinkDataListCommon.LinkDatas)
            {
                if (linkData.No == send.LinkNo)
                {
                    color = linkData.Color;
                    break;
                }
            }
            PointF from = new PointF(send.SenderItem.PosX, send.SenderItem.PosY);
            PointF to = new PointF(send.TargetItem.PosX, send.TargetItem.PosY);
            // Example: from (0,0) to (100,0) gives angle 0, and with iconSize 32 the tip lands at
            // (84,0) on the target icon's edge.
            double angle = Math.Atan2(to.Y - from.Y, to.X - from.X);
            // 矢じりは受け側アイコンの縁に置く
            PointF tip = new PointF(to.X - (float)(Math.Cos(angle) * iconSize / 2), to.Y - (float)(Math.Sin(angle) * iconSize / 2));
            // The two back corners lie 12 px behind the tip at ±0.4 rad; for the example above
            // they are about (72.95, 4.67) and (72.95, -4.67).
            PointF[] head = new PointF[] {
                tip,
                new PointF(tip.X - (float)(Math.Cos(angle - 0.4) * 12), tip.Y - (float)(Math.Sin(angle - 0.4) * 12)),
                new PointF(tip.X - (float)(Math.Cos(angle + 0.4) * 12), tip.Y - (float)(Math.Sin(angle + 0.4) * 12))};
            // A selected arrow is drawn 5 px wide instead of 2, which is its only selection
            // marker.
            using (Pen pen = new Pen(color, send.IsSelected ? 5 : 2))
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.DrawLine(pen, from, tip);
                g.FillPolygon(brush, head);
            }
        }

        // 選択中のオブジェクトから受け側へ、選んだ種類の矢印を結ぶ
        private void LinkObjects(ObjectItem senderItem, ObjectItem targetItem)
        {
            // Valid because the combo box lists LinkDatas in order from index 0; MouseDown checks
            // that SelectedIndex is not -1 first.
            LinkData linkData = CommonData.Instance.LinkDataListCommon.LinkDatas[this.comboBox1.SelectedIndex];
            LinkSend send = new LinkSend()
            {
                LinkNo = linkData.No,
                TargetNo = targetItem.No,
                TargetItem = targetItem,
                SenderNo = senderItem.No,
                SenderItem = senderItem
            };
            // Inserting at Count - 1 places the new send before the list's terminator entry, which
            // must stay last for the loops that stop on LinkNo == -1.
            senderItem.LinkSends.Insert(senderItem.LinkSends.Count - 1, send);
            // A matching receive record goes into the target's list, again ahead of its
            // terminator, so both ends know about the link.
            LinkReceive receive = new LinkReceive()
            {
                LinkNo = linkData.No,
                SenderNo = senderItem.No,
                SenderItem = senderItem,
                TargetNo = targetItem.No,
                TargetItem = targetItem
            };
            targetItem.LinkReceives.Insert(targetItem.LinkReceives.Count - 1, receive);
            this.pictureBox1.Invalidate();
        }

        private void SelectArrow(LinkSend send)
        {
            // As with objects, the old arrow's flag is cleared so only the new one is drawn thick.
            if (CommonData.Instance.SelectArrow != null)
            {
                CommonData.Instance.SelectArrow.IsSelected = false;
            }
            CommonData.Instance.SelectArrow = send;
            if (send != null)
            {
                send.IsSelected = true;
            }
            this.pictureBox1.Invalidate();
        }

        // 選択中の矢印を送り側と受け側から削除
        private void DeleteArrow(LinkSend send)
        {
            send.SenderItem.LinkSends.Remove(send);
            foreach (LinkReceive receive in send.TargetItem.LinkReceives)
            {
                // The receive is matched by link type and sender object; if several identical
                // links exist, the first match is removed.
                if (receive.LinkNo == send.LinkNo && receive.SenderItem == send.SenderItem)
                {
                    send.TargetItem.LinkReceives.Remove(receive);
                    // The break matters: removing from a list during foreach would make the next
                    // iteration throw.
                    break;
                }
            }
            SelectArrow(null);
        }

        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ShiftKey)
            {
                // KeyPreview is enabled in InitializeComponent, so Shift is seen here even while a
                // child control has focus; the flag stays on until KeyUp.
                CommonData.Instance.KeyFlagOn(KEY_LINK);
            }
            if (e.KeyCode == Keys.Delete && CommonData.Instance.SelectArrow != null)
            {
                // Delete removes only the selected arrow; objects are not deleted from this
                // window.
                DeleteArrow(CommonData.Instance.SelectArrow);
            }
        }

        private void Form1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ShiftKey)
            {
                CommonData.Instance.KeyFlagOff(KEY_LINK);
            }
        }

        // オブジェクトか矢印を選択し、オブジェクトはドラッグ開始
        // キーを押しながら別のオブジェクトを押すと矢印で結ぶ
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            // Monoではダイアログを閉じるとキー入力先が無くなるため、押した時に取り戻す
            if (!this.ContainsFocus)
            {
                this.Focus();
            }
            ObjectItem hitItem = null;
            LinkSend hitArrow = null;
            // Every visible object and arrow is tested, and the last hit in list order wins, which
            // is also the one painted on top.
            foreach (ObjectItem item in CommonData.Instance.RegistObjectList.ObjectItems)
            {
                if (item.No == -1)
                {
                    break;
                }
                if (item.IsVisible && CommonData.Instance.IsHit(e.X, e.Y, item))
                {
                    hitItem = item;
                }
                foreach (LinkSend send in item.LinkSends)
                {
                    if (send.LinkNo == -1)
                    {
                        break;
                    }
                    if (IsVisibleArrow(send) && CommonData.Instance.IsHitArrow(e.X, e.Y, send))
                    {
                        hitArrow = send;
                    }
                }
            }
            ObjectItem selectItem = CommonData.Instance.SelectItem;
            // Linking needs a hit on a different object than the current selection, the link key
            // held, and an arrow type chosen; it returns early so the selection stays on the
            // sender for further links.
            if (hitItem != null && selectItem != null && hitItem != selectItem
                && CommonData.Instance.KeyFlagCheck(KEY_LINK) && this.comboBox1.SelectedIndex != -1)
            {
                LinkObjects(selectItem, hitItem);
                return;
            }
            // An arrow is selected only when no object was hit, so a click on an icon lying on an
            // arrow selects the icon.
            SelectArrow(hitItem == null ? hitArrow : null);
            SelectObject(hitItem);
            if (hitItem == null)
            {
                return;
            }
            hitItem.IsMove = true;
            hitItem.IsRelease = false;
            m_GrabPos = e.Location;
            // The offset from mouse to icon centre keeps the icon from jumping to the cursor; e.g.
            // icon at (100,100) clicked at (105,98) gives offset (-5,2).
            m_GrabOffset = new PointF(hitItem.PosX - e.X, hitItem.PosY - e.Y);
        }

        // ドラッグ中
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            ObjectItem item = CommonData.Instance.SelectItem;
            if (item == null || item.IsMove == false)
            {
                // Movement is applied only after a MouseDown on an object set IsMove.
                return;
            }
            // Continuing the example, the mouse at (200,150) puts the icon at (195,152).
            item.PosX = e.X + m_GrabOffset.X;
            item.PosY = e.Y + m_GrabOffset.Y;
            this.pictureBox1.Invalidate();
        }

        // ドラッグ終了、移動先をパラメータに反映
        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            ObjectItem item = CommonData.Instance.SelectItem;
            if (item == null || item.IsMove == false)
            {
                return;
            }
            // The final mouse position is applied through the move handler before the drag flags
            // change.
            pictureBox1_MouseMove(sender, e);
            item.IsMove = false;
            item.IsRelease = true;
            // A plain click with no movement leaves the parameter text as it was instead of
            // rewriting it through the coordinate conversion.
            if (e.Location != m_GrabPos)
            {
                SetItemParams(item);
                ShowParams(item);
            }
        }
    }
}
