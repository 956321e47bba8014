/*
 * Builds and drives the character data grid form. The constructor configures a DataGridView and a
 * hidden NumericUpDown and wires their events, and the static instance field lets other code reach
 * the form through GetInstance. Rows 0–2 of the grid are title rows, and row r from 3 onward maps
 * to entry r−3 of the ReportList singleton; column 0 holds the name and later columns hold
 * numbers. Cell edit end, spinner changes, Delete, Ctrl+X and Ctrl+V all end in ValueChanged,
 * which validates the text, writes it into ReportList and usually clears the rows and asks Form1
 * to redraw them from that list. ScrollEvent keeps Form1's overlay panels aligned with the grid's
 * scroll position, and a LightYellow cell background marks a locked cell that the click and key
 * handlers keep read-only.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using CharaCreate;
using CharacterTool;

public class DataBox : Form   //データグリッドビューのクラス
{
	public DataGridView GridCharacter;
	public DataGridViewCellStyle dataGridViewCellStyle1;	//データグリッドのデザイン１
	public DataGridViewCellStyle dataGridViewCellStyle2;	//データグリッドのデザイン１
    public DataGridViewCellStyle dataGridViewCellStyle3;	//データグリッドのデザイン１
	private NumericUpDown numericUpDown1;	//データグリッドのデザイン用コンポーネントイベントを使っている
    /// <summary>
    /// Set only by Create to the requested column count, and read back through Getdcount.
    /// </summary>
    private int dcount;						//データカウント
    /// <summary>
    /// Private copy buffer used by Ctrl+X, Ctrl+C and Ctrl+V instead of the system clipboard. It
    /// starts as an empty string, so Ctrl+V before any copy writes an empty value.
    /// </summary>
    private object clipboard;				//データグリッドのコピー用
    /// <summary>
    /// Width of column 0 in pixels, taken from cell [0,0] in CellMouseEnter. It stays 0 until the
    /// mouse first enters a cell, and ScrollEvent positions the name and filler panels from it.
    /// </summary>
    private int widthsize;					//データグリッドの幅
    /// <summary>
    /// Set by every constructor call, so GetInstance returns the most recently built DataBox.
    /// </summary>
    public static DataBox instance;			//実態
    /// <summary>
    /// Evaluated once; it selects the Mono-specific event handling in the constructor and in
    /// CellEndEdit.
    /// </summary>
    private static bool mono = Type.GetType("Mono.Runtime") != null;	//Monoで動いているか
	/// <summary>
	///   デフォルトサイズなどの初期化
	/// </summary>
	/// <returns>なし</returns>
	/// <parameter>なし</parameter>
	///	<description>初期化</description>
	///
    public DataBox()
    {
    	decimal MaxValue,Minvalue;
    	Size sizeTemp;
    	Point PointTemp;
    	Color colorTemp;
    	Size sizeTemp1;
    	Point PointTemp1;
    	Color colorTemp1;
    	int max=1000000;
    	int min=-1000000;
    	
    	instance=this;
        dcount = 0;
        clipboard = "";
        //コンポーネントの初期化
        GridCharacter = new DataGridView();
        // BeginInit and EndInit bracket the property and handler setup so the grid applies it as
        // one initialisation.
        BeginInit();
        dataGridViewCellStyle1=new DataGridViewCellStyle();//データグリッド  
        GridCharacter.AllowUserToOrderColumns = true;	//列移動の許可
        dataGridViewCellStyle1.BackColor=Color.WhiteSmoke;	//カラムの色
        GridCharacter.AlternatingRowsDefaultCellStyle=dataGridViewCellStyle1;
        GridCharacter.AutoSizeColumnsMode=DataGridViewAutoSizeColumnsMode.None;	//カラムのリサイズなし
        GridCharacter.AutoSizeRowsMode=DataGridViewAutoSizeRowsMode.DisplayedCells;	//行をセルにサイズにあわせて自動調整
        GridCharacter.ColumnHeadersHeightSizeMode=DataGridViewColumnHeadersHeightSizeMode.AutoSize;	//ヘッダーをセルにサイズにあわせて自動調整
        GridCharacter.Location = new System.Drawing.Point(12, 32);	//座標指定
        GridCharacter.Name = "GridCharacter";
        GridCharacter.RowTemplate.Height = 20;	//高さをカラムにあわせる(Monoでは自動調整で伸びないため、表示位置の計算と同じ20)
        GridCharacter.Size = new System.Drawing.Size(650, 300);	//初期サイズの指定
        GridCharacter.ScrollBars=ScrollBars.Both;	//スクロールバーの表示
        GridCharacter.MultiSelect=false;	//複数選択の禁止
        GridCharacter.AllowUserToOrderColumns=false;		//列移動の禁止
        GridCharacter.AllowUserToDeleteRows=true;	//行削除の許可
        GridCharacter.AllowUserToAddRows=true;		//行追加の許可
        GridCharacter.AllowDrop=true;				//ドロップ調整を有効
        GridCharacter.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.GridCharacter_CellMouseEnter);	//セル操作時の関数の呼び出し指定
        GridCharacter.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.GridCharacter_CellClick);	//セルクリック時の関数
        if (mono)	//MonoではCellClickがマウスを押した時に来るため、離した時にもセルクリック時の関数を呼ぶ
        {
            GridCharacter.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.GridCharacter_CellMouseUp);
        }
        GridCharacter.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.GridCharacter_CellEndEdit); //セルを編集した際の関数
        GridCharacter.Resize += new EventHandler(this.GridCharacter_Resize);	//リサイズ時の関数
        GridCharacter.KeyPress += new KeyPressEventHandler(this.GridCharacter_KeyPress);	//キー操作時の関数
        GridCharacter.KeyDown += new KeyEventHandler(this.GridCharacter_KeyDown);
        GridCharacter.Scroll += new ScrollEventHandler(this.GridCharacter_Scroll);	//スクロール操作時の関数の呼び出し
        GridCharacter.SizeChanged += new EventHandler(this.GridCharacter_SizeChanged);	//サイズ変更時の関数
        GridCharacter.AllowUserToResizeColumnsChanged += new System.EventHandler(this.GridCharacter_AllowUserToResizeColumnsChanged);
        GridCharacter.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.GridCharacter_ColumnWidthChanged);
        
        EndInit();
        	
        this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();	//データグリッド上のコンポーネントの初期化
        this.numericUpDown1.BeginInit();
        numericUpDown1.BackColor = SystemColors.HighlightText;	//背景色
        numericUpDown1.Location = new System.Drawing.Point(10, 10);	//初期地指定
        numericUpDown1.Name = "numericUpDown1";
        numericUpDown1.Size = new System.Drawing.Size(18, 19);	//サイズ指定
        numericUpDown1.TabIndex = 3;
        numericUpDown1.Visible = false;	//非表示にしておく
        // The ±1,000,000 range set here is also the range CellClick checks before handing a cell
        // value to the spinner.
        MaxValue=max;
        numericUpDown1.Maximum=MaxValue; 	//変更値の最大値
        Minvalue=min;
        numericUpDown1.Minimum = Minvalue; 	//変更値の最小値
        numericUpDown1.ValueChanged += new EventHandler(this.numericUpDown1_ValueChanged); //値の変更時の関数
        this.numericUpDown1.EndInit();
        widthsize = 0;
    }

    /// <summary>
    /// Destroy runs before the fields are nulled because it only clears the grid while
    /// GridCharacter is still set.
    /// </summary>
    private void Deinitialize()
    {
    	Destroy();
        numericUpDown1 = null;
        GridCharacter = null;
        dataGridViewCellStyle1=null;
    }
    public static DataBox GetInstance() //クラスのインスタンスを返す
    {
        return instance;
    }
    /// <summary>
    /// Replaces the static instance with a new form; the previous one is not disposed here.
    /// </summary>
    public static void InsCreate() //クラスのインスタンスの作成
    {
        instance = new DataBox();
    }
    /// <summary>
    /// Adds datacount unnamed columns, each 100 px wide and unsortable, so grid row r keeps
    /// matching ReportList entry r − 3.
    /// </summary>
    public void InitializeComponent(int datacount)
    {
        int i;
        for (i = 0; i < datacount; i++)	//カラムの数だけ作成
        {
            GridCharacter.Columns.Add("","");	//各カラムのネーム　プロパティのHeaderTextの初期値の指定
            GridCharacter.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;	//ソート禁止
            GridCharacter.Columns[i].Width = 100;										//カラムの横幅の初期値
            
        }
    }   
    /// <summary>
    /// The steps run in order. The old columns and rows are removed, the new column count is
    /// recorded and columns are added, and ReportList is reinitialised for that count. Only then
    /// are the rows cleared and redrawn by Form1.UpdateList.
    /// </summary>
    public void SetDataGrid(int datacount) //データ数の指定
    {
        Destroy();	//データグリッドを破棄して
        ReportList.GetInstance().Clear();	//行の値を退避

        Create(datacount);	//指定数で再作成
        InitializeComponent(datacount);
        ReportList.GetInstance().Init(datacount);	//退避した行を書き戻す

        GridCharacter.Rows.Clear();	//データグリッドのクリア
        Form1.GetInstance().UpdateList();	//データグリッドの再描画
    }
    /// <summary>
    /// Only records the column count; the columns themselves are added by InitializeComponent.
    /// </summary>
    public void Create(int datacount) //データグリッドの再作成
    {    
    	System.Diagnostics.Debug.WriteLine("グリッド作成");
        dcount = datacount;
    }
    /// <summary>
    /// The null check lets Destroy run from both Deinitialize and SetDataGrid.
    /// </summary>
    public void Destroy() //データグリッドの破棄
    {
    	System.Diagnostics.Debug.WriteLine("グリッド開放");
    	if(GridCharacter!=null){
        GridCharacter.CurrentCell = null;	//先に現在のセルから離れる（Monoでは新規行にいると列を消しても行の追加が残り、最後のデータ行が消える）
        GridCharacter.Columns.Clear();	//データグリッドのクリア
        GridCharacter.Rows.Clear();	//データグリッドのクリア
    	}
    }
    public void BeginInit() //グリッドの初期化
    {
        ((ISupportInitialize)GridCharacter).BeginInit();
    }
    public void EndInit() //初期化終了
    {
        ((ISupportInitialize)GridCharacter).EndInit();
    }
    /// <summary>
    /// Returns 1 when column 0 is the first visible column and fully shown. When column 0 is partly
    /// scrolled off it returns the hidden pixel width, for example 30, and it returns 0 once the
    /// display starts at a later column.
    /// </summary>
    public int GetOneRes() //RESが１
    {
        int res;

        if (GridCharacter.FirstDisplayedScrollingColumnIndex == 0)
        {
            int hidden = GridCharacter.FirstDisplayedScrollingColumnHiddenWidth;
            if (hidden == 0)
                res = 1;
            else
                res = hidden;
        }
        else
            res = 0;
        return res;
    }
    /// <summary>
    /// Repositions Form1's three panels to follow the grid: panel2 vertically, panel1 horizontally,
    /// and panel3 sized from the visible part of column 0. It is called after scrolling, mouse
    /// entry, column width changes and ValueChanged so the overlays stay aligned.
    /// </summary>
    public void ScrollEvent() //スクロールイベント
    {
        int hidden, y;
        int x = GridCharacter.FirstDisplayedScrollingColumnIndex; //横方向座標 寸前
        hidden = GridCharacter.FirstDisplayedScrollingColumnHiddenWidth; //横方向座標 誤差
        y = GridCharacter.FirstDisplayedScrollingRowIndex;

        // Rows 0–2 are title rows; with y = 2, panel2 moves to 110 − 2·21 = 68. Once y reaches 3,
        // panel2 is neither moved nor hidden here.
        if (y < 3)	//タイトルの開始数
        {
            Form1.GetInstance().panel2.Visible = true;	//タイトルの表示
            Point p = new Point(12, 110 - (y * 21));

            Form1.GetInstance().panel2.Location = p; //タイトルの場所移動
        }

        Form1.GetInstance().panel1.Visible = false; //名前の非表示化
        if (x == 0)	//名前の移動
        {
            Form1.GetInstance().panel1.Visible = true; //名前の移動
            // panel1 sits to the right of column 0, shifted left by whatever is scrolled off. For
            // example, widthsize 100 and hidden 30 give x = 100 + 52 − 30 = 122.
            Point p = new Point((widthsize + 52) - hidden, 33);

            Form1.GetInstance().panel1.Location = p;

        }

        // panel3's height shrinks by 20 px per scrolled row, so y = 1 gives 40. Its width is 0
        // once column 0 is fully off screen.
        if (x > 0)	//穴埋めの調整
        {
            Size s = new Size(0, 60 - (y * 20));
            Form1.GetInstance().panel3.Size = s;
        }
        else
        {
            Size s = new Size(widthsize - hidden, 60 - (y * 20));
            Form1.GetInstance().panel3.Size = s;
        }

    }
    public void GridCharacter_Scroll(object sender, ScrollEventArgs e) //グリッドのスクロールイベント発生関数
    {
        ScrollEvent();
    }


    /// <summary>
    /// Returns the text unchanged if it has no '.', "error" if it has one, and "" for empty input;
    /// for example, "123" gives "123" and "1.5" gives "error". CellClick uses "error" to keep the
    /// spinner hidden for decimal values.
    /// </summary>
    public string ConvertValue(string num) //数値の変換
    {
        int i;
        string code = null;
        string code2 = null;

        code = "";
        code2 = "";

        string res;
        int str_num;
        bool flag = false;
        str_num = 0;

        code = num;


        str_num = code.Length;

        if (str_num <= 0)
        {
            res = "";
            return res;
        }

        for (i = 0; i < str_num; i++)
        {
            if (code[i] == '.')
                flag = true;
            else
                code2 = code2 + code[i];

        }

        if (flag == true)
            res = "error";
        else
            res = code2;
        return res;
    }
    /// <summary>
    /// Drops every '.' and keeps the remaining characters, so "1.25" gives "125" and "" gives "".
    /// </summary>
    public string ConvertValueStr(string num) //文字列の変換
    {
        int i;
        string code = null;
        string code2 = null;

        code = "";
        code2 = "";

        int str_num = 0;

        code = num;

        str_num = code.Length;

        string res;

        if (str_num <= 0)
        {
            res = "";
            return res;
        }

        for (i = 0; i < str_num; i++)
        {
            if (code[i] != '.')
                code2 = code2 + code[i];
        }

        res = code2;

        return res;
    }
    /// <summary>
    /// Returns 10 raised to the number of non-'.' characters after the first '.', as a float. For
    /// example, "1.25" gives 100, "3" gives 1 and "" gives 1.
    /// </summary>
    public float ConvertDecimal(string num) //小数点以下の桁数から倍率を求める
    {
        int i;
        string code = null;
        int len;

        float res;
        bool flag;
        string val = null;

        code = "";
        val = "";

        bool count = false;

        res = 1;
        flag = false;

        len = 0;


        code = num;


        len = code.Length;


        if (len <= 0)
        {

            return 1;
        }

        for (i = 0; i < len; i++)
        {
            if (code[i] == '.')
            {
                flag = true;
                continue;
            }

            if (flag == true)
                res = (float)(res * 10.0);

        }

        return res;
    }
    /// <summary>
    /// Follows the same pattern as ConvertValue but for '-': "-5" gives "error", "5" gives "5" and
    /// "" gives "".
    /// </summary>
    public string ConvertDeInt(string num) //ー符号のチェック
    {
        int i;
        string code = null;
        string code2 = null;

        code = "";
        code2 = "";

        string res;
        int str_num;
        bool flag = false;
        str_num = 0;

        code = num;


        str_num = code.Length;

        if (str_num <= 0)
        {
            res = "";
            return res;
        }

        for (i = 0; i < str_num; i++)
        {
            if (code[i] == '-')
                flag = true;
            else
                code2 = code2 + code[i];

        }

        if (flag == true)
            res = "error";
        else
            res = code2;
        return res;
    }
    /// <summary>
    /// Removes every '-', so "-5" gives "5".
    /// </summary>
    public string ConvertDeIntStr(string num) //文字列からー符号の削除
    {
        int i;
        string code = null;
        string code2 = null;

        code = "";
        code2 = "";

        int str_num = 0;

        code = num;

        str_num = code.Length;

        if (str_num <= 0)
            return "";

        for (i = 0; i < str_num; i++)
        {
            if (code[i] != '-')
                code2 = code2 + code[i];
        }
        return code2;
    }
    public DataGridView GetGridCharacter() //グリッドの戻り値
    {
        return GridCharacter;
    }
    public NumericUpDown GetnumericUpDown1() //データグリッド上のコンポーネントのNumericの戻り値
    {
        return numericUpDown1;
    }
    public int Getdcount() //データグリッドのカウントの戻り値
    {
        return dcount;
    }
    public void SizeChange(int X, int Y)
    {
        Size temp = new Size(X, Y);
        GridCharacter.Size= temp; //サイズ指定
    }
    /// <summary>
    /// Locks every cell except the last row, which Rows.Count − 1 leaves out. Each cell turns
    /// LightYellow and read-only, and its ReportList lock flag becomes "1". Rows 0–2 use the title
    /// lock, and data rows use SetLockFlagAll(row − 3, …).
    /// </summary>
    public void GridColorYellow() //データグリッドの背景色を黄色にする
    {
       
        int i,j;
        Color color1;
        for ( i = 0; i < GridCharacter.Rows.Count-1; i++)	//行のループ
        {
            for ( j = 0; j < GridCharacter.ColumnCount; j++)
            {
                color1 = Color.LightYellow;	//背景色指定
                GridCharacter[j, i].Style.BackColor = color1;	//セルの色の指定
                GridCharacter[j, i].ReadOnly = true;	//読み込み専用にセットする
                numericUpDown1.Visible = false; //ナンバリックの削除
                if (i < 3)	//タイトルの場合
                {
                    ReportList.GetInstance().SetTitleLockString("1", i, j);	//ロックフラグを１にセットする
                }
                else
                {
                    ReportList.GetInstance().SetLockFlagAll((i - 3), j, "1");	//ロックフラグを１にセットする
                }
            }
        }
    }
    /// <summary>
    /// Reverses GridColorYellow. It restores the white and WhiteSmoke backgrounds that match
    /// AlternatingRowsDefaultCellStyle, makes cells editable again and resets the lock flags to
    /// "0".
    /// </summary>
    public void GridColorNormal() //データグリッドの背景色を白色にする
    {
        int i, j;
        Color color1;
        for (i = 0; i < GridCharacter.Rows.Count-1; i++)	//行のループ
        {
            for (j = 0; j < GridCharacter.ColumnCount; j++)	//カラムのループ
            {
                if (i % 2 != 0)	//奇数行は
                {
                    color1 = Color.WhiteSmoke;
                    GridCharacter[j, i].Style.BackColor = color1;	//セルの色の指定

                }
                else
                {
                    color1 = Color.White;	//背景色指定
                    GridCharacter[j, i].Style.BackColor = color1;	//セルの色の指定
                }
                GridCharacter[j, i].ReadOnly = false;	//データグリッドの書き込み許可

                if (i < 3)	//タイトルの場合
                {
                    ReportList.GetInstance().SetTitleLockString("0", i, j);		//ロックフラグを０にセットする
                }
                else
                {
                    ReportList.GetInstance().SetLockFlagAll((i - 3), j, "0");	//ロックフラグを０にセットする
                }

            }
        }
    }


    //Numericの値が変更された際の関数
    //2009/9/9
    private void numericUpDown1_ValueChanged(object sender, System.EventArgs e)
    {
        decimal value;
        
        
        value = numericUpDown1.Value;//値の取得

        // The spinner edits whichever cell is current. The number is stored as text and then
        // passed through ValueChanged with the current cell's row and column.
        GridCharacter.CurrentCell.Value = Convert.ToString(value);//グリッドの場所に値をセットする

        Point p;

        p = GridCharacter.CurrentCellAddress;
        Point p2 = GridCharacter.CurrentCellAddress;


        ValueChanged(p.Y, p2.X);//値の変更の関数を呼び出す
    }
    //Gridのセル上にマウスのカーソルが入った際の関数
    //2009/9/9
    private void GridCharacter_CellMouseEnter(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
    {
        Size size;
        size = GridCharacter[0, 0].Size;

        // Column 0's width is cached on every mouse entry for ScrollEvent's panel positioning.
        widthsize = size.Width;

        ScrollEvent();	//スクロールイベントを呼び出す
    }
    //Gridのセルをクリックした際の関数
    //2009/9/9
    private void GridCharacter_CellClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
    {

        string code = null;

        int y, X, Y;

        Point p = new Point();

        Color yellow = Color.LightYellow;

        // A LightYellow cell is locked: it stays read-only and the spinner is hidden, so no value
        // can be entered here.
        if (GridCharacter.CurrentCell.Style.BackColor == yellow)	//クリックしたセルが黄色かどうか
        {
            Color color1 = Color.LightYellow;
            GridCharacter.CurrentCell.Style.BackColor = color1;	//セルの色を黄色にする
            GridCharacter.CurrentCell.ReadOnly = true;			//編集不可にする
            numericUpDown1.Visible = false;						//ナンバリックを表示しない
            return;
        }
        GridCharacter.CurrentCell.ReadOnly = false;			//編集不可を解除する

        Point pt = GridCharacter.CurrentCellAddress;
        X = pt.X;

        Point pt2 = GridCharacter.CurrentCellAddress;
        y = pt2.Y;


        // Y is the grid row of the last stored data entry (count + 2, since data starts at row 3).
        // Rows below it, such as the new row, get no spinner.
        Y = ReportList.GetInstance().GetCount() + 2;//タイトルの数

        if (e.RowIndex >= 3)//タイトル以外の処理
        {
            if (e.ColumnIndex >= 1)
            {
                code = ConvertValue(Convert.ToString(GridCharacter.CurrentCell.Value));//数値のみ整形

                if (code != "error")
                {
                    if (Y >= y)
                    {
                        // The spinner is placed only when no mouse button is currently pressed.
                        if (MouseButtons == 0)
                        {
                            // The position comes from column widths and row height. For example,
                            // column 1 with stored widths 100 and 100 gives x = 35 + 200 = 235,
                            // and row 4 at height 20 gives y = 4·20 + 51 = 131.
                            p.X = ColmunCount(X);
                            p.Y = (y * GridCharacter.CurrentCell.Size.Height) + 51;

                            numericUpDown1.Location = p;	//変更値テキストを変更点に表示する処理
                            numericUpDown1.Visible = true;	//変更値テキストを表示する

                            if ((GridCharacter.CurrentCell.Value != (object)"") && (code != ""))	//値が空白でない場合
                            {
                                decimal value;
                                // Values that fail to parse or fall outside the spinner's range
                                // hide it, because assigning them to Value would throw. An
                                // assignment that changes Value raises
                                // numericUpDown1_ValueChanged, which writes the number back
                                // through ValueChanged.
                                if (decimal.TryParse(code, out value) && value >= numericUpDown1.Minimum && value <= numericUpDown1.Maximum)
                                {
                                    numericUpDown1.Value = value; //選択した値をセットする
                                }
                                else	//ナンバリックで扱えない値は表示しない
                                {
                                    numericUpDown1.Visible = false;
                                }
                            }
                        }
                        else
                        {

                            numericUpDown1.Visible = false;
                        }
                    }
                    else
                    {

                        numericUpDown1.Visible = false;
                    }
                }
                else	//編集不可のセルの場合
                {

                    numericUpDown1.Visible = false;
                }
            }
            else	//タイトル行
            {
                numericUpDown1.Visible = false;
            }
        }
        else	//タイトル行
        {
            numericUpDown1.Visible = false;
        }
    }
    //Gridのセル上でマウスを離した際の関数(Mono用)
    private void GridCharacter_CellMouseUp(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e)
    {
        // Forwards the button release as a click on the same cell, so the spinner logic runs after
        // the button is up.
        GridCharacter_CellClick(sender, new DataGridViewCellEventArgs(e.ColumnIndex, e.RowIndex));
    }
    //グリッドのセル編集終了時に起きるイベント
    //2009/9/9
    private void GridCharacter_CellEndEdit(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
    {
        int ret = 0;

        //Monoではキーでセルを移る途中に来て、新規行の値もまだ読めないため、移り終えてから編集したセルで処理する
        if (mono && (MouseButtons == 0 || e.RowIndex == GridCharacter.NewRowIndex))
        {
            // Runs later through BeginInvoke, after the move to the next cell has finished.
            // ValueChanged reads CurrentCell, so the edited cell is made current first and the
            // destination cell is restored afterwards.
            GridCharacter.BeginInvoke(new MethodInvoker(delegate
            {
                Point p = GridCharacter.CurrentCellAddress;	//移った先のセル
                GridCharacter.CurrentCell = GridCharacter[e.ColumnIndex, e.RowIndex];
                ValueChanged(e.RowIndex, e.ColumnIndex);
                if (p.Y != GridCharacter.NewRowIndex)	//新規行へは戻さない（Monoでは行の追加が始まったままになり、初期化などで行が消える）
                {
                    GridCharacter.CurrentCell = GridCharacter[p.X, p.Y];
                }
            }));
            return;
        }
        ValueChanged(e.RowIndex, e.ColumnIndex);
    }
    //キーボードが押された時に起きるイベント
    //2009/9/9
    private void GridCharacter_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
        int code = 0;
    }
    //GridCharacterのサイズ情報
    //2009/9/9
    private void GridCharacter_Resize(object sender, System.EventArgs e)
    {
        Size s = GridCharacter.Size;
    }
    //グリッドのリサイズ情報
    //2009/9/9
    private void GridCharacter_SizeChanged(object sender, System.EventArgs e)
    {
        Size s = GridCharacter.Size;
    }
    //キーボードのキー押し情報
    //2009/9/9
    private void GridCharacter_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        Color color;
        // LightYellow marks a locked cell, and a locked cell returns before any key handling
        // below, including Delete, paste and save.
        Color color2=System.Drawing.Color.LightYellow;
        //Ctrl+X コピーして消す
        //Ctrl+C コピー
        //Ctrl+Vペーストして消す
        //Ctrl+S セーブ
        //方向カーソル　移動

        if (GridCharacter.CurrentCell.Style.BackColor == color2)
        {
            Color color1;

            color1 = Color.LightYellow;
            GridCharacter.CurrentCell.Style.BackColor = color1;
            GridCharacter.CurrentCell.ReadOnly = true;
            numericUpDown1.Visible = false;

            return;
        }

        // Key values 37–40 are the arrow keys; they return here and leave cell movement to the
        // grid.
        if (e.KeyValue >= 37 && e.KeyValue <= 40)
        {
            Color color1;
            color1 = Color.LightYellow; //Colorの設定
            if (GridCharacter.CurrentCell.Style.BackColor == color1)
            {
                GridCharacter.CurrentCell.ReadOnly = true;	//ReadOnlyにセットする
                numericUpDown1.Visible = false;	//変更テキストを表示しない

                return;
            }
            else
            {
                return;
            }
        }
        // Key value 46 is Delete. The cell is emptied, and in a number column ValueChanged stores
        // "0", because it turns empty text into "0".
        if (e.KeyValue == 46)//削除ボタン
        {
            GridCharacter.CurrentCell.Value = Convert.ToString("");
            Point p;
            Point p2;

            p2 = GridCharacter.CurrentCellAddress;
            p = GridCharacter.CurrentCellAddress;
            ValueChanged(p.Y, p2.X);

            // The rows are cleared and redrawn from ReportList, so the grid shows the value as it
            // was stored.
            GridCharacter.Rows.Clear();	//データグリッドのクリア
            Form1.GetInstance().UpdateList();	//データグリッドの再描画

            return;
        }
        if (e.Control && e.KeyCode == Keys.X)//CTRL+XCopy and Clear
        {
            System.Diagnostics.Debug.WriteLine("Ctrl + X");
            // Keeps the old value in the private buffer, then handles the cut the same way as
            // Delete.
            clipboard = GridCharacter.CurrentCell.Value;

            GridCharacter.CurrentCell.Value = Convert.ToString("");

            Point p2;
            Point p0;

            p2 = GridCharacter.CurrentCellAddress;
            p0 = GridCharacter.CurrentCellAddress;

            ValueChanged(p0.Y, p2.X);	//値を変更時の関数を呼び出す

            GridCharacter.Rows.Clear();	//データグリッドのクリア
            Form1.GetInstance().UpdateList();	//データグリッドの再描画

            return;
        }
        if (e.Control && e.KeyCode == Keys.C)//CTRL+CCopy
        {
            System.Diagnostics.Debug.WriteLine("Ctrl + C");
            clipboard = GridCharacter.CurrentCell.Value;

            return;
        }
        if (e.Control && e.KeyCode == Keys.V)//CTRL+VPaste
        {
            System.Diagnostics.Debug.WriteLine("Ctrl + V");
            // Pastes the buffered object as is; ValueChanged then validates it like typed text.
            GridCharacter.CurrentCell.Value = clipboard;

            Point p;
            Point p2;

            p = GridCharacter.CurrentCellAddress;
            p2 = GridCharacter.CurrentCellAddress;

            ValueChanged(p2.Y, p.X);	//値を変更時の関数を呼び出す

            GridCharacter.Rows.Clear();	//データグリッドのクリア
            Form1.GetInstance().UpdateList();	//データグリッドの再描画

            return;
        }
        if (e.Control && e.KeyCode == Keys.S)//CTRL+SSave
        {
            if (e.Shift == false)//sjisで保存
            {
                Form1.GetInstance().UwagakiBdat();
            }
            else
            {
                Form1.GetInstance().UwagakiBbcd();//bbcd保存
            }
            return;
        }
    }
    //グリッドのサイズ
    //2009/9/9
    private void GridCharacter_AllowUserToResizeColumnsChanged(object sender, System.EventArgs e)
    {
        Size s = GridCharacter.Size;
    }
    //グリッドの幅変更イベント
    //2009/9/9
    private void GridCharacter_ColumnWidthChanged(object sender, System.Windows.Forms.DataGridViewColumnEventArgs e)
    {
        // Widths are stored by display index so ColmunCount can later sum them to place the
        // spinner. The spinner is hidden because its position would no longer match the column
        // edges.
        ReportList.GetInstance().SetWidthString(Convert.ToString(e.Column.Width), e.Column.DisplayIndex);	//幅をセットする

        GetInstance().ScrollEvent();	//スクロールイベントを呼び出す

        numericUpDown1.Visible = false;	//変更テキストを表示しない

    }
    string ItoA(int val) //数値から文字列への変換
    {
        int count = 0;
        string res;
        string num = null;
        res = null;

        num = "0123456789";
        while (val >= 10)
        {
            res = res + num[(val % 10)];
            count++;
            val = val / 10;
        }

        res = res + num[(val % 10)];
        return res;
    }
    int AtoI(string str) //文字列から数字への変換
    {
        int j, i, res;
        string num = null;
        i = 0;

        int count = 0;
        res = 0;


        num = "0123456789";
        for (j = 0; j < 10; j++)
        {
            if (num[i] == str[count])
            {

                res = j;
            }
            i++;
        }

        return res;
    }

    //データグリッドの値が変更された際の共通処理
    //2009/9/9
    void ValueChanged(int row, int col)
    {
        // row and col are grid coordinates, but the text is read from CurrentCell, so the edited
        // cell must be current when this runs, as the Mono path of CellEndEdit ensures.
        string code = null;
        int j;
        string code2 = null;
        int str_num;
        string code3 = null;
        int ax;

        string code4 = null;

        int y, x;

        // Title rows 0–2 are stored as typed, without validation.
        if (row < 3)//タイトルの処理
        {
            ReportList.GetInstance().SetTitleString(Convert.ToString(GridCharacter.CurrentCell.EditedFormattedValue), row, col);	//タイトル行の更新処理

            return;
        }
        // Column 0 of a data row holds the name; it skips the numeric checks and goes straight to
        // the storing step below.
        if (col < 1)//キャラクタ名の処理
        {
            code = Convert.ToString(GridCharacter.CurrentCell.EditedFormattedValue);

            ReportList.GetInstance().SetName(code);//名前の更新処理

        }
        else//数値データの処理
        {
            code2 = "";
            str_num = 0;

            code = (string)GridCharacter.CurrentCell.EditedFormattedValue;	//現在編集重の値を文字列に変換

            str_num = code.Length;	//文字列の長さを取得
            // An emptied number cell is stored as "0".
            if (str_num <= 0)	//消された値は０にする
            {
                code = "0";
                str_num = code.Length;
            }
            for (j = 0; j < str_num; j++)
            {
                // Accepted characters are digits, '.', and '-' only at position 0. For example,
                // "-12.5" passes, while "1-2" and "12a" are rejected.
                if (code[j] == '0' || code[j] == '1' || code[j] == '2' || code[j] == '3' || code[j] == '4' || code[j] == '5' || code[j] == '6' || code[j] == '7' || code[j] == '8' || code[j] == '9' || code[j] == '.')
                {

                }
                else
                {
                    if (code[j] == '-')
                    {
                        if (j == 0)
                        {

                        }
                        else
                        {
                            // On rejection, the cell is emptied, a message is shown and "0" is
                            // stored instead of the text. The value is appended through Add when
                            // the row lies past the stored entries, or written into entry row − 3
                            // otherwise. The method then returns without redrawing.
                            GridCharacter.CurrentCell.Value = "";
                            MessageBox.Show("文字列の指定はできません");//値が無い場合、先頭以外ー符号以外の文字が入った場合停止
                            ReportList.GetInstance().Set(col, "0");//０にセットしてから値を更新-

                            ax = ReportList.GetInstance().GetCount()+3;
                            if (row >= ax)	//現在要素数より大きかった場合の処理
                            {
                                ReportList.GetInstance().Add();//データを追加する

                            }
                            else
                            {
                                if (col < 1)	//キャラネームの処理
                                {
                                    ReportList.GetInstance().SetNameAll(row - 3, code);
                                }
                                else
                                {
                                    ReportList.GetInstance().SetAll(row - 3, col, "0");
                                }
                            }
                            return;
                        }
                    }
                    else
                    {
                        // Handled the same way as the misplaced '-' case above.
                        GridCharacter.CurrentCell.Value = "";
                        MessageBox.Show("文字列の指定はできません");//値が無い場合、先頭以外ー符号以外の文字が入った場合停止
                        ReportList.GetInstance().Set(col, "0");//０にセットしてから値を更新

                        ax = ReportList.GetInstance().GetCount()+3;
                        if (row >= ax)	//現在要素数より大きかった場合の処理
                        {
                            ReportList.GetInstance().Add();//データを追加する

                        }
                        else
                        {
                            if (col < 1)	//キャラネームの処理
                            {
                                ReportList.GetInstance().SetNameAll(row - 3, code);
                            }
                            else
                            {
                                ReportList.GetInstance().SetAll(row - 3, col, "0");
                            }
                        }
                        return;
                    }

                }
                code2 = code2 + code[j];
            }

            // Once every character passes, code2 holds the same characters as code, so the text is
            // stored unchanged apart from empty becoming "0".
            code3 = code2;
            ReportList.GetInstance().Set(col, Convert.ToString(code3));//データを値にセット

        }
        // Grid rows at or past count + 3 lie beyond the stored entries, so Add is called after
        // Set. Otherwise entry row − 3 is overwritten; for example, row 5 updates entry 2.
        ax = ReportList.GetInstance().GetCount()+3;
        if (row >= ax)	//現在要素数より大きかった場合の処理
        {
            ReportList.GetInstance().Add();//データを追加する

        }
        else
        {

            if (col < 1)	//キャラネームの処理
            {
                ReportList.GetInstance().SetNameAll(row - 3, code);
            }
            else
            {
                ReportList.GetInstance().SetAll(row - 3, col, code3);
            }
        }
        // The full redraw is skipped while a mouse button is held.
        if (MouseButtons == 0)
        {
            Point p0 = new Point();

            Point pt = GetGridCharacter().CurrentCellAddress;
            p0.X = pt.X;

            Point pt2 = GetGridCharacter().CurrentCellAddress;
            p0.Y = pt2.Y;

            // Clearing the rows loses the current cell, so its address is saved above and
            // reassigned after UpdateList refills the grid.
            GetGridCharacter().Rows.Clear();	//データグリッドのクリア
            Form1.GetInstance().UpdateList();	//データグリッドの再描画

            GetGridCharacter().CurrentCell = GetGridCharacter()[p0.X, p0.Y];
        }
        // ScrollEvent runs last so the panels match the grid as it now stands.
        GetInstance().ScrollEvent();	//スクロールイベントを呼び出す
    }
    /// <summary>
    /// Returns 35 plus the stored widths of columns 0 through currentX, which is the right edge of
    /// the current column where CellClick places the spinner. The widths come from ReportList as
    /// strings and are parsed with Convert.ToInt32.
    /// </summary>
    int ColmunCount(int currentX)
    {
        int i;
        int res = 35;
        string temp = null;

        for (i = 0; i < (currentX + 1); i++)
        {
            temp = ReportList.GetInstance().GetWidthString(i);
            res = res + Convert.ToInt32(temp);
        }
        return res;
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The try/finally ensures the base form is disposed even if Deinitialize throws.
            try
            {
                Deinitialize();
            }
            finally
            {
                base.Dispose(true);
            }
        }
        else
        {
            base.Dispose(false);
        }
    }
}
