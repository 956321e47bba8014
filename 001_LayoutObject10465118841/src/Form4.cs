/*
 * Runs a dialog that edits the elements of one type, working on a buffered copy of shared data so
 * that edits are committed or discarded together. The constructor copies the common data into
 * TypeListBuffer, lists the type names in the combo box, and fills the grid with the first type's
 * elements. Register and delete change both the grid and m_CurrentType, then renumber them. OK
 * prunes registered objects and links whose elements no longer exist, renumbers what remains,
 * copies the buffer back and clears it. Cancel only clears the buffer. Collections are scanned up
 * to an entry whose No or LinkNo is -1, which marks their end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace LayoutObject
{
    public class Form4 : Form
    {
        private ComboBox comboBox1;

        private Label label1;

        private Label label2;

        private DataGridView dataGridView1;

        private Label label3;

        private TextBox textBox1;

        private Button button1;

        private Button button2;

        private Button button3;

        private Button button4;

        private System.ComponentModel.Container components;

        private Label label4;

        private PictureBox pictureBox1;

        private Button button5;

        private DataGridViewTextBoxColumn Column1;

        private DataGridViewTextBoxColumn Column2;

        private DataGridViewImageColumn Column3;

        /// <summary>
        /// Relative icon path chosen through button5; button1 loads the new element's grid image
        /// from it and stores it as the element's IconDataName.
        /// </summary>
        private string m_CurrentIconData;

        /// <summary>
        /// Type in TypeListBuffer whose elements the grid shows; register and delete change this
        /// object directly, so changes reach the buffer at once.
        /// </summary>
        private Type m_CurrentType;

        public Form4()
        {
            // Set only after every step succeeds; if anything throws, the finally block disposes
            // the half-built form before the exception propagates.
            bool flag = false;
            try
            {
                this.InitializeComponent();
                // Must run before the loops below, which read only the buffer and never the common
                // data.
                CommonData.Instance.CopyCommonToBuffer();
                foreach (Type type in CommonData.Instance.TypeListBuffer.Types)
                {
                    if (type.No == -1)
                    {
                        break;
                    }
                    this.comboBox1.Items.AddRange(new object[] { type.Name });
                }
                // The grid keeps its user-add row, so RowCount is at least 1 and the last index is
                // valid.
                int rowCount = this.dataGridView1.RowCount;
                this.dataGridView1.CurrentCell = this.dataGridView1.Rows[rowCount - 1].Cells[1];
                // Picks the type at position 0, which matches the first combo box entry.
                int targetIndex = 0;
                int index = 0;
                foreach (Type type in CommonData.Instance.TypeListBuffer.Types)
                {
                    if (index == targetIndex)
                    {
                        this.m_CurrentType = type;
                        break;
                    }
                    index = index + 1;
                }
                int row = 0;
                foreach (Element element in this.m_CurrentType.Elements)
                {
                    if (element.No == -1)
                    {
                        break;
                    }
                    // Growing RowCount by one adds an empty row ahead of the user-add row, and the
                    // lines below fill it.
                    this.dataGridView1.RowCount = this.dataGridView1.RowCount + 1;
                    this.dataGridView1.Rows[row].Cells[0].Value = row;
                    this.dataGridView1.Rows[row].Cells[1].Value = element.Name;
                    // Image.FromFile resolves the stored relative path against the current
                    // directory, the same base that button5 uses to build it.
                    this.dataGridView1.Rows[row].Cells[2].Value = System.Drawing.Image.FromFile(element.IconDataName);
                    row = row + 1;
                }
                int rowCount2 = this.dataGridView1.RowCount;
                // Leaves the user-add row selected, so a register with no other selection appends
                // at the end.
                this.dataGridView1.CurrentCell = this.dataGridView1.Rows[rowCount2 - 1].Cells[1];
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }

        private void DisposeComponents()
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }

        // 表示時に最終行を選択し直す(Monoではコンストラクタでの選択がハンドル作成時に外れるため)
        private void Form4_Load(object sender, EventArgs e)
        {
            int rowCount = this.dataGridView1.RowCount;
            this.dataGridView1.CurrentCell = this.dataGridView1.Rows[rowCount - 1].Cells[1];
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Because of the &&, the message box appears only when the field is empty, and the
            // handler returns once it is dismissed with OK.
            if (this.textBox1.Text == "" && MessageBox.Show("名前が入力されていません。", "エラー", MessageBoxButtons.OK) == DialogResult.OK)
            {
                return;
            }
            if (this.comboBox1.Text == "" && MessageBox.Show("種類が設定されていません。", "エラー", MessageBoxButtons.OK) == DialogResult.OK)
            {
                return;
            }
            // ImageLocation stays null until an image is chosen through button5.
            if (this.pictureBox1.ImageLocation == null && MessageBox.Show("アイコン画像が設定されていません。", "エラー", MessageBoxButtons.OK) == DialogResult.OK)
            {
                return;
            }
            int rowCount1 = this.dataGridView1.RowCount;
            // Duplicates are checked against the names shown in the grid, and the user-add row's
            // null name is skipped.
            for (int i = 0; i < rowCount1; i++)
            {
                if (this.dataGridView1.Rows[i].Cells[1].Value == null)
                {
                    continue;
                }
                if (this.dataGridView1.Rows[i].Cells[1].Value.ToString() == this.textBox1.Text && MessageBox.Show("名前が重複しています。", "エラー", MessageBoxButtons.OK) == DialogResult.OK)
                {
                    return;
                }
            }
            // Drops the end marker so that Insert and the renumbering loop see only real elements;
            // a new Element is appended again at the end of the method.
            foreach (Element element in this.m_CurrentType.Elements)
            {
                if (element.No == -1)
                {
                    this.m_CurrentType.Remove(element);
                    break;
                }
            }
            // Opens a gap at the selected row: with RowCount 3 and row 1 selected, RowCount
            // becomes 4, the loop copies row 2 to 3 and row 1 to 2, and row 1 takes the new entry.
            // Only columns 1 and 2 move; the ID column is rewritten afterwards.
            int currentCell = this.dataGridView1.CurrentCell.RowIndex;
            this.dataGridView1.RowCount = this.dataGridView1.RowCount + 1;
            int num = this.dataGridView1.RowCount - 1;
            while (num > currentCell)
            {
                this.dataGridView1.Rows[num].Cells[1].Value = this.dataGridView1.Rows[num - 1].Cells[1].Value;
                this.dataGridView1.Rows[num].Cells[2].Value = this.dataGridView1.Rows[num - 1].Cells[2].Value;
                num--;
            }
            this.dataGridView1.Rows[currentCell].Cells[1].Value = this.textBox1.Text;
            this.dataGridView1.Rows[currentCell].Cells[2].Value = System.Drawing.Image.FromFile(this.m_CurrentIconData);
            // Each new element starts with three float individuals, X, Y and Z coordinates at
            // positions 0 to 2, each with default "0".
            Element newElement = new Element()
            {
                Name = this.dataGridView1.Rows[currentCell].Cells[1].Value.ToString(),
                IconDataName = this.m_CurrentIconData
            };
            Individual individualX = new Individual()
            {
                No = 0,
                Name = "X座標",
                DataType = "float",
                DefaultParam = "0"
            };
            newElement.Insert(0, individualX);
            Individual individualY = new Individual()
            {
                No = 1,
                Name = "Y座標",
                DataType = "float",
                DefaultParam = "0"
            };
            newElement.Insert(1, individualY);
            Individual individualZ = new Individual()
            {
                No = 2,
                Name = "Z座標",
                DataType = "float",
                DefaultParam = "0"
            };
            newElement.Insert(2, individualZ);
            // Inserts at the same index as the grid row so that model order and grid order stay
            // aligned.
            this.m_CurrentType.Insert(currentCell, newElement);
            // Renumbers every element and its grid ID from 0, e.g. A,new,B becomes 0,1,2.
            int count1 = 0;
            foreach (Element element in this.m_CurrentType.Elements)
            {
                element.No = count1;
                this.dataGridView1.Rows[count1].Cells[0].Value = count1;
                count1++;
            }
            this.m_CurrentType.Add(new Element());
        }

        private void button2_Click(object sender, EventArgs e)
        {
            int rowCount1 = this.dataGridView1.RowCount;
            // Only the user-add row remains, so there is nothing to delete.
            if (rowCount1 == 1)
            {
                return;
            }
            int rowIndex = this.dataGridView1.CurrentCell.RowIndex;
            if (this.dataGridView1.Rows[rowIndex].Cells[1].Value == null)
            {
                return;
            }
            // Removal is by name, which register keeps unique within the grid.
            this.m_CurrentType.Remove(this.dataGridView1.Rows[rowIndex].Cells[1].Value.ToString());
            int index = rowIndex;
            // Shifts rows up over the deleted one: with RowCount 4 and row 1 selected, row 2 moves
            // to 1 and row 3 to 2, then the last row is dropped.
            while (index < rowCount1 - 1)
            {
                this.dataGridView1.Rows[index].Cells[1].Value = this.dataGridView1.Rows[index + 1].Cells[1].Value;
                this.dataGridView1.Rows[index].Cells[2].Value = this.dataGridView1.Rows[index + 1].Cells[2].Value;
                index++;
            }
            this.dataGridView1.RowCount = this.dataGridView1.RowCount - 1;
            int count = 0;
            // Renumbers the remaining elements and the ID column, stopping at the end marker.
            foreach (Element element in this.m_CurrentType.Elements)
            {
                if (element.No == -1)
                {
                    return;
                }
                element.No = count;
                this.dataGridView1.Rows[count].Cells[0].Value = count;
                count++;
            }
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // Removes, per object, every link send whose target element's name no longer matches
            // any element in the buffer; a name match in any type counts.
            foreach (ObjectItem objectItem in CommonData.Instance.RegistObjectList.ObjectItems)
            {
                if (objectItem.No == -1)
                {
                    break;
                }
                // Removing from LinkSends inside the foreach would break its enumeration, so each
                // removal restarts the scan until a pass removes nothing.
                while (true)
                {
                    int removed = 0;
                    foreach (LinkSend linkSend in objectItem.LinkSends)
                    {
                        if (linkSend.LinkNo == -1)
                        {
                            break;
                        }
                        int found = 0;
                        foreach (Type type in CommonData.Instance.TypeListBuffer.Types)
                        {
                            if (type.No == -1)
                            {
                                break;
                            }
                            foreach (Element element in type.Elements)
                            {
                                if (element.No == -1)
                                {
                                    break;
                                }
                                if (CommonData.Instance.GetElement(linkSend.TargetItem.TypeID, linkSend.TargetItem.ElementID).Name != element.Name)
                                {
                                    continue;
                                }
                                found = 1;
                            }
                        }
                        if (found != 0)
                        {
                            continue;
                        }
                        // Reached only when no element matched the target's name.
                        objectItem.LinkSends.Remove(linkSend);
                        removed = 1;
                        break;
                    }
                    if (removed == 0)
                    {
                        break;
                    }
                }
            }
            // Removes objects whose own element's name is gone from the buffer, one per pass,
            // restarting the scan for the same reason as above.
            while (true)
            {
                bool flag = false;
                foreach (ObjectItem objectItem in CommonData.Instance.RegistObjectList.ObjectItems)
                {
                    if (objectItem.No == -1)
                    {
                        break;
                    }
                    int found = 0;
                    foreach (Type type in CommonData.Instance.TypeListBuffer.Types)
                    {
                        if (type.No == -1)
                        {
                            break;
                        }
                        foreach (Element element in type.Elements)
                        {
                            if (element.No == -1)
                            {
                                break;
                            }
                            if (CommonData.Instance.GetElement(objectItem.TypeID, objectItem.ElementID).Name != element.Name)
                            {
                                continue;
                            }
                            found = 1;
                        }
                    }
                    if (found != 0)
                    {
                        continue;
                    }
                    // 送り先に残るこのオブジェクトからの受け取りも削除
                    foreach (LinkSend linkSend in objectItem.LinkSends)
                    {
                        if (linkSend.LinkNo == -1)
                        {
                            break;
                        }
                        linkSend.TargetItem.LinkReceives.RemoveAll(receive => receive.SenderItem == objectItem);
                    }
                    CommonData.Instance.RegistObjectList.ObjectItems.Remove(objectItem);
                    flag = true;
                    break;
                }
                if (!flag)
                {
                    break;
                }
            }
            int count2 = 0;
            foreach (ObjectItem objectItem in CommonData.Instance.RegistObjectList.ObjectItems)
            {
                if (objectItem.No == -1)
                {
                    break;
                }
                // Objects are renumbered from 0 in list order, closing the gaps left by removals.
                objectItem.No = count2;
                // 登録と削除で前後した要素番号を、同じ種類の同じ名前の要素の番号に付け替え
                foreach (Element element in CommonData.Instance.TypeListBuffer.Types[objectItem.TypeID].Elements)
                {
                    // Looks up the name through the old ElementID before overwriting it with the
                    // matching element's new No.
                    if (CommonData.Instance.GetElement(objectItem.TypeID, objectItem.ElementID).Name == element.Name)
                    {
                        objectItem.ElementID = element.No;
                        break;
                    }
                }
                count2++;
            }
            // 全ての番号が決まってから繋げ直し
            foreach (ObjectItem objectItem in CommonData.Instance.RegistObjectList.ObjectItems)
            {
                if (objectItem.No == -1)
                {
                    break;
                }
                foreach (LinkSend linkSend in objectItem.LinkSends)
                {
                    if (linkSend.LinkNo == -1)
                    {
                        break;
                    }
                    // Copies each linked object's new No into the stored numbers, which is why
                    // every No must be final first.
                    linkSend.TargetNo = linkSend.TargetItem.No;
                    linkSend.SenderNo = linkSend.SenderItem.No;
                }
                foreach (LinkReceive linkReceive in objectItem.LinkReceives)
                {
                    if (linkReceive.LinkNo == -1)
                    {
                        break;
                    }
                    linkReceive.SenderNo = linkReceive.SenderItem.No;
                    linkReceive.TargetNo = linkReceive.TargetItem.No;
                }
            }
            // Commits the buffer to the common data, and only then clears the buffer.
            CommonData.Instance.CopyBufferToCommon();
            CommonData.Instance.TypeListBuffer.Clear();
            // Sets bits 0x02 and 0x01 of Form1UpdateNo and keeps any bits already set.
            CommonData.Instance.Form1UpdateNo |= 0x02;
            CommonData.Instance.Form1UpdateNo |= 0x01;
            this.Close();
        }

        private void button4_Click(object sender, EventArgs e)
        {
            // Confirms before closing; the buffer is cleared without copying, so the common data
            // keeps its earlier state.
            if (MessageBox.Show("設定が反映されませんがよろしいですか？", "キャンセル", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                CommonData.Instance.TypeListBuffer.Clear();
                this.Close();
            }
        }

        private void button5_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Filter = "ビットマップファイル(*.bmp)|*.bmp|すべてのファイル(*.*)|*.*"
            };
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The trailing slash makes the current directory the base URI; for a file in its
                // icons subfolder, MakeRelativeUri gives "icons/a.bmp". UnescapeDataString turns
                // escapes such as %20 back into plain characters.
                Uri uri = new Uri(Environment.CurrentDirectory + "/");
                Debug.WriteLine(uri.ToString());
                Uri uri1 = new Uri(uri, openFileDialog.FileName);
                Debug.WriteLine(uri1.ToString());
                string str = Uri.UnescapeDataString(uri.MakeRelativeUri(uri1).ToString());
                this.m_CurrentIconData = str;
                Debug.WriteLine(str);
                this.pictureBox1.ImageLocation = this.m_CurrentIconData;
            }
            // The dialog is disposed whether the user chose a file or cancelled.
            openFileDialog.Dispose();
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Type currentType = null;
            // Clears the grid and rebuilds it from the type at the selected combo box position,
            // which also becomes m_CurrentType.
            this.dataGridView1.Rows.Clear();
            int selectedIndex = this.comboBox1.SelectedIndex;
            int num1 = 0;
            foreach (Type type in CommonData.Instance.TypeListBuffer.Types)
            {
                if (num1 == selectedIndex)
                {
                    currentType = type;
                    this.m_CurrentType = currentType;
                    break;
                }
                num1 = num1 + 1;
            }
            int num = 0;
            foreach (Element element in currentType.Elements)
            {
                if (element.No == -1)
                {
                    break;
                }
                this.dataGridView1.RowCount = this.dataGridView1.RowCount + 1;
                this.dataGridView1.Rows[num].Cells[0].Value = num;
                this.dataGridView1.Rows[num].Cells[1].Value = element.Name;
                this.dataGridView1.Rows[num].Cells[2].Value = System.Drawing.Image.FromFile(element.IconDataName);
                num = num + 1;
            }
            int rowCount1 = this.dataGridView1.RowCount;
            // Again selects the last row, the user-add row.
            this.dataGridView1.CurrentCell = this.dataGridView1.Rows[rowCount1 - 1].Cells[1];
        }

        /// <summary>
        /// When disposing, the components container is released first; the finally block makes sure
        /// base disposal still runs if that throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposing)
            {
                base.Dispose(disposing);
            }
            else
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Builds and lays out the controls and wires their handlers; the combo box is created
        /// disabled, so the user cannot switch types from it.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboBox1 = new ComboBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.dataGridView1 = new DataGridView();
            this.Column1 = new DataGridViewTextBoxColumn();
            this.Column2 = new DataGridViewTextBoxColumn();
            this.Column3 = new DataGridViewImageColumn();
            this.label3 = new Label();
            this.textBox1 = new TextBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.button4 = new Button();
            this.label4 = new Label();
            this.pictureBox1 = new PictureBox();
            this.button5 = new Button();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).BeginInit();
            base.SuspendLayout();
            this.comboBox1.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.comboBox1.Enabled = false;
            this.comboBox1.ForeColor = System.Drawing.SystemColors.MenuText;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new Point(24, 32);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(112, 20);
            this.comboBox1.TabIndex = 0;
            this.comboBox1.TabStop = false;
            this.comboBox1.Text = "オブジェクト";
            this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
            this.label1.AutoSize = true;
            this.label1.Location = new Point(24, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "種類";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(216, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "種類別要素";
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.Column1, this.Column2, this.Column3 });
            this.dataGridView1.Location = new Point(208, 40);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidth = 32;
            this.dataGridView1.RowTemplate.Height = 21;
            this.dataGridView1.Size = new System.Drawing.Size(240, 272);
            this.dataGridView1.TabIndex = 3;
            this.Column1.HeaderText = "ID";
            this.Column1.Name = "Column1";
            this.Column1.Width = 32;
            this.Column2.HeaderText = "要素名";
            this.Column2.Name = "Column2";
            this.Column2.Width = 148;
            this.Column3.HeaderText = "i";
            this.Column3.ImageLayout = DataGridViewImageCellLayout.Stretch;
            this.Column3.Name = "Column3";
            this.Column3.Resizable = DataGridViewTriState.False;
            this.Column3.Width = 18;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(24, 72);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "種類別要素名";
            this.textBox1.Location = new Point(24, 88);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(128, 19);
            this.textBox1.TabIndex = 5;
            this.textBox1.PreviewKeyDown += new PreviewKeyDownEventHandler(this.textBox1_PreviewKeyDown);
            this.button1.Location = new Point(24, 224);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(72, 32);
            this.button1.TabIndex = 6;
            this.button1.Text = "登録";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Location = new Point(120, 224);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(72, 32);
            this.button2.TabIndex = 7;
            this.button2.Text = "削除";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.button3.Location = new Point(24, 272);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(72, 32);
            this.button3.TabIndex = 8;
            this.button3.Text = "OK";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            this.button4.Location = new Point(120, 272);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(72, 32);
            this.button4.TabIndex = 9;
            this.button4.Text = "キャンセル";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler(this.button4_Click);
            this.label4.AutoSize = true;
            this.label4.Location = new Point(24, 120);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 12);
            this.label4.TabIndex = 10;
            this.label4.Text = "アイコン画像";
            this.pictureBox1.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.pictureBox1.Location = new Point(32, 136);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(48, 48);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            this.button5.Location = new Point(96, 152);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(72, 32);
            this.button5.TabIndex = 12;
            this.button5.Text = "画像の設定";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new EventHandler(this.button5_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(465, 339);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBox1);
            this.Name = "Form4";
            this.Text = "種類別要素登録";
            this.Load += new EventHandler(this.Form4_Load);
            ((System.ComponentModel.ISupportInitialize)this.dataGridView1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void textBox1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Enter in the name box registers the element, just as clicking button1 does.
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                this.button1_Click(sender, e);
            }
        }
    }
}
