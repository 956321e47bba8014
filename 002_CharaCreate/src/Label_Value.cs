/*
 * Dialog that changes the item count. It opens showing the count held by DataBox, and the user
 * picks a value from 1 to 1000. OK rebuilds the data grid through DataBox.SetDataGrid and closes,
 * while Cancel closes without changes. Enter and Escape are mapped to these two buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CharacterTool
{
    /// <summary>
    /// 項目数変更ウインドウクラス
    /// </summary>
    public class Label_Value : Form
    {
        // ラベル
        public Label label1;

        public NumericUpDown numericUpDown1;    //!< 項目数
        public Button button1;
        public Button button2;

        //! @breif コンストラクタ
        public Label_Value( Form1 owner )
        {
            InitializeComponent();
            // The owner keeps this dialog above Form1.
            this.Owner = owner;

            // 現在の項目数を表示
            numericUpDown1.Value = DataBox.GetInstance().Getdcount();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.numericUpDown1 = new NumericUpDown();
            this.button1 = new Button();
            this.button2 = new Button();
            this.numericUpDown1.BeginInit();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new Point( 16, 20 );
            this.label1.Name = "label1";
            this.label1.Size = new Size( 41, 12 );
            this.label1.TabIndex = 0;
            this.label1.Text = "項目数";
            //
            // numericUpDown1
            //
            this.numericUpDown1.Location = new Point( 80, 16 );
            this.numericUpDown1.Maximum = 1000;
            this.numericUpDown1.Minimum = 1;
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new Size( 96, 19 );
            this.numericUpDown1.TabIndex = 1;
            this.numericUpDown1.Value = 1;
            //
            // button1
            //
            this.button1.Location = new Point( 16, 56 );
            this.button1.Name = "button1";
            this.button1.Size = new Size( 72, 24 );
            this.button1.TabIndex = 2;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler( this.button1_Click );
            //
            // button2
            //
            this.button2.Location = new Point( 104, 56 );
            this.button2.Name = "button2";
            this.button2.Size = new Size( 72, 24 );
            this.button2.TabIndex = 3;
            this.button2.Text = "キャンセル";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler( this.button2_Click );
            //
            // Label_Value
            //
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.AutoScaleDimensions = new SizeF( 6F, 12F );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size( 196, 96 );
            this.Controls.Add( this.button2 );
            this.Controls.Add( this.button1 );
            this.Controls.Add( this.numericUpDown1 );
            this.Controls.Add( this.label1 );
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Label_Value";
            this.Text = "項目数の変更";
            this.numericUpDown1.EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        //======================================================================
        // clickイベント
        //======================================================================
        private void button1_Click( object sender, EventArgs e )
        {
            // 項目数を変えて作り直す
            DataBox.GetInstance().SetDataGrid( Convert.ToInt32( numericUpDown1.Value ) );
            // Closing comes after SetDataGrid returns, so the grid is already rebuilt when Form1
            // regains focus.
            Close();
        }

        private void button2_Click( object sender, EventArgs e )
        {
            Close();
        }
    }
}
