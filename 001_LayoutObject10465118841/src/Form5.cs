/*
 * Edits the arrow definitions (name and color) in a working buffer held by CommonData and lists
 * them in a read-only grid. The constructor copies the shared list into the buffer, then shows
 * every entry that comes before the first entry whose No is -1. Register and delete change only
 * the buffer, then RenumberRows sets each No to its position and redraws the rows. OK copies the
 * buffer back to the shared data and flags Form1 for an update, while Cancel clears the buffer
 * after confirmation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LayoutObject
{
    public class Form5 : Form
    {
        private Button button1;
        private Button button2;
        private TextBox textBox1;
        private Label label1;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private Button button3;
        private Button button4;
        private ColorDialog colorDialog1;

        private Container components;

        public Form5()
        {
            InitializeComponent();

            // コピーしないと、参照URLが変わってしまう可能性があるため
            CommonData.Instance.CopyLinkDataCommonToBuffer();
            // 矢印の種類表示
            int cell1 = 0;
            foreach (LinkData l in CommonData.Instance.LinkDataListBuffer.LinkDatas)
            {
                // Entries from the first No == -1 onward are never shown, so the grid row count
                // equals the number of entries before it.
                if (l.No == -1) break;

                // The grid is grown before SetRow because SetRow writes straight into Rows[row],
                // which must already exist.
                this.dataGridView1.RowCount = this.dataGridView1.RowCount + 1;
                SetRow(cell1, l);
                cell1++;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.button1 = new Button();
            this.button2 = new Button();
            this.textBox1 = new TextBox();
            this.label1 = new Label();
            this.dataGridView1 = new DataGridView();
            this.Column1 = new DataGridViewTextBoxColumn();
            this.Column2 = new DataGridViewTextBoxColumn();
            this.Column3 = new DataGridViewTextBoxColumn();
            this.button3 = new Button();
            this.button4 = new Button();
            this.colorDialog1 = new ColorDialog();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new Point(16, 136);
            this.button1.Name = "button1";
            this.button1.Size = new Size(64, 32);
            this.button1.TabIndex = 0;
            this.button1.Text = "登録";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new Point(96, 136);
            this.button2.Name = "button2";
            this.button2.Size = new Size(64, 32);
            this.button2.TabIndex = 1;
            this.button2.Text = "削除";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new Point(16, 80);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(144, 19);
            this.textBox1.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(16, 56);
            this.label1.Name = "label1";
            this.label1.Size = new Size(41, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "矢印名";
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3});
            this.dataGridView1.Location = new Point(184, 8);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersWidth = 32;
            this.dataGridView1.RowTemplate.Height = 21;
            this.dataGridView1.Size = new Size(232, 240);
            this.dataGridView1.TabIndex = 5;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "ID";
            this.Column1.Name = "Column1";
            this.Column1.Width = 32;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "矢印名";
            this.Column2.Name = "Column2";
            this.Column2.Width = 125;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "色";
            this.Column3.Name = "Column3";
            this.Column3.Width = 40;
            // 
            // button3
            // 
            this.button3.Location = new Point(16, 192);
            this.button3.Name = "button3";
            this.button3.Size = new Size(64, 32);
            this.button3.TabIndex = 6;
            this.button3.Text = "OK";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // button4
            // 
            this.button4.Location = new Point(96, 192);
            this.button4.Name = "button4";
            this.button4.Size = new Size(64, 32);
            this.button4.TabIndex = 7;
            this.button4.Text = "キャンセル";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler(this.button4_Click);
            // 
            // Form5
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(425, 268);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Name = "Form5";
            this.Text = "矢印定義登録";
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // 一行分の表示
        private void SetRow(int row, LinkData l)
        {
            // The color column holds no text; only its background is painted with the entry's
            // color.
            this.dataGridView1.Rows[row].Cells[0].Value = l.No;
            this.dataGridView1.Rows[row].Cells[1].Value = l.Name;
            this.dataGridView1.Rows[row].Cells[2].Style.BackColor = l.Color;
        }

        // 登録
        private void button1_Click(object sender, EventArgs e)
        {
            if (this.textBox1.Text == "")
            {
                if (MessageBox.Show("名前が入力されていません。", "エラー", MessageBoxButtons.OK) == DialogResult.OK)
                {
                    return;
                }
            }

            // 重複確認
            foreach (LinkData l in CommonData.Instance.LinkDataListBuffer.LinkDatas)
            {
                // The -1 entry is skipped, and names are compared exactly, so names that differ
                // only in case count as different.
                if (l.No != -1 && l.Name == this.textBox1.Text)
                {
                    if (MessageBox.Show("名前が重複しています。", "エラー", MessageBoxButtons.OK) == DialogResult.OK)
                    {
                        return;
                    }
                }
            }

            // 色の選択
            if (this.colorDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // 番兵の前に追加
            List<LinkData> linkDatas = CommonData.Instance.LinkDataListBuffer.LinkDatas;
            // The new entry takes the position of the -1 entry and is placed before it. For
            // example, with entries No 0, 1, 2 and the -1 entry at index 3, the new entry gets No
            // 3. If there is no -1 entry, it goes at the end.
            int insertNo = linkDatas.FindIndex(l => l.No == -1);
            if (insertNo == -1)
            {
                insertNo = linkDatas.Count;
            }
            LinkData linkData = new LinkData();
            linkData.No = insertNo;
            linkData.Name = this.textBox1.Text;
            linkData.Color = this.colorDialog1.Color;
            CommonData.Instance.LinkDataListBuffer.Insert(insertNo, linkData);

            // The row is added before renumbering because RenumberRows writes one grid row for
            // every entry in front of the -1 entry, including the new one.
            this.dataGridView1.RowCount = this.dataGridView1.RowCount + 1;
            RenumberRows();
        }

        // 削除
        private void button2_Click(object sender, EventArgs e)
        {
            if (this.dataGridView1.CurrentCell == null)
            {
                return;
            }
            // The entry is found by the name in column 1 of the selected row, which the duplicate
            // check in register keeps unique.
            int index = this.dataGridView1.CurrentCell.RowIndex;

            // LinkDataListから削除
            CommonData.Instance.LinkDataListBuffer.Remove(this.dataGridView1.Rows[index].Cells[1].Value.ToString());
            // Removing a row drops the last one. RenumberRows then rewrites every row, so deleting
            // row 1 of three leaves rows numbered 0 and 1.
            this.dataGridView1.RowCount = this.dataGridView1.RowCount - 1;
            RenumberRows();
        }

        // 番号再設定
        private void RenumberRows()
        {
            // No values are reassigned from 0 in list order, so IDs stay contiguous after inserts
            // and deletes.
            int cnt = 0;
            foreach (LinkData l in CommonData.Instance.LinkDataListBuffer.LinkDatas)
            {
                if (l.No == -1)
                {
                    break;
                }
                l.No = cnt;
                SetRow(cnt, l);
                cnt++;
            }
        }

        // OKボタン
        private void button3_Click(object sender, EventArgs e)
        {
            // 変更を保存
            CommonData.Instance.CopyLinkDataBufferToCommon();

            // Form1の更新
            CommonData.Instance.Form1UpdateNo |= 0x02;
            // The OR keeps any other update bits already set in Form1UpdateNo.
            this.Close();
        }

        // キャンセルボタン
        private void button4_Click(object sender, EventArgs e)
        {
            // 確認表示
            DialogResult r = MessageBox.Show("設定が反映されませんがよろしいですか？", "キャンセル", MessageBoxButtons.OKCancel);
            // The buffer is cleared only after the user confirms, so the shared data stays
            // unchanged.
            if (r == DialogResult.OK)
            {
                // バッファを解放
                CommonData.Instance.LinkDataListBuffer.Clear();
                this.Close();
            }
        }
    }
}
