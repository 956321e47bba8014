/*
 * Edits the list of types. The constructor copies common data into TypeListBuffer and shows each
 * type as a grid row of number and name. Register and delete change the grid and the buffer in
 * step, keeping both in the same order, and after each change every type's No is reset to its
 * position and shown in the ID column. OK then applies the result to the registered objects: it
 * drops links and objects whose type name is gone, renumbers the rest, and saves the buffer back.
 * Cancel, once confirmed, discards the buffer, so the common data stays as it was.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LayoutObject
{
    public class Form3 : Form
    {
        private Button button1;
        private Button button2;
        private TextBox textBox1;
        private Label label1;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private Button button3;
        private Button button4;

        private Container components;

        public Form3()
        {
            InitializeComponent();

            // コピーしないと、参照URLが変わってしまう可能性があるため
            CommonData.Instance.CopyCommonToBuffer();
            // 種類表示
            int cell1 = 0;
            foreach (Type t in CommonData.Instance.TypeListBuffer.Types)
            {
                // Stops at the end marker; row cell1 gets number cell1 and that type's name.
                if (t.No == -1)break;

                // Raising RowCount adds a type row while the grid's blank new-entry row stays
                // last, so RowCount is always one more than the number of types.
                this.dataGridView1.RowCount = this.dataGridView1.RowCount+1;
                // タイプNo設定
                this.dataGridView1.Rows[cell1].Cells[0].Value = cell1;
                // タイプ名設定
                this.dataGridView1.Rows[cell1].Cells[1].Value = t.Name;
                cell1++;
            }

            // 最終行を選択
            int cell2 = this.dataGridView1.RowCount;
            // With the blank last row selected, Register appends at the end unless the user picks
            // another row.
            this.dataGridView1.CurrentCell = this.dataGridView1.Rows[cell2-1].Cells[1];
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
            this.button3 = new Button();
            this.button4 = new Button();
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
            this.textBox1.PreviewKeyDown += new PreviewKeyDownEventHandler(this.textBox1_PreviewKeyDown);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(16, 56);
            this.label1.Name = "label1";
            this.label1.Size = new Size(41, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "種類名";
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.Column1,
            this.Column2});
            this.dataGridView1.Location = new Point(184, 8);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidth = 32;
            this.dataGridView1.RowTemplate.Height = 21;
            this.dataGridView1.Size = new Size(192, 240);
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
            this.Column2.HeaderText = "種類名";
            this.Column2.Name = "Column2";
            this.Column2.Width = 125;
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
            // Form3
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(385, 268);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Name = "Form3";
            this.Text = "種類登録";
            this.Load += new EventHandler(this.Form3_Load);
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // 表示時に最終行を選択し直す(Monoではコンストラクタでの選択がハンドル作成時に外れるため)
        private void Form3_Load(object sender, EventArgs e)
        {
            int cell2 = this.dataGridView1.RowCount;
            this.dataGridView1.CurrentCell = this.dataGridView1.Rows[cell2 - 1].Cells[1];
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
            int dgvMaxRow = this.dataGridView1.RowCount;
            // Names are compared exactly as text, and cells without a value, such as the blank
            // last row, are skipped.
            for (int tmp = 0; tmp < dgvMaxRow; tmp++)
            {
                if (this.dataGridView1.Rows[tmp].Cells[1].Value == null)
                {
                    continue;
                }
                if (this.dataGridView1.Rows[tmp].Cells[1].Value.ToString() == this.textBox1.Text)
                {
                    if (MessageBox.Show("名前が重複しています。", "エラー", MessageBoxButtons.OK) == DialogResult.OK)
                    {
                        return;
                    }
                }
            }

            // コモンデータから、登録対象アイテムリストの最終オブジェクトを削除
            // もし、OkとCancelを通らない場合
            foreach (Type ot in CommonData.Instance.TypeListBuffer.Types)
            {
                // Removing the end marker first means the renumbering below covers only real
                // types; a new marker is appended afterwards.
                if (ot.No == -1)
                {
                    CommonData.Instance.TypeListBuffer.Remove(ot);
                    break;
                }
            }
            // 追加
            int insertNo = this.dataGridView1.CurrentCell.RowIndex;
            // 一行追加
            this.dataGridView1.RowCount = this.dataGridView1.RowCount + 1;
            // 移動
            dgvMaxRow = this.dataGridView1.RowCount;
            // Names from the selected row down move one row lower to open a slot: with A,B and row
            // 1 selected, entering C gives A,C,B.
            for (int tmp = dgvMaxRow - 1; tmp > insertNo; tmp--)
            {
                this.dataGridView1.Rows[tmp].Cells[1].Value = this.dataGridView1.Rows[tmp - 1].Cells[1].Value;
            }
            // データ,番号入力
            this.dataGridView1.Rows[insertNo].Cells[1].Value = this.textBox1.Text;
            // TypeListに反映
            CommonData.Instance.TypeListBuffer.Insert(insertNo,this.dataGridView1.Rows[insertNo].Cells[1].Value.ToString());
            // Grid and buffer now share one order, so each type's No and ID cell become its
            // position; in the example A=0, C=1, B=2.
            int cnt = 0;
            foreach (Type buff in CommonData.Instance.TypeListBuffer.Types)
            {
                buff.No = cnt;
                // 番号再設定
                this.dataGridView1.Rows[cnt].Cells[0].Value = cnt;

                cnt++;
            }
            // 番兵追加
            Type ty = new Type();
            CommonData.Instance.TypeListBuffer.Add(ty);
        }

        // 削除
        private void button2_Click(object sender, EventArgs e)
        {
            // 要素が無かったらリターン
            int dgvMaxRow = this.dataGridView1.RowCount;
            // A single row is only the blank entry row, so there is no type to delete.
            if (dgvMaxRow == 1)
            {
                return;
            }
            
            // The selected row is the one deleted, and a row without a name, such as the blank
            // last row, is ignored.
            int index = this.dataGridView1.CurrentCell.RowIndex;

            // 文字列が入っていなければリターン
            if (this.dataGridView1.Rows[index].Cells[1].Value == null)
            {
                return;
            }
            // TypeListから削除
            CommonData.Instance.TypeListBuffer.Remove(this.dataGridView1.Rows[index].Cells[1].Value.ToString());

            // 行削除
            for (int tmp = index; tmp < dgvMaxRow-1; tmp++)
            {
                // Names below the deleted row move up one row and the grid then shrinks by one;
                // the buffer entry was removed by name, which the duplicate check keeps unique.
                this.dataGridView1.Rows[tmp].Cells[1].Value = this.dataGridView1.Rows[tmp+1].Cells[1].Value;
            }
            this.dataGridView1.RowCount = this.dataGridView1.RowCount -1;
            
            // Renumbering stops at the end marker, which Remove leaves in place: deleting B from
            // A,B,C leaves A=0, C=1.
            int typeNo = 0;
            foreach (Type t in CommonData.Instance.TypeListBuffer.Types)
            {
                if (t.No == -1)
                {
                    break;
                }
                t.No = typeNo;
                this.dataGridView1.Rows[typeNo].Cells[0].Value = typeNo;
                typeNo++;
            }
        }

        // テキストボックス
        private void textBox1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // リターンキーが押された場合
            if (e.KeyCode == Keys.Return)
            {
                // Pressing Enter in the name box runs the same Register handler as the button.
                button1_Click(sender, e);
            }
        }

        // OKボタン
        private void button3_Click(object sender, EventArgs e)
        {
            // 持たない物の削除
            foreach (ObjectItem o in CommonData.Instance.RegistObjectList.ObjectItems)
            {
                if (o.No == -1)
                {
                    break;
                }
                // Removing from LinkSends inside its own foreach would break the enumeration, so
                // each removal breaks out and the scan restarts until a full pass removes nothing.
                while (true)
                {
                    int flg1 = 0;
                    foreach (LinkSend outLink in o.LinkSends)
                    {
                        if (outLink.LinkNo == -1)
                        {
                            break;
                        }
                        int flg2 = 0;
                        foreach (Type t in CommonData.Instance.TypeListBuffer.Types)
                        {
                            if (t.No == -1)
                            {
                                break;
                            }
                            // The target's type name comes from its current TypeID through GetType
                            // and is searched for among the buffer's names; if no buffer type has
                            // that name, the link is removed.
                            if (CommonData.Instance.GetType(outLink.TargetItem.TypeID).Name == t.Name)
                            {
                                flg2 = 1;
                            }
                        }
                        if (flg2 == 0)
                        {
                            o.LinkSends.Remove(outLink);
                            flg1 = 1;
                            break;
                        }
                        
                    }
                    if (flg1 == 0)
                    {
                        break;
                    }
                }
                
            }

            // The same restart-after-removal loop applies to objects: an object whose type name is
            // no longer in the buffer is removed.
            while (true)
            {
                int flg = 0;
                foreach (ObjectItem o in CommonData.Instance.RegistObjectList.ObjectItems)
                {
                    if (o.No == -1)
                    {
                        break;
                    }
                    int flg2 = 0;
                    foreach (Type t in CommonData.Instance.TypeListBuffer.Types)
                    {
                        if (t.No == -1)
                        {
                            break;
                        }
                        if (CommonData.Instance.GetType(o.TypeID).Name == t.Name)
                        {
                            flg2 = 1;
                        }
                    }
                    if (flg2 == 0)
                    {
                        // 送り先に残るこのオブジェクトからの受け取りも削除
                        foreach (LinkSend outLink in o.LinkSends)
                        {
                            if (outLink.LinkNo == -1)
                            {
                                break;
                            }
                            // Before the object goes, every object it sends to drops the
                            // LinkReceive entries sent by it, so no receive side still points at a
                            // removed item.
                            outLink.TargetItem.LinkReceives.RemoveAll(inLink => inLink.SenderItem == o);
                        }
                        CommonData.Instance.RegistObjectList.ObjectItems.Remove(o);
                        flg = 1;
                        break;
                    }
                }
                if (flg == 0)
                {
                    break;
                }
            }

            // リソース受け渡し
            int objNo = 0;
            // The remaining objects are renumbered 0..n-1. Each TypeID becomes the No of the
            // buffer type with the same name, so after C is inserted before B, an object of B
            // moves from 1 to 2.
            foreach (ObjectItem obj in CommonData.Instance.RegistObjectList.ObjectItems)
            {
                if (obj.No == -1)
                {
                    break;
                }
                obj.No = objNo;
                
                // 登録と削除で前後した種類番号を、同じ名前の種類の番号に付け替え
                foreach (Type t in CommonData.Instance.TypeListBuffer.Types)
                {
                    if (CommonData.Instance.GetType(obj.TypeID).Name == t.Name)
                    {
                        obj.TypeID = t.No;
                        break;
                    }
                }
                objNo++;
            }
            // 全ての番号が決まってから繋げ直し
            foreach (ObjectItem obj in CommonData.Instance.RegistObjectList.ObjectItems)
            {
                if (obj.No == -1)
                {
                    break;
                }
                // Links hold item references, so TargetNo and SenderNo are refreshed from the new
                // No values: if object 1 was removed, links to the former object 2 now carry 1.
                foreach (LinkSend tmp in obj.LinkSends)
                {
                    if (tmp.LinkNo == -1)
                    {
                        break;
                    }
                    // 繋げ直し
                    tmp.TargetNo = tmp.TargetItem.No;
                    tmp.SenderNo = tmp.SenderItem.No;
                }
                foreach (LinkReceive tmp in obj.LinkReceives)
                {
                    if (tmp.LinkNo == -1)
                    {
                        break;
                    }
                    // 繋げ直し
                    tmp.SenderNo = tmp.SenderItem.No;
                    tmp.TargetNo = tmp.TargetItem.No;
                }
            }

            // 変更を保存
            CommonData.Instance.CopyBufferToCommon();
            // バッファを解放
            CommonData.Instance.TypeListBuffer.Clear();

            // Form1の更新
            CommonData.Instance.Form1UpdateNo |= 0x02;
            // Type edits set bit 0x02 in addition to the 0x01 that adding an object also sets.
            CommonData.Instance.Form1UpdateNo |= 0x01;
            // The buffer was saved to the common data only after all objects were adjusted, and it
            // is cleared once copied.
            this.Close();
        }

        // キャンセルボタン
        private void button4_Click(object sender, EventArgs e)
        {
            // 確認表示
            DialogResult r = MessageBox.Show("設定が反映されませんがよろしいですか？", "キャンセル", MessageBoxButtons.OKCancel);
            // Answering Cancel to the prompt keeps this dialog open with its edits, while OK
            // clears the buffer without copying it, so no edit reaches the common data.
            if (r == DialogResult.OK)
            {
                // バッファを解放
                CommonData.Instance.TypeListBuffer.Clear();
                this.Close();
            }
        }
    }
}
