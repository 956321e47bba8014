/*
 * Adds one object to the shared registration list. The constructor copies the common type data
 * into the buffer and lists its type names; picking a type fills the element list, picking an
 * element previews its icon, and OK builds the new ObjectItem from that element's defaults. Lists
 * in CommonData are walked until an entry whose No is -1 marks their end. The two
 * SelectedIndexChanged handlers share m_CurrentType and m_CurrentElement, so a type must be chosen
 * before the element handler can resolve anything. Both OK and Cancel set bit 0x01 of
 * Form1UpdateNo before closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LayoutObject
{
    public class Form2 : Form
    {
        private Label label1;
        private Label label2;
        private ComboBox comboBoxType;
        private ComboBox comboBoxElement;
        private Button buttonOk;
        private Button buttonCancel;
        private Container components;
        private PictureBox pictureBox1;
        private Label label3;

        // 現在実行中のタイプ
        private Type m_CurrentType;
        // 現在実行中の要素
        private Element m_CurrentElement;

        public Form2()
        {
            InitializeComponent();
            
            // コピーしないと、参照URLが変わってしまうため新規オブジェクトを生成
            CommonData.Instance.CopyCommonToBuffer();
            // 種類表示
            foreach (Type t in CommonData.Instance.TypeListBuffer.Types)
            {
                // Stopping at the end marker keeps combo index i equal to the i-th entry of
                // TypeListBuffer.Types, which the handlers below rely on.
                if (t.No == -1) break;
                object[] items = new object[] {
                t.Name,
                };
                this.comboBoxType.Items.AddRange(items);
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
            this.label1 = new Label();
            this.label2 = new Label();
            this.comboBoxType = new ComboBox();
            this.comboBoxElement = new ComboBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.pictureBox1 = new PictureBox();
            this.label3 = new Label();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(40, 24);
            this.label1.Name = "label1";
            this.label1.Size = new Size(29, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "種類";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(40, 64);
            this.label2.Name = "label2";
            this.label2.Size = new Size(65, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "種類別要素";
            // 
            // comboBoxType
            // 
            this.comboBoxType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxType.FormattingEnabled = true;
            this.comboBoxType.Location = new Point(144, 24);
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.Size = new Size(152, 20);
            this.comboBoxType.TabIndex = 2;
            this.comboBoxType.SelectedIndexChanged += new EventHandler(this.comboBoxType_SelectedIndexChanged);
            // 
            // comboBoxElement
            // 
            this.comboBoxElement.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxElement.FormattingEnabled = true;
            this.comboBoxElement.Location = new Point(144, 64);
            this.comboBoxElement.Name = "comboBoxElement";
            this.comboBoxElement.Size = new Size(152, 20);
            this.comboBoxElement.TabIndex = 3;
            this.comboBoxElement.SelectedIndexChanged += new EventHandler(this.comboBoxElement_SelectedIndexChanged);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new Point(136, 144);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(88, 24);
            this.buttonOk.TabIndex = 4;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new Point(240, 144);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(80, 24);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "キャンセル";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = SystemColors.ButtonHighlight;
            this.pictureBox1.Location = new Point(48, 112);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(48, 48);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(40, 96);
            this.label3.Name = "label3";
            this.label3.Size = new Size(64, 12);
            this.label3.TabIndex = 7;
            this.label3.Text = "アイコン画像";
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(342, 180);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.comboBoxElement);
            this.Controls.Add(this.comboBoxType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "Form2";
            this.Text = "オブジェクト追加";
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // 入れた種類の要素を表示
        private void comboBoxType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 要素削除
            this.comboBoxElement.Items.Clear();
            // 要素表示
            int tmp = 0;
            // Counts positions until SelectedIndex is reached, so index 2 resolves to the third
            // type in the buffer.
            foreach (Type t in CommonData.Instance.TypeListBuffer.Types)
            {
                if (tmp == this.comboBoxType.SelectedIndex)
                {
                    m_CurrentType = t;
                    break;
                }
                tmp++;
            }
            
            // Element names are added up to the end marker, so element combo index j matches the
            // j-th entry of m_CurrentType.Elements.
            foreach (Element ele in m_CurrentType.Elements)
            {
                if (ele.No == -1) break;
                object[] items = new object[] {
                ele.Name,
                };
                this.comboBoxElement.Items.AddRange(items);
            }
            
        }

        // 種類からアイコン画像を出力
        private void comboBoxElement_SelectedIndexChanged(object sender, EventArgs e)
        {
            int tmp = 0;
            // This is the same position count as in the type handler, resolving the element within
            // the type chosen last.
            foreach (Element ele in m_CurrentType.Elements)
            {
                if (tmp == this.comboBoxElement.SelectedIndex)
                {
                    m_CurrentElement = ele;
                    break;
                }
                tmp++;
            }

            // 種類からアイコン画像ファイル名を取得、表示（要素の選択が外れた時は消す）
            this.pictureBox1.ImageLocation = this.comboBoxElement.SelectedIndex == -1 ? null : m_CurrentElement.IconDataName;
        }

        // OKを押し追加
        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Both combo boxes use DropDownList, so empty Text means no type or element has been
            // picked.
            if (this.comboBoxType.Text == "" || this.comboBoxElement.Text == "")
            {
                if (MessageBox.Show("追加対象が設定されていません", "エラー", MessageBoxButtons.OK) == DialogResult.OK)
                {
                    return;
                }
            }
            
            // コモンデータから、登録対象アイテムリストの最終オブジェクトを削除
            // もし、OkとCancelを通らない場合
            foreach (ObjectItem obj in CommonData.Instance.RegistObjectList.ObjectItems)
            {
                // The end marker is taken out first so that the new item lands after the real
                // ones; a fresh marker is appended once numbering is done.
                if (obj.No == -1)
                {
                    CommonData.Instance.RegistObjectList.Remove(obj);
                    break;
                }
            }

            // DiscernID counts the items already registered with the same type and element,
            // numbering copies from zero: with two such items the new one gets 2.
            int cnt = 0;
            foreach (ObjectItem obj in CommonData.Instance.RegistObjectList.ObjectItems)
            {
                if (obj.No == -1)
                {
                    break;
                }
                if (obj.TypeID == this.comboBoxType.SelectedIndex && obj.ElementID == this.comboBoxElement.SelectedIndex)
                {
                    cnt++;
                }
            }
            // オブジェクト追加
            ObjectItem obj2 = new ObjectItem();

            obj2.TypeID = this.comboBoxType.SelectedIndex;
            obj2.ElementID = this.comboBoxElement.SelectedIndex;
            obj2.DiscernID = cnt;
            // GetElement is indexed by the same combo positions, and the element's icon file is
            // loaded into a Bitmap.
            obj2.IconImage = new Bitmap(CommonData.Instance.GetElement(obj2.TypeID,obj2.ElementID).IconDataName);
            
            //パラメータを設定
            int paramCnt = 0;
            // Default parameters are copied in order up to the end marker, and a parameter's
            // position decides whether it also sets the map position.
            foreach (Individual ind in CommonData.Instance.GetElement(obj2.TypeID, obj2.ElementID).Individuals)
            {
                if (ind.No == -1)
                {
                    break;
                }
                string paramStr = ind.DefaultParam;
                switch (paramCnt)
                {
                    // The first parameter is the real X, converted to bitmap X; Single.Parse
                    // throws if the default text is not a number.
                    case 0:
                        // ローカル座標のXパラメータがある場合
                        // 実寸法をビットマップ座標に変換して値をセット
                        obj2.PosX = CommonData.Instance.RealPosXToBitmapPosX(Single.Parse(paramStr));
                        break;
                    // The third parameter is the real Z and becomes bitmap Y; the second one,
                    // index 1, sets no position.
                    case 2:
                        // ローカル座標のZパラメータがある場合
                        // 実寸法をビットマップ座標に変換して値をセット
                        obj2.PosY = CommonData.Instance.RealPosZToBitmapPosY(Single.Parse(paramStr));
                        break;
                    default:
                        break;
                }
                RegistValue regValue = new RegistValue();
                regValue.DataType = ind.DataType;
                regValue.Value = paramStr;
                regValue.Name = ind.Name;
                // Each value goes in at its own index, keeping the order of Individuals.
                obj2.Params.Insert(paramCnt,regValue);
                paramCnt++;
            }

            CommonData.Instance.RegistObjectList.Add(obj2);
            
            // Every item is numbered 0..n-1 in list order, the new one included; the marker is
            // added after this loop, so it gets no number.
            int tmp = 0;
            foreach (ObjectItem obj in CommonData.Instance.RegistObjectList.ObjectItems)
            {
                obj.No = tmp;
                tmp++;
            }
            // 番兵
            ObjectItem objEn = new ObjectItem();
            CommonData.Instance.RegistObjectList.Add(objEn);

            // バッファを解放
            CommonData.Instance.TypeListBuffer.Clear();

            // Form1の更新
            CommonData.Instance.Form1UpdateNo |= 0x01;
            // The new item already sits in RegistObjectList; setting bit 0x01 leaves the redraw to
            // Form1.
            this.Close();
        }

        // キャンセルを押す
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Form1の更新
            CommonData.Instance.Form1UpdateNo |= 0x01;
            // Cancel leaves RegistObjectList as it was but still sets the refresh bit;
            // TypeListBuffer is not cleared here.
            this.Close();
        }
    }
}
