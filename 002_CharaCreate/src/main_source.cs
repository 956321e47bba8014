/*
 * Edits and exports a table whose columns are data fields and whose rows are three title rows
 * followed by one row per item; DataBox and ReportList singletons hold the data and the grid.
 * After each structural change the grid's rows are cleared and UpdateList rebuilds them from
 * ReportList, repaints lock colours and reapplies column widths through WindowResize. LoadFile and
 * SaveBdatFile read and write the same binary layout. SaveBbcdFile packs item values as 4-byte
 * numbers, and SaveHeaderFile generates a matching C++ header and source. The save menus route
 * through saveTypeFlag and the remembered file names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CharaCreate;

namespace CharacterTool
{
    /// <summary>
    /// メインデバッグウインドウクラス
    /// </summary>
    public class Form1 : Form
    {
        // ラベル
        public Label label1;
        public Label label2;
        public Label label3;

        /// <summary>
        /// Each menu item is wired to its Click handler in InitializeComponent; the "名前を付けて保存"
        /// variants clear the remembered file name and then reuse the matching overwrite handler,
        /// so the empty name forces a save dialog.
        /// </summary>
        public MenuStrip menuStrip1;
        public ToolStripMenuItem ファイルToolStripMenuItem;
        public ToolStripMenuItem 開くToolStripMenuItem;
        public ToolStripMenuItem 上書き保存ToolStripMenuItem;
        public ToolStripMenuItem 名前を付けて保存ToolStripMenuItem;
        public ToolStripMenuItem 印刷用メモ帳出力ToolStripMenuItem;
        public ToolStripMenuItem バイナリ出力上書きToolStripMenuItem;
        public ToolStripMenuItem バイナリ出力名前を付けて保存ToolStripMenuItem;
        public ToolStripMenuItem 項目数ToolStripMenuItem;
        public ToolStripMenuItem 変更ToolStripMenuItem;
        public ToolStripMenuItem 出力ToolStripMenuItem;
        public ToolStripMenuItem ヘッダー出力上書きToolStripMenuItem;
        public ToolStripMenuItem ヘッダー出力名前をつけて保存ToolStripMenuItem;
        /// <summary>
        /// The Click handlers below give the roles: button1 calls InitList, button2 and button3
        /// insert and delete the selected column, button4 and button5 recolour the whole grid, and
        /// button6 and button7 move the selected column left or right.
        /// </summary>
        public Button button1;
        public Button button2;
        public Button button3;
        public Button button4;
        public Button button5;
        public Button button6;
        public Button button7;

        /// <summary>
        /// richTextBox4 holds the class base name: it is stored at the end of a bdat file, used for
        /// the print heading, and is the name SaveHeaderFile builds every generated file and
        /// identifier from.
        /// </summary>
        public RichTextBox richTextBox1;
        public RichTextBox richTextBox2;
        public RichTextBox richTextBox3;
        public RichTextBox richTextBox4;

        public Panel panel1;    //!< 表示色の基盤
        public Panel panel2;    //!< 表示色の基盤
        public Panel panel3;    //!< 表示色の基盤

        // rclick menu
        public ContextMenuStrip contextMenuStrip1;
        /// <summary>
        /// These items belong to contextMenuStrip1, which InitializeComponent sets as the form's
        /// context menu; they set or clear the lock flag of the current cell, or append a new item
        /// row.
        /// </summary>
        public ToolStripMenuItem ロックToolStripMenuItem;
        public ToolStripMenuItem ロック解除ToolStripMenuItem;
        public ToolStripMenuItem 追加ToolStripMenuItem;


        public StatusStrip statusStrip1;
        public ToolStripStatusLabel toolStripStatusLabel1;

        #region public変数
        /// <summary>
        /// Set in the constructor and cleared in ReleaseResources, so GetInstance returns null both
        /// before construction and after disposal.
        /// </summary>
        public static Form1 instance;                       //!< インスタンス
        /// <summary>
        /// An empty string means no bdat path is known yet, which makes UwagakiBdat open a save
        /// dialog instead of overwriting.
        /// </summary>
        public string fileNameBdat;
        /// <summary>
        /// An empty string makes UwagakiBbcd open a save dialog; 開くToolStripMenuItem_Click resets
        /// it after a successful load.
        /// </summary>
        public string fileNameBbcd;
        /// <summary>
        /// Holds the class name from richTextBox4 after a header export, not a path; it is only
        /// tested for emptiness to choose between the dialog path and the direct overwrite.
        /// </summary>
        public string fileNameHeader;
        /// <summary>
        /// Selects the branch in FileStriam: 0 writes bbcd, 1 writes bdat, 2 writes the header and
        /// source; each overwrite handler sets it before calling the parameterless FileStriam.
        /// </summary>
        public int saveTypeFlag;                            //!< 出力形式
        public int maxNum;
        #endregion

        /// <summary>
        /// Owns contextMenuStrip1, which is constructed with it, and is disposed in
        /// ReleaseResources.
        /// </summary>
        private System.ComponentModel.Container components;

        #region public関数
        #endregion

        #region 内部関数

        //! @breif コンストラクタ
        public Form1()
        {
            // Assigned before InitializeComponent so GetInstance already returns this form while
            // the controls and singletons are being set up.
            instance = this;
            // InitializeComponent begins with DataBox.InsCreate, so it has to run before the
            // DataBox.GetInstance calls below.
            InitializeComponent();

            fileNameBdat = "";
            fileNameBbcd = "";
            fileNameHeader = "";
            maxNum = 0; 
            saveTypeFlag = 0;

            // The form starts with three columns; the same count goes to DataBox.Create,
            // DataBox.InitializeComponent and ReportList.Init so the grid and the list agree on
            // the column count.
            DataBox.GetInstance().Create( 3 ); 
            DataBox.GetInstance().InitializeComponent( 3 );
            // The grid control is added to the form here rather than in InitializeComponent, after
            // DataBox has created it for three columns.
            this.Controls.Add( DataBox.GetInstance().GetGridCharacter() );

            // レポートリストの生成と
            ReportList.Create();
            ReportList.GetInstance().Init( 3 );
            // One Add before the first draw; the same call commits an item row in LoadFile and in
            // the add-item menu handler.
            ReportList.GetInstance().Add();
            // Grid indexers here take column first and row second, so this selects the first
            // column of the first title row.
            DataBox.GetInstance().GetGridCharacter().CurrentCell = DataBox.GetInstance().GetGridCharacter()[0, 0];
            // Draws the three title rows and the item rows into the freshly created grid.
            this.UpdateList();
        }
        
        //! @breif デストラクタ
        private void ReleaseResources()
        {
            // ReportList is cleared and disposed before DataBox, then the static instance is
            // dropped.
            ReportList.GetInstance().Clear();
            ReportList.GetInstance().Dispose();

            DataBox.GetInstance().Dispose();

            instance = null;
            if (components != null)
            {
                components.Dispose();
            }
        }

        /// <summary>
        /// Only the disposing path touches the singletons and components; the try/finally makes
        /// sure the base form is disposed even when ReleaseResources throws.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                try
                {
                    ReleaseResources();
                }
                finally
                {
                    base.Dispose( true );
                }
            }
            else
            {
                // The finalizer path releases nothing of its own and leaves the static singletons
                // alone.
                base.Dispose( false );
            }
        }

        /// @breif  入力ファイルの読み込み
        /// @return 読み込み成否
        public bool LoadFile( string path )
        {
            #region 変数宣言
            // The bdat layout read here mirrors SaveBdatFile: int32 column count, int32 item
            // count, three title rows of strings, each item's name and values as strings, the
            // class name, one boolean lock flag per cell of every row, then one int32 width per
            // column.
            BinaryReader rd = null;

            int dataKosuu = 0;           //!< データ数
            int itemNum = 0;             //!< データ項目数
            string sData;
            string sData2;
            #endregion

            try                          //<! 例外処理、ファイル開始
            {
                // FileMode.Open throws when the file is missing; that exception is caught below
                // and turns into a false return.
                rd = new BinaryReader( File.Open( path,
                                                FileMode.Open             // ファイルを開く
                                                ) ); 

                dataKosuu = rd.ReadInt32();  // データ数と
                // A -1 count makes the method return before anything is destroyed, so the current
                // table stays as it was; the finally block still closes the reader.
                if( dataKosuu == -1 )
                {
                    return false;
                }
                itemNum = rd.ReadInt32();    // データ項目数
                if( itemNum == -1 )
                {
                    return false;
                }
                // From here on the current table is replaced; a read failure after this point
                // reaches the catch block with whatever part of the new list was already filled.
                DataBox.GetInstance().Destroy();
                DataBox.GetInstance().Create( dataKosuu );
                DataBox.GetInstance().InitializeComponent( dataKosuu );

                ReportList.GetInstance().Clear();
                ReportList.GetInstance().Init(dataKosuu,0);

                System.Diagnostics.Debug.WriteLine( "●" + dataKosuu + "データ    ●" + itemNum + "キャラ数" );

                #region データ読み込み
                // Title strings come row by row: all columns of title row 0, then row 1, then row
                // 2; ReadString reads the length-prefixed strings BinaryWriter.Write(string)
                // produces.
                for( int j = 0; j < 3; ++j )
                {
                    System.Diagnostics.Debug.Write( (j + 1) + "行目 -> " );
                    for( int i = 0; i < dataKosuu; ++i )
                    {
                        System.Diagnostics.Debug.Write( (i) + " " );
                        sData = rd.ReadString();
                        
                        ReportList.GetInstance().SetTitleString(sData,j,i);
                    }
                    System.Diagnostics.Debug.WriteLine( "" );
                }

                // Each item is its name followed by one string per column, and Add commits the
                // row; for example 4 columns and 2 items read 2 × (1 + 4) = 10 strings.
                for( int itemGyou = 0; itemGyou < itemNum; ++itemGyou )
                {
                    sData = rd.ReadString();
                    ReportList.GetInstance().SetName( sData );
                    System.Diagnostics.Debug.Write( (itemGyou + 4) + "行目 -> " + "NAME:" + sData + " " );
                    for( int i = 0; i < dataKosuu; ++i )
                    {
                        sData2 = rd.ReadString();
                        System.Diagnostics.Debug.Write( sData2 + " " );
                        ReportList.GetInstance().Set(i, Convert.ToString( sData2 ) );
                    }
                    System.Diagnostics.Debug.WriteLine( "" );
                    ReportList.GetInstance().Add();
                }
                // The class name sits between the item data and the lock flags, so it must be read
                // in exactly this position.
                richTextBox4.Text = rd.ReadString();

                // These bounds come from ReportList and DataBox, so they must equal the counts
                // read from the header to stay aligned with the stream; with 2 items and 4 columns
                // this reads 5 × 4 = 20 one-byte booleans.
                for( int i = 0; i < ( ReportList.GetInstance().GetCount() + 3 ); ++i )
                {
                    for( int j = 0; j < DataBox.GetInstance().Getdcount(); ++j )
                    {
                        bool flg = rd.ReadBoolean();
                        if( i < 3 )
                        {
                            // Convert.ToInt32 of a bool gives 1 or 0, so the lock flags are stored
                            // as the strings "1" and "0" that UpdateList and the lock menu use.
                            ReportList.GetInstance().SetTitleLockString( Convert.ToString( Convert.ToInt32( flg ) ), i, j );
                        }
                        else
                        {
                            ReportList.GetInstance().SetLockFlagAll( i - 3, j, Convert.ToString( Convert.ToInt32( flg ) ) );
                        }
                    }
                }

                // One int32 width per column, stored as a string and read back by WindowResize
                // through Convert.ToInt32.
                for( int i = 0; i < DataBox.GetInstance().Getdcount(); ++i )
                {
                    int widthNum = rd.ReadInt32();
                    ReportList.GetInstance().SetWidthString( Convert.ToString( widthNum ), i );
                }
                #endregion

                rd.Close();
                Debug.WriteLine( "データ読み込みEND" );

                // Nulling the reader after closing it keeps the finally block from closing it a
                // second time.
                rd = null;
            }
            catch( Exception e )         //<! 例外処理
            {
                // 途中まで読み込んだリストに表示を合わせる
                DataBox.GetInstance().GetGridCharacter().Rows.Clear();
                // The grid is cleared and redrawn from the partly read list so the display matches
                // what ReportList now holds.
                UpdateList();
                return false;
            }
            finally
            {
                // Runs on every exit, including the early returns for a -1 count, so the file
                // handle is released.
                if( rd != null )
                {
                    rd.Close();
                }
            }


            // Debug dump of the loaded items; it starts at column 1 because column 0 carries the
            // item name, printed separately.
            for( int i = 0; i < ReportList.GetInstance().GetCount(); ++i )
            {
                System.Diagnostics.Debug.Write( (i + 4) + "行目 -> " + "NAME:" + ReportList.GetInstance().GetName(i)+ " " );
                for( int j = 1; j < DataBox.GetInstance().Getdcount(); ++j )
                {
                    sData = ReportList.GetInstance().GetAll(i,j);
                    System.Diagnostics.Debug.Write( sData + " ");
                }
                System.Diagnostics.Debug.WriteLine( "" );
            }
            
            // UpdateList appends rows, so the old rows have to be cleared first or the table would
            // be drawn twice.
            DataBox.GetInstance().GetGridCharacter().Rows.Clear();
            UpdateList();
            return true;
        }
        /// @breif  出力ファイルの書き込み
        /// @return 書き込み成否
        public bool SaveBdatFile( string path )
        {
            #region 変数宣言
            // Writes the layout that LoadFile reads back; there is no try block, so an exception
            // from File.Open or a conversion below propagates to the caller.
            BinaryWriter wr = null;

            string Ssend;

            #endregion

            int datakosuu = DataBox.GetInstance().Getdcount();
            int itemnum = 0;            //!< アイテム数

            // FileMode.Create truncates an existing file, so the previous content is gone as soon
            // as the file is opened.
            wr = new BinaryWriter( File.Open( path, 
                                            FileMode.Create
                                            ) );

            
            // The item count is taken by enumerating the static ReportList.items collection.
            foreach( ReportItem item in ReportList.items )
            {
                itemnum ++;
            }

            #region データ書き込み
            // Header: column count then item count, both int32, in the order LoadFile expects.
            wr.Write( Convert.ToInt32( datakosuu ) );       // データ数を
            wr.Write( Convert.ToInt32( itemnum ) );         // 項目数を
            // Three title rows, all columns each, row by row.
            for ( int j = 0; j < 3; ++ j )                  // タイトルを
            {
                for( int i = 0; i < datakosuu; ++i )
                {
                    Ssend = Convert.ToString( ReportList.GetInstance().GetTitleString(j,i));
                    wr.Write( Ssend );

                }
            }
            // Each item writes its name and then every column's value starting at column 0,
            // matching the name-then-values read loop in LoadFile.
            for ( int itemGyou = 0; itemGyou < itemnum; ++itemGyou )    // データを
            {
                Ssend = Convert.ToString( ReportList.GetInstance().GetName( itemGyou ) );
                wr.Write( Ssend );
                for( int i = 0; i < datakosuu; ++i )
                {
                    Ssend = Convert.ToString( ReportList.GetInstance().GetAll( itemGyou, i ) );
                    wr.Write( Ssend );
                }
            }
            // The class name follows the item data.
            wr.Write( richTextBox4.Text );

            // Lock strings go through Convert.ToInt32 and then Convert.ToBoolean, so they must be
            // numeric strings; "1" becomes 1 and then true, "0" becomes false, and any non-zero
            // number is written as true.
            for ( int i = 0; i < itemnum + 3; ++i )                         // 項目ごとの、ロックフラグを
            {
                for ( int j = 0; j < datakosuu; ++j )
                {
                    bool flg; 
                    if ( i < 3 )
                    {
                        string flgT = ReportList.GetInstance().GetTitleLockString( i, j );
                        flg = Convert.ToBoolean( Convert.ToInt32( flgT ) );
                    }
                    else
                    {
                        string flgT = ReportList.GetInstance().GetLockFlagAll( i - 3, j );
                        flg = Convert.ToBoolean( Convert.ToInt32( flgT ) );
                    }
                    wr.Write( flg );
                }
            }
            // Widths come last; a non-numeric width string makes Convert.ToInt32 throw.
            for( int i = 0; i < datakosuu; ++i )
            {
                int widthNum = Convert.ToInt32( ReportList.GetInstance().GetWidthString( i ) );
                wr.Write( widthNum );
            }
            #endregion

            wr.Close();
            // Every path that doesn't throw returns true, which is why FileStriam and UwagakiBdat
            // don't check the result.
            return true;
        }
        /// @breif  出力ファイルの書き込み
        /// @return 書き込み成否
        public bool SaveBbcdFile( string path )
        {
            // The file is created before the try, so the finally block closes it on every path,
            // including the conversion failures caught below.
            BinaryWriter wr = new BinaryWriter( File.Open( path, FileMode.Create ) );
            try
            {
                string convertValueStr = null;      // 表示タイプを示す
                string convertFlg = null;           // 値の払い出しの符号
                string convertDeInt = null;         // 値を表示用に、u32整数に置き換え
                float result;          // 結果
                float convertDecimal;
                // No header is written: for each item, columns 1 onward are written as 4-byte
                // values, column 0 (the name) is skipped; 5 columns and 3 items give 3 × 4 × 4 =
                // 48 bytes.
                foreach( ReportItem item in ReportList.items )
                {
                    for( int n = 1; n < DataBox.GetInstance().Getdcount(); ++n )
                    {
                        // A result other than "error" from ConvertValue takes the integer branch;
                        // "error" takes the float branch.
                        convertValueStr = DataBox.GetInstance().ConvertValue(item.GetNum(n));
                        // 表示が整数
                        if( convertValueStr != "error" )
                        {
                            convertFlg = DataBox.GetInstance().ConvertDeInt(item.GetNum(n));
                            // When ConvertDeInt also gives "error", the string from
                            // ConvertDeIntStr is parsed and negated, so those cells are stored as
                            // negative int32 values.
                            if( convertFlg != "error" )
                            {
                                wr.Write(Convert.ToInt32(item.GetNum(n)));
                            }
                            else
                            {
                                convertFlg = DataBox.GetInstance().ConvertDeIntStr(item.GetNum(n));
                                wr.Write(Convert.ToInt32(convertFlg) * -1);
                            }
                        }
                        // 表示が少数の表示
                        else
                        {
                            // The display string is parsed as a float and divided by
                            // ConvertDecimal in double precision before the cast; "150" with a
                            // divisor of 100 stores 1.5f, and a divisor of 0 gives infinity or NaN
                            // instead of an exception.
                            convertDeInt = DataBox.GetInstance().ConvertValueStr(item.GetNum(n));
                            result  = Convert.ToSingle(convertDeInt);
                            convertDecimal = DataBox.GetInstance().ConvertDecimal( item.GetNum( n ) );
                            result = (float)( (double)result / (double)convertDecimal );
                            convertFlg = DataBox.GetInstance().ConvertDeInt(item.GetNum(n));
                            wr.Write( result );
                        }
                    }
                    System.Diagnostics.Debug.WriteLine( "" );
                }
            }
            catch( Exception e )         //<! 数値にできない値は書き込めない
            {
                // A value that can't be converted ends the export with false; FileMode.Create
                // already truncated the file, so the bytes written before the failure stay there.
                return false;
            }
            finally
            {
                wr.Close();
            }
            return true;
        }
        
        /// ヘッダーファイル出力
        public bool SaveHeaderFile()
        {
            #region ヘッダーファイルの出力
            // Writes a header and a source file whose field list follows the grid's columns; on an
            // empty class name it shows a message and returns false before creating any file.
            StreamWriter sw = null;

            string name;
            if( richTextBox4.Text == "" )
            {
                MessageBox.Show("error!! : NAMEの欄が空欄です");
                return false;
            }
            name = richTextBox4.Text;

            // Both files go into the process's current directory, not a chosen path, and overwrite
            // any earlier output with the same name.
            string currentDir = System.Environment.CurrentDirectory;
            // With the default name "Sample" the file is CSampleCharacterToolData.h, and the
            // identifiers below use SAMPLE in upper case.
            sw = new StreamWriter( Path.Combine( currentDir, "C" + name + "CharacterToolData.h" ) );

            // ヘッダー部の出力
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "//\tインクルードガード" );
            sw.WriteLine( "//======================================================================" );
            // Include guard built from the upper-cased name, e.g.
            // _SAMPLE_CHARACTERTOOLDATA_PARAM_H_; the closing #endif at the end of this header
            // repeats it.
            sw.WriteLine( "#ifndef\t"   +   "_" +   name.ToUpper() +   "_CHARACTERTOOLDATA_PARAM_H_"  );
            sw.WriteLine( "#define\t"   +   "_" +   name.ToUpper() +   "_CHARACTERTOOLDATA_PARAM_H_" );
            sw.WriteLine( "" );
            sw.WriteLine( "#include <MultiTypes.h>" );
            sw.WriteLine( "" );
            
            // ネームスペース部の出力
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "// ネームスペース" );
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "namespace "   + name.ToUpper() +   "_CHARACTERTOOLDATA_PARAM" );
            sw.WriteLine( "{" );
            sw.WriteLine( "" );

            // データリストの出力
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "//\tキャラクター構造体" );
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "typedef struct OutputData"   +   name );
            sw.WriteLine( "{" );
            // A column becomes a struct field only if title row 2 (the variable name) and title
            // row 0 are both non-empty; column 0 is skipped.
            for( int i = 1; i < DataBox.GetInstance().Getdcount(); ++i )
            {
                if( ReportList.GetInstance().GetTitleString( 2, i ) != "" )
                { 
                    if( ReportList.GetInstance().GetTitleString( 0, i ) != "" )
                    {
                        // The field type comes from the first item's value in that column: int
                        // when ConvertValue doesn't return "error", otherwise float, the same test
                        // SaveBbcdFile applies to each value.
                        if( DataBox.GetInstance().ConvertValue(ReportList.GetInstance().GetAll(0,i)) != "error" )
                        {
                            // Emits a line such as "int speed; // Speed" with title row 2 as the
                            // field name and title row 0 as the trailing comment.
                            sw.WriteLine( "\tint\t\t\t" + ReportList.GetInstance().GetTitleString(2,i)+";" + " // " + ReportList.GetInstance().GetTitleString(0, i) );
                        }
                        else
                        {
                            sw.WriteLine( "\tfloat\t"  + ReportList.GetInstance().GetTitleString(2,i)+";" + " // " + ReportList.GetInstance().GetTitleString(0,i) );
                        }
                    }
                }
            }  
            sw.WriteLine( "}" );
            // Together with the preceding brace this forms "} OUTPUT_DATA_SAMPLE;", the typedef
            // name the generated class refers to.
            sw.WriteLine( "OUTPUT_DATA_"    +   name.ToUpper()    +   ";" );
            sw.WriteLine( "" );

            // データリスト（変換用）の出力
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "//\tキャラクター構造体 ：変換用" );
            sw.WriteLine( "//======================================================================" );
            // The conversion struct applies the same column filter and type test, so it has the
            // same fields in the same order as OutputData.
            sw.WriteLine( "typedef struct OutputData"   + name  +   "_Conv" );
            sw.WriteLine( "{" );
            for( int i = 1; i < DataBox.GetInstance().Getdcount(); ++i )
            {
                if( ReportList.GetInstance().GetTitleString(2,i) != "" )
                {
                    if( ReportList.GetInstance().GetTitleString(0,i) != "" )
                    {
                        if( DataBox.GetInstance().ConvertValue( ReportList.GetInstance().GetAll(0,i) ) != "error" )
                        {
                            sw.WriteLine( "\tint\t\t\t" +    ReportList.GetInstance().GetTitleString( 2, i )     +   ";" + " // " +   ReportList.GetInstance().GetTitleString( 0, i ) );
                        }
                        else
                        {
                            sw.WriteLine( "\tfloat\t\t" +   ReportList.GetInstance().GetTitleString( 2, i )     +   ";" + " // " +   ReportList.GetInstance().GetTitleString( 0, i ) );
                        }
                    }
                }
            }  
            sw.WriteLine( "}" );
            sw.WriteLine( "OUTPUT_DATA_"    +   name.ToUpper()    +   "_CONV;" );
            sw.WriteLine( "" );

            // クラスの出力
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "// クラス" );
            sw.WriteLine( "//======================================================================" );
            // The generated class is a singleton with GetInstance, Create and Destroy, loading
            // into m_Data, live data in m_DataReal, and converted values in m_DataConv that
            // GetData returns.
            sw.WriteLine( "class C"    +   name +   "CharacterToolData" );
            sw.WriteLine( "{" );
            sw.WriteLine( "public:" );
            sw.WriteLine( "\ttypedef OUTPUT_DATA_"    +   name.ToUpper() +   " CharacterToolData;\t//!< 出力される型をtypedef" );
            sw.WriteLine( "\ttypedef OUTPUT_DATA_"    +   name.ToUpper() +   "_CONV CharacterToolData_Conv;\t//!< 出力される型をtypedef" );
            sw.WriteLine( "" );
            sw.WriteLine( "\t//! @breif このクラスのインスタンス取得" );
            sw.WriteLine( "\tstatic C" +   name +   "CharacterToolData* GetInstance();" );
            sw.WriteLine( "" );
            sw.WriteLine( "\t//! @breif このクラスのインスタンス生成" );
            sw.WriteLine( "\t//! @return インスタンス" );
            sw.WriteLine( "\tstatic C" +   name +   "CharacterToolData* Create();" );
            sw.WriteLine( "" );
            sw.WriteLine( "\t//! @breir このクラスのインスタンス破棄" );
            sw.WriteLine( "\tvoid Destroy();" );
            sw.WriteLine( "" );
            sw.WriteLine( "\t//! @breif キャラクターデータのロード" );
            sw.WriteLine( "\tvoid Load();" );
            sw.WriteLine( "" );
            sw.WriteLine( "\t//! @breif キャラクターデータのロード:位置指定" );
            sw.WriteLine( "\tvoid Load(s32 seek);" );
            sw.WriteLine( "" );
            sw.WriteLine( "\t//! @breir キャラクターデータの変換" );
            sw.WriteLine( "\tvoid Convert();" );
            sw.WriteLine( "" );
            sw.WriteLine( "\t//! @breir リアルタイムキャラクターデータの変換" );
            sw.WriteLine( "\tvoid ConvertReal();" );
            sw.WriteLine( "" );
            sw.WriteLine( "\t//! @breir 更新" );
            sw.WriteLine( "\tvoid Update();" );
            sw.WriteLine( "" );
            sw.WriteLine( "\t//! @breir 更新（位置ずらし）" );
            sw.WriteLine( "\tvoid Update(s32 seek);" );
            sw.WriteLine( "" );
            sw.WriteLine( "\t//! @breif データ取得" );
            sw.WriteLine( "\t//! @return キャラクターツールデータ" );
            sw.WriteLine( "\tconst CharacterToolData_Conv* GetData() const" );
            sw.WriteLine( "\t{" );
            sw.WriteLine( "\t\treturn m_DataConv;" );
            sw.WriteLine( "\t}" );
            sw.WriteLine( "" );
            sw.WriteLine( "protected:" );
            sw.WriteLine( "\tstatic C" + name + "CharacterToolData* m_pInstance;\t//!< インスタンス" );
            sw.WriteLine( "" );
            sw.WriteLine( "\tC" +   name +   "CharacterToolData();" );
            sw.WriteLine( "\tvirtual ~C" +   name +   "CharacterToolData();" );
            sw.WriteLine( "" );
            sw.WriteLine( "private:" );
            sw.WriteLine( "\tCharacterToolData*\t\tm_Data;\t\t\t//<! キャラクターツールデータ" );
            sw.WriteLine( "\tCharacterToolData*\t\tm_DataReal;\t\t//<! キャラクターツールデータ" );
            sw.WriteLine( "\tCharacterToolData_Conv* m_DataConv;\t\t//<! キャラクターツールデータ" );
            sw.WriteLine( "" );
            sw.WriteLine( "};" );
            sw.WriteLine( "" );
            sw.WriteLine( "}" + "\t// namespace " + name.ToUpper() + "_CHARACTERTOOLDATA_PARAM" );
            sw.WriteLine( "" );
            // Two convenience macros: one yields the singleton instance, the other its converted
            // data through GetData.
            sw.WriteLine( "#define CTD_" + name.ToUpper() + "_INST\t("   +  name.ToUpper() + "_CHARACTERTOOLDATA_PARAM::C" + name + "CharacterToolData::GetInstance())" );
            sw.WriteLine( "#define CTD_" + name.ToUpper() + "\t\t("   +  name.ToUpper() + "_CHARACTERTOOLDATA_PARAM::C"+ name +"CharacterToolData::GetInstance()->GetData())"  );
            sw.WriteLine( "" );
            sw.WriteLine( "#endif\t// End Of #ifndef _" + name.ToUpper() + "_CHARACTERTOOLDATA_PARAM_H_" );

            // The header is closed before the same writer variable is reused for the source file.
            sw.Close();
            #endregion

            #region cppファイルの出力

            currentDir = System.Environment.CurrentDirectory;
            // The source file sits beside the header and includes it by the same generated name.
            sw = new StreamWriter( Path.Combine( currentDir, "C" +name + "CharacterToolData.cpp" ) );

            // ヘッダー類のインクルード宣言
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "// ヘッダーファイルのインクルード" );
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "#include <MLTUTL/CMltUtility.h>" );
            sw.WriteLine( "" );
            sw.WriteLine( "#include \"C" + name + "CharacterToolData.h\"" );
            sw.WriteLine( "#include \"MultiProjectDefine.h\"");
            sw.WriteLine( "" );
            // Includes and the data path are chosen by the BUILD_SWITCH preprocessor value, with a
            // DS branch and a 3DS branch.
            sw.WriteLine( "#if (BUILD_SWITCH == BUILD_DS)" );
            sw.WriteLine( "#include \"CMcs.h\"\t\t// ds用リアルタイム読み込み" );
            sw.WriteLine( "#include \"ALTHep.h\"\t\t// hep - ヒープ" );
            sw.WriteLine( "#elif (BUILD_SWITCH == BUILD_3DS)" );
            sw.WriteLine( "#include <HEP/CSceneAllocator.h>" );
            sw.WriteLine( "#ifndef NN_SWITCH_ENABLE_HOST_IO" );
            sw.WriteLine( "#define NN_SWITCH_ENABLE_HOST_IO" );
            sw.WriteLine( "#endif" );
            sw.WriteLine( "#include <nn/hio.h>" );
            sw.WriteLine( "namespace" );
            sw.WriteLine( "{" );
            sw.WriteLine( "    const s32 SERIALIO_CH = 0;" );
            sw.WriteLine( "    const s32 SHAREDMEMORY_CH = 1;" );
            sw.WriteLine( "#if DEBUG_HIO" );
            sw.WriteLine( "\tnn::hio::CTR::HostFile hio_file;" );
            sw.WriteLine( "#endif" );
            sw.WriteLine( "    const s32 bufferSize = 1024;" );
            sw.WriteLine( "    char readBuffer[bufferSize];" );
            sw.WriteLine( "" );
            sw.WriteLine( "//! キャラクターツール用データのファイルパス" );
            sw.WriteLine( "#if\t\t( BUILD_SWITCH == BUILD_DS )" );
            // The generated data paths end with the class name and the .bbcd extension, the same
            // format SaveBbcdFile produces.
            sw.WriteLine( "const char* CHARACTER_TOOL_DATA_FILEPATH\t= \"dataCharacterTool/MiniGame/フォルダ/"  +  name  + ".bbcd\";" );
            sw.WriteLine( "#elif\t( BUILD_SWITCH == BUILD_3DS )" );
            sw.WriteLine( "const wchar_t* CHARACTER_TOOL_DATA_FILEPATH = L\"rom:/Tool/CharacterTool/MiniGame/フォルダ/" +   name     +      ".bbcd\";" );
            sw.WriteLine( "const char* CHARACTER_TOOL_DATA_FILEPATH2 = \"../../romfiles/Tool/CharacterTool/MiniGame/フォルダ/" +   name     +      ".bbcd\";" );
            sw.WriteLine( "#endif" );
            sw.WriteLine( "}" );
            sw.WriteLine( "#endif" );
            sw.WriteLine( "//#define CHARACTERTOOL_DEBUGPRINT\t(0)\t// 1にすると値がログに表示されます" );
            sw.WriteLine( "" );
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "// ネームスペース" );
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "namespace " +   name.ToUpper()  +   "_CHARACTERTOOLDATA_PARAM" );
            sw.WriteLine( "{" );
            sw.WriteLine( "" );
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "// グローバル" );
            sw.WriteLine( "//======================================================================" );
            // The static instance pointer starts as NULL so GetInstance and Create allocate it on
            // first use.
            sw.WriteLine( "C"  +   name  +   "CharacterToolData* C"   +  name +   "CharacterToolData::m_pInstance = NULL; // インスタンス作成" );
            sw.WriteLine( "" );
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "// 内部関数" );
            sw.WriteLine( "//======================================================================" );
            // The generated constructor allocates only m_DataConv; m_Data is filled by Load and
            // m_DataReal by Update.
            sw.WriteLine( "C"  +   name  +   "CharacterToolData::C" +   name +   "CharacterToolData() :" );
            sw.WriteLine( "m_Data( NULL )," );
            sw.WriteLine( "m_DataReal( NULL )," );
            sw.WriteLine( "m_DataConv( NULL )" );
            sw.WriteLine( "{" );
            sw.WriteLine( "\tm_DataConv = new CharacterToolData_Conv();" );
            sw.WriteLine( "\tMLT_PRINT(\"C" +   name  +   "CharacterToolData constructed.\\n\");" );
            sw.WriteLine( "\t//-------------------------------------------------------------------" );
            sw.WriteLine( "\t// HIOテスト" );
            sw.WriteLine( "#if (BUILD_SWITCH == BUILD_3DS)" );
            sw.WriteLine( "#if DEBUG_HIO" );
            sw.WriteLine( "   // 連続メモリの先頭を取得" );
            sw.WriteLine( "   // これを HostIO のバッファとして用いる" );
            sw.WriteLine( "   MLT_PRINT(\"GetDeviceMemoryAddress. %d\\n\", __LINE__);" );
            sw.WriteLine( "\tvoid* deviceMemory = ALTLIB::HEP::CSceneAllocator::GetInstance()->AllocAndClear( bufferSize, 0, 4 );" );
            sw.WriteLine( "" );
            sw.WriteLine( "   // HostIO 初期化" );
            sw.WriteLine( "   // HostIOのバッファとして、デバイスメモリのアドレスを渡します。" );
            sw.WriteLine( "   MLT_PRINT(\"HostIO Library Initialize. %d\\n\", __LINE__);" );
            sw.WriteLine( "\tnn::hio::CTR::Initialize( deviceMemory );" );
            sw.WriteLine( "" );
            sw.WriteLine( "\t// HostIO ライブラリのバージョン表示" );
            sw.WriteLine( "\t// PC側のライブラリは、CTR側のライブラリのバージョンと同じか、" );
            sw.WriteLine( "\t// CTR側のライブラリのバージョンより新しいライブラリである必要があります。" );
            sw.WriteLine( "\tMLT_PRINT(\"HostIO Library Version: %d\\n\", nn::hio::CTR::GetVersion());" );
            sw.WriteLine( "#endif" );
            sw.WriteLine( "#endif" );
            sw.WriteLine( "" );
            sw.WriteLine( "}" );
            sw.WriteLine( "" );
            sw.WriteLine( "C"  +   name  +   "CharacterToolData::~C" +   name +   "CharacterToolData()" );
            sw.WriteLine( "{" );
            // The generated destructor deletes each of the three data pointers that is non-null.
            sw.WriteLine( "\tif( m_Data )\t\tdelete m_Data;" );
            sw.WriteLine( "\tif( m_DataConv )\tdelete m_DataConv;" );
            sw.WriteLine( "\tif( m_DataReal )\tdelete m_DataReal;" );
            sw.WriteLine( "\tMLT_PRINT(\"C" +   name  +   "CharacterToolData destructed.\\n\");" );
            sw.WriteLine( "" );
            sw.WriteLine( "\t//-------------------------------------------------------------------" );
            sw.WriteLine( "\t// HIOテスト" );
            sw.WriteLine( "#if (BUILD_SWITCH == BUILD_3DS)" );
            sw.WriteLine( "#if DEBUG_HIO" );
            sw.WriteLine( "\tbool res = false;" );
            sw.WriteLine( "\thio_file.Exists(&res, CHARACTER_TOOL_DATA_FILEPATH );" );
            sw.WriteLine( "\tif( res )\thio_file.Close();" );
            sw.WriteLine( "//\tnn::hio::CTR::Finalize();" );
            sw.WriteLine( "\tMLT_PRINT(\"HostIO Sample Finished.\\n\");" );
            sw.WriteLine( "#endif" );
            sw.WriteLine( "#endif" );
            sw.WriteLine( "}" );

            // 外部関数
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "// 外部関数" );
            sw.WriteLine( "//======================================================================" );
            sw.WriteLine( "//! @breif このクラスのインスタンス取得" );
            // GetInstance and Create both allocate lazily and return the same pointer, so either
            // may be called first.
            sw.WriteLine( "C"+   name +    "CharacterToolData* C" +   name +   "CharacterToolData::GetInstance()" );
            sw.WriteLine( "{" );
            sw.WriteLine( "\tif( m_pInstance == NULL )" );
            sw.WriteLine( "\t{" );
            sw.WriteLine( "\t\tC" +   name +   "CharacterToolData::m_pInstance = new C" + name + "CharacterToolData();\t\t// インスタンス生成" );
            sw.WriteLine( "\t}" );
            sw.WriteLine( "\treturn C" +   name +   "CharacterToolData::m_pInstance;" );
            sw.WriteLine( "}" );
            sw.WriteLine( "" );
            sw.WriteLine( "//! @breif このクラスのインスタンス生成" );
            sw.WriteLine( "//! @return インスタンス" );
            sw.WriteLine( "C" + name + "CharacterToolData* C" + name + "CharacterToolData::Create()" );
            sw.WriteLine( "{" );
            sw.WriteLine( "\tif( m_pInstance == NULL )" );
            sw.WriteLine( "\t{" );
            sw.WriteLine( "\t\tm_pInstance = new C" + name + "CharacterToolData();" );
            sw.WriteLine( "\t}" );
            sw.WriteLine( "\treturn m_pInstance;" );
            sw.WriteLine( "}" );
            sw.WriteLine( "" );
            sw.WriteLine( "//! @breir このクラスのインスタンス破棄" );
            sw.WriteLine( "void C" +   name +   "CharacterToolData::Destroy()" );
            sw.WriteLine( "{" );
            // Destroy deletes the instance and resets the pointer so a later GetInstance creates a
            // new one.
            sw.WriteLine( "\tdelete this->m_pInstance;" );
            sw.WriteLine( "\tthis->m_pInstance = NULL;" );
            sw.WriteLine( "}" );
            sw.WriteLine( "" );
            sw.WriteLine( "//! @breif キャラクターデータのロード" );
            sw.WriteLine( "void C" +   name +   "CharacterToolData::Load()" );
            sw.WriteLine( "{" );
            sw.WriteLine( "\t// データ読み込み" );
            // Load() expands the whole data file into m_Data; the seek overload passes the seek
            // value and sizeof(CharacterToolData) to Expand.
            sw.WriteLine( "\tthis->m_Data = reinterpret_cast<CharacterToolData *>( " );
            sw.WriteLine( "\t\tALTMLTLIB::MLTUTL::CMltUtility::Expand( CHARACTER_TOOL_DATA_FILEPATH, 4 )" );
            sw.WriteLine( "\t);" );
            sw.WriteLine( "\tMLT_NULL_ASSERT( this->m_Data );" );
            sw.WriteLine( "}" );
            sw.WriteLine( "" );
            sw.WriteLine( "//! @breif キャラクターデータのロード" );
            sw.WriteLine( "void C" + name + "CharacterToolData::Load(s32 seek)" );
            sw.WriteLine( "{" );
            sw.WriteLine( "\t// データ読み込み" );
            sw.WriteLine( "\tthis->m_Data = reinterpret_cast<CharacterToolData *>( " );
            sw.WriteLine( "\t\tALTMLTLIB::MLTUTL::CMltUtility::Expand( CHARACTER_TOOL_DATA_FILEPATH, seek, sizeof(CharacterToolData), 4 )" );
            sw.WriteLine( "\t);" );
            sw.WriteLine( "\tMLT_NULL_ASSERT( this->m_Data );" );
            sw.WriteLine( "}" );
            sw.WriteLine( "" );
            sw.WriteLine( "//! @breif キャラクターデータの変換" );
            sw.WriteLine( "void C" +   name +   "CharacterToolData::Convert()" );
            sw.WriteLine( "{" );
            sw.WriteLine( "\t//----------------------------------------------------------------------" );
            sw.WriteLine( "\t// 変換はここで行いましょう!" );
            // Convert emits one assignment per field from m_Data into m_DataConv, cast to the
            // field's int or float type, using the same column filter as the structs.
            for( int i = 1; i < DataBox.GetInstance().Getdcount(); ++i )
            {
                if( ReportList.GetInstance().GetTitleString( 2, i ) != "" )
                {
                    if( ReportList.GetInstance().GetTitleString( 0, i ) != "" )
                    {
                        if( DataBox.GetInstance().ConvertValue( ReportList.GetInstance().GetAll( 0, i ) ) != "error" )
                        {
                            sw.WriteLine("\tm_DataConv->" + ReportList.GetInstance().GetTitleString(2, i) + " = static_cast<int>(this->m_Data->" + ReportList.GetInstance().GetTitleString(2, i) + " * 1);");
                        }
                        else
                        {
                            sw.WriteLine("\tm_DataConv->" + ReportList.GetInstance().GetTitleString(2, i) + " = static_cast<float>(this->m_Data->" + ReportList.GetInstance().GetTitleString(2, i) + " * 1.0f);");
                        }
                    }
                }
            }
            sw.WriteLine("}");
            sw.WriteLine("");

            sw.WriteLine( "//! @breif リアルタイムキャラクターデータの変換" );
            sw.WriteLine( "void C" +   name +   "CharacterToolData::ConvertReal()" );
            sw.WriteLine( "{" );
            sw.WriteLine( "\t//----------------------------------------------------------------------" );
            sw.WriteLine( "\t// 変換はここで行いましょう!" );
            // ConvertReal writes the same assignments but reads from m_DataReal.
            for( int i = 1; i < DataBox.GetInstance().Getdcount(); ++i )
            {
                if( ReportList.GetInstance().GetTitleString( 2, i ) != "" )
                {
                    if( ReportList.GetInstance().GetTitleString( 0, i ) != "" )
                    {
                        if( DataBox.GetInstance().ConvertValue( ReportList.GetInstance().GetAll( 0, i ) ) != "error" )
                        {
                            sw.WriteLine("\tm_DataConv->" + ReportList.GetInstance().GetTitleString(2, i) + " = static_cast<int>(this->m_DataReal->" + ReportList.GetInstance().GetTitleString(2, i) + " * 1);");
                        }
                        else
                        {
                            sw.WriteLine("\tm_DataConv->" + ReportList.GetInstance().GetTitleString(2, i) + " = static_cast<float>(this->m_DataReal->" + ReportList.GetInstance().GetTitleString(2, i) + " * 1.0f);");
                        }
                    }
                }
            }
            sw.WriteLine( "}" );
            sw.WriteLine( "" );
            
            sw.WriteLine("//! @breif キャラクターデータの更新");
            sw.WriteLine("void C" + name + "CharacterToolData::Update()");
            sw.WriteLine("{");
            // The parameterless Update delegates to Update(0).
            sw.WriteLine("\tthis->Update(0);");
            sw.WriteLine("}");
            sw.WriteLine("");

            // Generated Update(seek) fills m_DataReal through the platform branch, runs
            // ConvertReal when it is non-null, then resets m_DataReal to NULL.
            sw.WriteLine( "void C" + name + "CharacterToolData::Update(s32 seek)" );
            sw.WriteLine("{");
            sw.WriteLine("#if ( BUILD_SWITCH == BUILD_DS )");
            sw.WriteLine("\t// リアルタイムでPC上のデータを反映");
            sw.WriteLine("\tm_DataReal = reinterpret_cast<CharacterToolData *>(");
            sw.WriteLine("\t\tMCS->Instance()->FileRead(\"*****************.bbcd\", 0 )");
            sw.WriteLine("\t);");
            sw.WriteLine("");
            sw.WriteLine("#elif (BUILD_SWITCH == BUILD_3DS)");
            sw.WriteLine("#if DEBUG_HIO");
            sw.WriteLine("\t//-------------------------------------------------------------------");
            sw.WriteLine("\t// HIOテスト");
            sw.WriteLine("\tsize_t readSize = 0;");
            sw.WriteLine("\tnn::Result result = hio_file.Open( CHARACTER_TOOL_DATA_FILEPATH2,");
            sw.WriteLine("\tnn::hio::CTR::HostFile::ACCESS_MODE_READ,");
            sw.WriteLine("\tnn::hio::HostFile::OPEN_DISP_OPEN_EXISTING);");
            sw.WriteLine("\tif ( result.IsFailure() )");
            sw.WriteLine("\t{");
            sw.WriteLine("\t\tMLT_PRINT(\" -> Failed to open file.\\n\");");
            sw.WriteLine("\t}");
            sw.WriteLine("\telse");
            sw.WriteLine("\t{");
            sw.WriteLine("\t    memset( readBuffer, 0, 1024 );");
            // The generated seek offset is the record size times seek; a 16-byte record with seek
            // 2 starts reading at byte 32.
            sw.WriteLine("\t\thio_file.Seek( sizeof(CharacterToolData) * seek, (nn::hio::CTR::HostFile::SeekType)0 );");
            sw.WriteLine("\t\tresult = hio_file.Read(&readSize, readBuffer, bufferSize);");
            sw.WriteLine("\t\tif ( result.IsFailure() )");
            sw.WriteLine("\t\t{");
            sw.WriteLine("\t\t\tMLT_PRINT(\" -> Failed to read.\\n\");");
            sw.WriteLine("\t\t}");
            sw.WriteLine("\t\thio_file.Close();");
            sw.WriteLine("");
            sw.WriteLine("\t\t// リアルタイム更新用データを指定して初期化");
            // In the 3DS branch m_DataReal points into the static readBuffer rather than at an
            // allocated block.
            sw.WriteLine("\t\tm_DataReal = reinterpret_cast<CharacterToolData *>( readBuffer );");
            sw.WriteLine("\t}");
            sw.WriteLine("#endif");
            sw.WriteLine("#endif");
            sw.WriteLine("\t//\tデータを変換");
            sw.WriteLine("\tif( m_DataReal != NULL )");
            sw.WriteLine("\t{");
            sw.WriteLine("\t\tConvertReal();");
            sw.WriteLine("//#if CHARACTERTOOL_DEBUGPRINT");
            // One commented-out print per field, %d for int fields and %f for float fields, with
            // the same filter and type test as above.
            for( int i = 1; i < DataBox.GetInstance().Getdcount(); ++i )
            {
                if( ReportList.GetInstance().GetTitleString( 2, i ) != "" )
                {
                    if( ReportList.GetInstance().GetTitleString( 0, i ) != "" )
                    {
                        if( DataBox.GetInstance().ConvertValue( ReportList.GetInstance().GetAll( 0, i ) ) != "error" )
                        {
                            sw.WriteLine("//\t\tMLT_PRINT( \"%d\\n\", m_DataConv->"+ ReportList.GetInstance().GetTitleString(2, i) + " );");
                        }
                        else
                        {
                            sw.WriteLine("//\t\tMLT_PRINT( \"%f\\n\", m_DataConv->"+ ReportList.GetInstance().GetTitleString(2, i) + " );");
                        }
                    }
                }
            }
            sw.WriteLine("//#endif");
            sw.WriteLine("#if ( BUILD_SWITCH == BUILD_DS )");
            // Only the DS branch frees m_DataReal; the 3DS branch points it at readBuffer, which
            // is not freed.
            sw.WriteLine("\t\tALT_GLB_FREE( m_DataReal );");
            sw.WriteLine("#endif");
            sw.WriteLine("\t\tm_DataReal = NULL;");
            sw.WriteLine("\t}");
            sw.WriteLine("\t(void)seek;");
            sw.WriteLine("}");
            sw.WriteLine("");

            // Closes the generated namespace opened near the top of the source file.
            sw.WriteLine( "}" );
            sw.WriteLine( "" );

            sw.Close();


            #endregion

            // Reached only after both files are written; an exception from StreamWriter propagates
            // instead of returning false.
            return true;
        }

        //! @breif sigleton
        /// @return Form1* : インスタンス
        public static Form1 GetInstance()
        {
            // Returns the form stored by the constructor, or null after ReleaseResources has run.
            return (Form1)( instance );
        }

        /// <summary>
        /// Creates and wires the controls, menus and events; DataBox.InsCreate runs first, the
        /// numericUpDown control from DataBox is added here, and WindowResize is called with the
        /// form's current size before ClientSize is assigned.
        /// </summary>
        private void InitializeComponent()
        {
            DataBox.InsCreate();
            this.components = new System.ComponentModel.Container();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.menuStrip1 = new MenuStrip();
            this.ファイルToolStripMenuItem = new ToolStripMenuItem();
            this.開くToolStripMenuItem = new ToolStripMenuItem();
            this.上書き保存ToolStripMenuItem = new ToolStripMenuItem();
            this.名前を付けて保存ToolStripMenuItem = new ToolStripMenuItem();
            this.印刷用メモ帳出力ToolStripMenuItem = new ToolStripMenuItem();
            this.バイナリ出力上書きToolStripMenuItem = new ToolStripMenuItem();
            this.バイナリ出力名前を付けて保存ToolStripMenuItem = new ToolStripMenuItem();
            this.項目数ToolStripMenuItem = new ToolStripMenuItem();
            this.変更ToolStripMenuItem = new ToolStripMenuItem();
            this.出力ToolStripMenuItem = new ToolStripMenuItem();
            this.ヘッダー出力上書きToolStripMenuItem = new ToolStripMenuItem();
            this.ヘッダー出力名前をつけて保存ToolStripMenuItem = new ToolStripMenuItem();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.panel3 = new Panel();
            this.richTextBox1 = new RichTextBox();
            this.richTextBox2 = new RichTextBox();
            this.richTextBox3 = new RichTextBox();
            this.richTextBox4 = new RichTextBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.button4 = new Button();
            this.button5 = new Button();
            this.button6 = new Button();
            this.button7 = new Button();
            this.contextMenuStrip1 = new ContextMenuStrip( this.components );
            this.ロックToolStripMenuItem = new ToolStripMenuItem();
            this.ロック解除ToolStripMenuItem = new ToolStripMenuItem();
            this.追加ToolStripMenuItem = new ToolStripMenuItem();
            this.Resize += new EventHandler( this.Form1_Resize );
            this.KeyDown += new KeyEventHandler( this.Form1_KeyDown );
            this.DragDrop += new DragEventHandler( this.Form1_DragDrop );
            this.DragEnter += new DragEventHandler( this.Form1_DragEnter );
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.contextMenuStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            //
            // ファイルToolStripMenuItem
            //
            this.ファイルToolStripMenuItem.DropDownItems.AddRange( new ToolStripItem[] {
                this.開くToolStripMenuItem,
                this.上書き保存ToolStripMenuItem,
                this.名前を付けて保存ToolStripMenuItem,
                this.印刷用メモ帳出力ToolStripMenuItem } );
            this.ファイルToolStripMenuItem.Name = "ファイルToolStripMenuItem";
            this.ファイルToolStripMenuItem.Size = new Size( 68, 22 );
            this.ファイルToolStripMenuItem.Text = "ファイル";
            //
            // contextMenuStrip1
            //
            this.contextMenuStrip1.Items.AddRange( new ToolStripItem[] {
                this.ロックToolStripMenuItem,
                this.ロック解除ToolStripMenuItem,
                this.追加ToolStripMenuItem } );
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size( 137, 48 );
            //
            // 開くToolStripMenuItem
            //
            this.開くToolStripMenuItem.Name = "開くToolStripMenuItem";
            this.開くToolStripMenuItem.Size = new Size( 172, 22 );
            this.開くToolStripMenuItem.Text = "開く";
            this.開くToolStripMenuItem.Click += new EventHandler( this.開くToolStripMenuItem_Click );
            //
            // 上書き保存ToolStripMenuItem
            //
            this.上書き保存ToolStripMenuItem.Name = "上書き保存ToolStripMenuItem";
            this.上書き保存ToolStripMenuItem.Size = new Size( 172, 22 );
            this.上書き保存ToolStripMenuItem.Text = "上書き保存";
            this.上書き保存ToolStripMenuItem.Click += new EventHandler( this.上書き保存ToolStripMenuItem_Click );
            //
            // 名前を付けて保存ToolStripMenuItem
            //
            this.名前を付けて保存ToolStripMenuItem.Name = "名前を付けて保存ToolStripMenuItem";
            this.名前を付けて保存ToolStripMenuItem.Size = new Size( 172, 22 );
            this.名前を付けて保存ToolStripMenuItem.Text = "名前を付けて保存";
            this.名前を付けて保存ToolStripMenuItem.Click += new EventHandler( this.名前を付けて保存ToolStripMenuItem_Click );
            //
            // 印刷用メモ帳出力ToolStripMenuItem
            //
            this.印刷用メモ帳出力ToolStripMenuItem.Name = "印刷用メモ帳出力ToolStripMenuItem";
            this.印刷用メモ帳出力ToolStripMenuItem.Size = new Size( 172, 22 );
            this.印刷用メモ帳出力ToolStripMenuItem.Text = "印刷用メモ帳出力";
            this.印刷用メモ帳出力ToolStripMenuItem.Click += new EventHandler( this.印刷用メモ帳出力ToolStripMenuItem_Click );
            //
            // 項目数ToolStripMenuItem
            //
            this.項目数ToolStripMenuItem.DropDownItems.AddRange( new ToolStripItem[] {
                this.変更ToolStripMenuItem } );
            this.項目数ToolStripMenuItem.Name = "項目数ToolStripMenuItem";
            this.項目数ToolStripMenuItem.Size = new Size( 56, 22 );
            this.項目数ToolStripMenuItem.Text = "項目数";
            //
            // 変更ToolStripMenuItem
            //
            this.変更ToolStripMenuItem.Name = "変更ToolStripMenuItem";
            this.変更ToolStripMenuItem.Size = new Size( 100, 22 );
            this.変更ToolStripMenuItem.Text = "変更";
            this.変更ToolStripMenuItem.Click += new EventHandler( this.変更ToolStripMenuItem_Click );
            //
            // 出力ToolStripMenuItem
            //
            this.出力ToolStripMenuItem.DropDownItems.AddRange( new ToolStripItem[] {
                this.ヘッダー出力上書きToolStripMenuItem,
                this.バイナリ出力上書きToolStripMenuItem,
                this.バイナリ出力名前を付けて保存ToolStripMenuItem } );
            this.出力ToolStripMenuItem.Name = "出力ToolStripMenuItem";
            this.出力ToolStripMenuItem.Size = new Size( 44, 22 );
            this.出力ToolStripMenuItem.Text = "出力";
            //
            // ヘッダー出力上書きToolStripMenuItem
            //
            this.ヘッダー出力上書きToolStripMenuItem.Name = "ヘッダー出力上書きToolStripMenuItem";
            this.ヘッダー出力上書きToolStripMenuItem.Size = new Size( 148, 22 );
            this.ヘッダー出力上書きToolStripMenuItem.Text = "ヘッダーとクラス出力上書き";
            this.ヘッダー出力上書きToolStripMenuItem.Click += new EventHandler( this.ヘッダー出力上書きToolStripMenuItem_Click );
            //
            // ヘッダー出力名前をつけて保存ToolStripMenuItem
            //
            this.ヘッダー出力名前をつけて保存ToolStripMenuItem.Name = "ヘッダー出力名前をつけて保存ToolStripMenuItem";
            this.ヘッダー出力名前をつけて保存ToolStripMenuItem.Size = new Size( 148, 22 );
            this.ヘッダー出力名前をつけて保存ToolStripMenuItem.Text = "ヘッダー出力名前をつけて保存";
            this.ヘッダー出力名前をつけて保存ToolStripMenuItem.Click += new EventHandler( this.ヘッダー出力名前をつけて保存ToolStripMenuItem_Click );
            //
            // バイナリ出力上書きToolStripMenuItem
            //
            this.バイナリ出力上書きToolStripMenuItem.Name = "バイナリ出力上書きToolStripMenuItem";
            this.バイナリ出力上書きToolStripMenuItem.Size = new Size( 172, 22 );
            this.バイナリ出力上書きToolStripMenuItem.Text = "バイナリ出力上書き";
            this.バイナリ出力上書きToolStripMenuItem.Click += new EventHandler( this.バイナリ出力上書きToolStripMenuItem_Click );
            //
            // バイナリ出力名前を付けて保存ToolStripMenuItem
            //
            this.バイナリ出力名前を付けて保存ToolStripMenuItem.Name = "バイナリ出力名前を付けて保存ToolStripMenuItem";
            this.バイナリ出力名前を付けて保存ToolStripMenuItem.Size = new Size( 172, 22 );
            this.バイナリ出力名前を付けて保存ToolStripMenuItem.Text = "バイナリ出力名前を付けて保存";
            this.バイナリ出力名前を付けて保存ToolStripMenuItem.Click += new EventHandler( this.バイナリ出力名前を付けて保存ToolStripMenuItem_Click );
            //
            // menuStrip1
            //
            this.menuStrip1.Items.AddRange( new ToolStripItem[] {
                this.ファイルToolStripMenuItem,
                this.項目数ToolStripMenuItem,
                this.出力ToolStripMenuItem } );
            this.menuStrip1.Location = new Point( 0, 0 );
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size( 671, 26 );
            this.menuStrip1.Text = "menuStrip1";
            //
            // statusStrip1
            //
            this.statusStrip1.Items.AddRange( new ToolStripItem[] {
                this.toolStripStatusLabel1 } );
            this.statusStrip1.Location = new Point( 0, 274 );
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size( 684, 139 );
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            this.statusStrip1.UseWaitCursor = true;
            //
            // toolStripStatusLabel1
            //
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new Size( 18, 134 );
            this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
            //
            // button1
            //
            this.button1.Name = "button1";
            this.button1.TabIndex = 1;
            this.button1.Text = "初期化";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler( this.button1_Click );
            //
            // button2
            //
            this.button2.Name = "button2";
            this.button2.TabIndex = 2;
            this.button2.Text = "選択列へ挿入";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler( this.button2_Click );
            //
            // button3
            //
            this.button3.Name = "button3";
            this.button3.TabIndex = 3;
            this.button3.Text = "選択列の削除";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler( this.button3_Click );
            //
            // button4
            //
            this.button4.Name = "button4";
            this.button4.TabIndex = 4;
            this.button4.Text = "全ロック解除";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler( this.button4_Click );
            //
            // button5
            //
            this.button5.Name = "button5";
            this.button5.TabIndex = 5;
            this.button5.Text = "全ロック";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new EventHandler( this.button5_Click );
            //
            // button6
            //
            this.button6.Name = "button6";
            this.button6.TabIndex = 6;
            this.button6.Text = "選択行を左へ";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new EventHandler( this.button6_Click );
            //
            // button7
            //
            this.button7.Name = "button7";
            this.button7.TabIndex = 7;
            this.button7.Text = "選択行を右へ";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Click += new EventHandler( this.button7_Click );
            //
            // richTextBox1
            //
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.TabIndex = 8;
            this.richTextBox1.Text = "C:\\";
            //
            // richTextBox2
            //
            this.richTextBox2.Name = "richTextBox2";
            this.richTextBox2.TabIndex = 9;
            this.richTextBox2.Text = "C:\\";
            //
            // richTextBox3
            //
            this.richTextBox3.Name = "richTextBox3";
            this.richTextBox3.TabIndex = 10;
            this.richTextBox3.Text = "";
            this.richTextBox3.TextChanged += new EventHandler( this.richTextBox3_TextChanged );
            //
            // richTextBox4
            //
            this.richTextBox4.Name = "richTextBox4";
            this.richTextBox4.TabIndex = 11;
            this.richTextBox4.Text = "Sample";
            this.richTextBox4.Multiline = false;
            //
            // label1
            //
            this.label1.Name = "label1";
            this.label1.TabIndex = 12;
            this.label1.Text = "ClassBaseName";
            //
            // label2
            //
            this.label2.Name = "label2";
            this.label2.TabIndex = 13;
            this.label2.Text = "bdatファイル出力先";
            //
            // label3
            //
            this.label3.Name = "label3";
            this.label3.TabIndex = 14;
            this.label3.Text = "bbcdファイル出力先";
            //
            // panel1
            //
            this.panel1.BackColor = SystemColors.Desktop;
            this.panel1.Name = "panel1";
            //
            // panel2
            //
            this.panel2.BackColor = SystemColors.Desktop;
            this.panel2.Name = "panel2";
            //
            // panel3
            //
            this.panel3.BackColor = SystemColors.ControlDark;
            this.panel3.Name = "panel3";
            //
            // ロックToolStripMenuItem
            //
            this.ロックToolStripMenuItem.Name = "ロックToolStripMenuItem";
            this.ロックToolStripMenuItem.Size = new Size( 136, 22 );
            this.ロックToolStripMenuItem.Text = "ロック";
            this.ロックToolStripMenuItem.Click += new EventHandler( this.ロックToolStripMenuItem_Click );
            //
            // ロック解除ToolStripMenuItem
            //
            this.ロック解除ToolStripMenuItem.Name = "ロック解除ToolStripMenuItem";
            this.ロック解除ToolStripMenuItem.Size = new Size( 136, 22 );
            this.ロック解除ToolStripMenuItem.Text = "ロック解除";
            this.ロック解除ToolStripMenuItem.Click += new EventHandler( this.ロック解除ToolStripMenuItem_Click );
            //
            // 追加ToolStripMenuItem
            //
            this.追加ToolStripMenuItem.Name = "追加ToolStripMenuItem";
            this.追加ToolStripMenuItem.Size = new Size( 136, 22 );
            this.追加ToolStripMenuItem.Text = "追加";
            this.追加ToolStripMenuItem.Click += new EventHandler( this.追加ToolStripMenuItem_Click );
            //
            // contextMenuStrip1
            //
            this.contextMenuStrip1.Items.AddRange( new ToolStripItem[] {
                this.追加ToolStripMenuItem,
                this.ロックToolStripMenuItem,
                this.ロック解除ToolStripMenuItem } );
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size( 137, 48 );
            WindowResize( Size.Width, Size.Height );
            //
            // Form1
            //
            this.AutoScaleDimensions = new SizeF( 6F, 12F );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size( 700, 550 );
            this.Controls.Add( DataBox.GetInstance().GetnumericUpDown1() );
            this.Controls.Add( this.panel1 );
            this.Controls.Add( this.panel2 );
            this.Controls.Add( this.panel3 );
            this.Controls.Add( this.button1 );
            this.Controls.Add( this.button2 );
            this.Controls.Add( this.button3 );
            this.Controls.Add( this.button4 );
            this.Controls.Add( this.button5 );
            this.Controls.Add( this.button6 );
            this.Controls.Add( this.button7 );
            this.Controls.Add( this.richTextBox4 );
            this.Controls.Add( this.richTextBox3 );
            this.Controls.Add( this.label1 );
            this.Controls.Add( this.menuStrip1 );
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Text = "NotData";
            this.AllowDrop = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "NotData...";
            this.menuStrip1.ResumeLayout( false );
            this.menuStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout( false );
            this.statusStrip1.ResumeLayout( false );
            this.statusStrip1.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        #endregion

        #region ウインドウパーツイベント
        
        //======================================================================
        // clickイベント
        //======================================================================
        private void button1_Click( object sender, EventArgs e)
        {
            // Delegates to InitList, which passes 5 to DataBox.SetDataGrid.
            InitList();
        }

        private void 変更ToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // Passes this form to Label_Value and shows it without blocking.
            Label_Value l_V = new Label_Value( this );
            l_V.Show();
        }

        private void 上書き保存ToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // UwagakiBdat sets saveTypeFlag to 1 and either overwrites fileNameBdat or opens a
            // save dialog.
            UwagakiBdat();
        }

        private void 名前を付けて保存ToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // Clearing the path makes the overwrite handler open the save dialog.
            fileNameBdat = "";
            上書き保存ToolStripMenuItem_Click( sender, e );
        }

        private void 印刷用メモ帳出力ToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // Writes PrintData.txt in the current directory, replacing any earlier copy.
            string currentDir = System.Environment.CurrentDirectory;
            StreamWriter sw = new StreamWriter( Path.Combine( currentDir, "PrintData.txt" ) );
            sw.WriteLine( "======================================================================" );
            sw.WriteLine( "" );
            sw.WriteLine( "\t" + richTextBox4.Text.ToUpper() + " DATA" );
            sw.WriteLine( "" );
            sw.WriteLine( "======================================================================" );
            sw.WriteLine( "" );
            // One block per data column; column 0 holds item names and is skipped, and grid rows
            // 0, 1 and 2 are printed with the labels 項目名, 値の上限値 and 変数名.
            for( int i = 1; i < DataBox.GetInstance().Getdcount(); i++ )
            {
                sw.WriteLine( "----------------------------------------------------------------------" );
                sw.WriteLine( "項目名\u3000\u3000：" + DataBox.GetInstance().GetGridCharacter()[i, 0].Value );
                sw.WriteLine( "値の上限値：" + DataBox.GetInstance().GetGridCharacter()[i, 1].Value );
                sw.WriteLine( "変数名\u3000\u3000：" + DataBox.GetInstance().GetGridCharacter()[i, 2].Value );
                sw.WriteLine( "" );
                // Item rows start at grid row 3; each line pairs the item name from column 0 with
                // that item's value in column i, both read from the grid rather than from
                // ReportList.
                for ( int j = 0; j < ReportList.GetInstance().GetCount(); ++j )
                { 
                    sw.Write( DataBox.GetInstance().GetGridCharacter()[0, j + 3 ].Value + "\t" );
                    sw.Write( DataBox.GetInstance().GetGridCharacter()[i, j + 3 ].Value  );
                    sw.WriteLine( "" );
                }
                sw.WriteLine("");

            }
            sw.WriteLine( "----------------------------------------------------------------------" );
            sw.Close();

            MessageBox.Show( "印刷用メモ帳を出力しました" );
        }


        private void バイナリ出力上書きToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // UwagakiBbcd sets saveTypeFlag to 0 and either overwrites fileNameBbcd or opens a
            // save dialog.
            UwagakiBbcd();
        }

        private void バイナリ出力名前を付けて保存ToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // Clearing the path makes the overwrite handler open the save dialog.
            fileNameBbcd = "";
            バイナリ出力上書きToolStripMenuItem_Click( sender, e );
        }


        private void 開くToolStripMenuItem_Click( object sender, EventArgs e )
        {
            //OpenFileDialogクラスのインスタンスを作成
            OpenFileDialog ofd = null;
            // The filter offers .bdat files and all files; a cancelled dialog leaves everything
            // unchanged.
            ofd = new OpenFileDialog();
            

            // フィルターを設定する
            ofd.Filter = "BDAT形式(*.bdat)|*.bdat|すべてのファイル(*.*)|*.*";

            //ダイアログを表示する
            if (ofd.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // On a failed load the remembered file names and the title are not updated.
            if(!LoadFile( ofd.FileName ))
            {
                MessageBox.Show(
                    "ファイルの読み込みに失敗しました",
                    "CreateBullet",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
                return;
            }

            //選択されたファイル名
            fileNameBdat = ofd.FileName;
            // After a new bdat is loaded, the bbcd path and header name are reset so the next
            // exports ask again.
            fileNameBbcd = "";
            fileNameHeader = "";

            // The window title shows the loaded path.
            Text = fileNameBdat;
        }

		private void ヘッダー出力上書きToolStripMenuItem_Click( object sender, EventArgs e )
		{
			// Flag 2 makes the parameterless FileStriam take the header branch; both branches call
			// SaveHeaderFile and differ only in the message and where fileNameHeader is set.
			saveTypeFlag = 2;
			if( fileNameHeader.Equals( "" ) )
			{
				FileStriam();
			}
			else
			{
				if( !SaveHeaderFile() )
				{
					return;
				}
				// Records the class name so later header exports go straight to the overwrite
				// path.
				fileNameHeader = richTextBox4.Text;
				MessageBox.Show( "上書き保存しました" );
			}
		}

        private void ヘッダー出力名前をつけて保存ToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // Clearing the name sends the call through FileStriam, whose header branch needs no
            // dialog.
            fileNameHeader = "";
            ヘッダー出力上書きToolStripMenuItem_Click( sender, e );
        }

        private void button2_Click( object sender, EventArgs e )
        {
            int iSum, iIndex;

            // CurrentCellAddress.X is the column index; column 0 holds item names and can't be an
            // insert position.
            iIndex = DataBox.GetInstance().GetGridCharacter().CurrentCellAddress.X;
            if ( iIndex == 0 )
            {
                MessageBox.Show( "error! 2行目以降のセルを選択した状態で行ってください" );
            }
            else
            {
                // The grid and list are rebuilt with one extra column; with 4 columns and column 2
                // selected, they become 5 columns and Insert(2) opens the new column there.
                iSum    = DataBox.GetInstance().Getdcount();
                DataBox.GetInstance().Destroy();
                ReportList.GetInstance().Clear();

                DataBox.GetInstance().Create(iSum + 1);
                DataBox.GetInstance().InitializeComponent(iSum+1);

                ReportList.GetInstance().Init(iSum+1);
                ReportList.GetInstance().Insert( iIndex );

                DataBox.GetInstance().GetGridCharacter().Rows.Clear();
                UpdateList();
                // Keeps the selection on the inserted column, in title row 0.
                DataBox.GetInstance().GetGridCharacter().CurrentCell = DataBox.GetInstance().GetGridCharacter()[iIndex, 0];
            }
        }

        private void button3_Click( object sender, EventArgs e )
        {
            int iIndex;
            iIndex = DataBox.GetInstance().GetGridCharacter().CurrentCellAddress.X;
            if ( iIndex == 0 )
            {
                MessageBox.Show( "error! 2行目以降のセルを選択した状態で行ってください" );
            }
            else
            {
                int num = DataBox.GetInstance().Getdcount();

                // A count of 2 is the name column plus one data column, so deleting would leave no
                // data column.
                if( num <= 2 )
                {
                    MessageBox.Show( "error! 項目数を０にすることはできません" );
                    return;
                }

                // RemoveAt runs before DataBox.Destroy and ReportList.Clear, the reverse of the
                // order used for an insert.
                ReportList.GetInstance().RemoveAt( iIndex );

                DataBox.GetInstance().Destroy();

                DataBox.GetInstance().Create(num -1 );
                DataBox.GetInstance().InitializeComponent( num - 1 );

                ReportList.GetInstance().Clear();
                ReportList.GetInstance().Init( num - 1 );

                DataBox.GetInstance().GetGridCharacter().Rows.Clear();
                UpdateList();
                // When the last column was deleted the selection moves one left: with 5 columns
                // and column 4 deleted, the count becomes 4, 4 >= 4 holds, and column 3 is
                // selected.
                if( iIndex >= DataBox.GetInstance().Getdcount() )
                {
                    DataBox.GetInstance().GetGridCharacter().CurrentCell = DataBox.GetInstance().GetGridCharacter()[iIndex - 1, 0];
                }
                else
                {
                    DataBox.GetInstance().GetGridCharacter().CurrentCell = DataBox.GetInstance().GetGridCharacter()[iIndex, 0];
                }
            }
        }

        private void button4_Click( object sender, EventArgs e )
        {
            // Grid-wide recolouring done by DataBox.GridColorNormal.
            DataBox.GetInstance().GridColorNormal();
        }

        private void button5_Click( object sender, EventArgs e )
        {
            // Grid-wide recolouring done by DataBox.GridColorYellow.
            DataBox.GetInstance().GridColorYellow();
        }

        private void button6_Click( object sender, EventArgs e )
        {
            int iIndex;
            iIndex = DataBox.GetInstance().GetGridCharacter().CurrentCellAddress.X;
            if ( iIndex == 0 )
            {
                MessageBox.Show( "error! 2行目以降のセルを選択した状態で行ってください" );
            }
            else
            {
                int num = DataBox.GetInstance().Getdcount();
                // Moving needs at least two data columns besides the name column.
                if( num <= 2 )
                {
                    MessageBox.Show( "error! 項目数を２以上の時に行える操作です" );
                }
                else
                {
                    // The grid is redrawn only when Downer returns true, and the selection follows
                    // the moved column one to the left.
                    if( ReportList.GetInstance().Downer( iIndex ) )
                    {
                        DataBox.GetInstance().GetGridCharacter().Rows.Clear();
                        UpdateList();
                        DataBox.GetInstance().GetGridCharacter().CurrentCell = DataBox.GetInstance().GetGridCharacter()[iIndex - 1, 0];
                    }
                }
            }
        }

        private void button7_Click( object sender, EventArgs e )
        {
            int iIndex;
            iIndex = DataBox.GetInstance().GetGridCharacter().CurrentCellAddress.X;
            if ( iIndex == 0 )
            {
                MessageBox.Show( "error! 2行目以降のセルを選択した状態で行ってください" );
            }
            else
            {
                int num = DataBox.GetInstance().Getdcount();
                if( num <= 2 )
                {
                    MessageBox.Show( "error! 項目数を２以上の時に行える操作です" );
                }
                else
                {
                    // The grid is redrawn only when Upper returns true, and the selection follows
                    // the moved column one to the right.
                    if( ReportList.GetInstance().Upper( iIndex ) )
                    {
                        DataBox.GetInstance().GetGridCharacter().Rows.Clear();
                        UpdateList();
                        DataBox.GetInstance().GetGridCharacter().CurrentCell = DataBox.GetInstance().GetGridCharacter()[iIndex + 1, 0];
                    }
                }

            }
        }

        private void ロックToolStripMenuItem_Click( Object sender, EventArgs e )
        {
            // Y is the grid row and X the column; lock flags are addressed by row then column.
            int i  =   DataBox.GetInstance().GetGridCharacter().CurrentCellAddress.Y;
            int j  =   DataBox.GetInstance().GetGridCharacter().CurrentCellAddress.X;
            // Rows past the last item row are rejected: with 2 items rows 0 to 4 exist, so row 5
            // and beyond show the message.
            if ( i >= ReportList.GetInstance().GetCount() + 3 )
            {
                MessageBox.Show( "データが無い行はロック設定できません" );
                return;
            }

            // Rows 0 to 2 are title rows with their own lock table; row i from 3 up is item i - 3.
            if ( i < 3 )
            {
                ReportList.GetInstance().SetTitleLockString( "1", i, j );
            }
            else
            {
                ReportList.GetInstance().SetLockFlagAll( i - 3, j, "1" );
            }
            Color newColor = Color.LightYellow;
            // LightYellow is the same colour UpdateList paints for a "1" flag, so the display
            // matches a later redraw.
            DataBox.GetInstance().GetGridCharacter().CurrentCell.Style.BackColor = newColor;
            
        }
        private void ロック解除ToolStripMenuItem_Click( Object sender, EventArgs e )
        {
            int i  =   DataBox.GetInstance().GetGridCharacter().CurrentCellAddress.Y;
            int j  =   DataBox.GetInstance().GetGridCharacter().CurrentCellAddress.X;



            // Restores the alternating background: odd rows WhiteSmoke, even rows White.
            if( DataBox.GetInstance().GetGridCharacter().CurrentCellAddress.Y % 2 != 0 )
            {
                Color newColor2 = Color.WhiteSmoke;
                DataBox.GetInstance().GetGridCharacter().CurrentCell.Style.BackColor = newColor2;
            }
            else
            {
                Color newColor = Color.White;
                DataBox.GetInstance().GetGridCharacter().CurrentCell.Style.BackColor = newColor;
            }
            // The flag is reset to "0" after the colour change, using the same title/item split as
            // the lock handler.
            if ( i < 3 )
            {
                ReportList.GetInstance().SetTitleLockString( "0", i, j );
            }
            else
            {
                ReportList.GetInstance().SetLockFlagAll( i - 3, j, "0" );
            }
        }
        private void 追加ToolStripMenuItem_Click( Object sender, EventArgs e )
        {
            // The counter starts at 1, so the new name is "name" followed by the current item
            // count plus one; with 3 items it becomes "name4".
            int count = 1;
            foreach( ReportItem item  in ReportList.items )
            {
                count ++;
            }

            // 追加
            ReportList.GetInstance().SetName( Convert.ToString( "name" + count ) );
            // SetName then Add is the same order LoadFile uses to commit an item row.
            ReportList.GetInstance().Add();

            // Rows are cleared because UpdateList appends.
            DataBox.GetInstance().GetGridCharacter().Rows.Clear();
            UpdateList();

        }

        private void Form1_Resize( object sender, EventArgs e )
        {
            // ウィンドウを標準表示にした時
            if (WindowState == FormWindowState.Maximized)
            {
                // Maximized and normal states both relayout with the new size; the minimized state
                // skips the relayout.
                WindowResize( Size.Width, Size.Height);
            }
            // ウィンドウを最小化した時
            else if (WindowState == FormWindowState.Minimized)
            {
            }
            // ウィンドウが通常表示
            else if (WindowState == FormWindowState.Normal)
            {
                WindowResize( Size.Width, Size.Height);
            }
        }

        private void Form1_KeyDown( object sender, KeyEventArgs e )
        {
        }

        private void Form1_DragEnter( object sender, DragEventArgs e )
        {
            // ファイルのドロップのみ受け付ける
            if( e.Data.GetDataPresent( DataFormats.FileDrop ) )
            {
                // Only file drops get the Copy effect; other data keeps the default effect.
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void Form1_DragDrop( object sender, DragEventArgs e )
        {
            string []files = (string []) e.Data.GetData(DataFormats.FileDrop);
            // Only the first of the dropped files is loaded.
            string selectedFile = files[0];

            if(!LoadFile( selectedFile ))
            {
                MessageBox.Show(
                    "ファイルの読み込みに失敗しました",
                    "CreateBullet",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
                return;
            }
            // Unlike the open menu, a drop keeps the existing bbcd path and header name.
            fileNameBdat = selectedFile;
            Text = fileNameBdat;
        }

        private void richTextBox3_TextChanged( object sender, EventArgs e )
        {

        }

        #endregion

        #region データグリッドビュー関連

        /// @breif  データグリッドビューの初期化
        public void InitList()
        {
            // Passes 5 to DataBox.SetDataGrid.
            DataBox.GetInstance().SetDataGrid(5);
        }
        
        /// @breif  データグリッドビューの再描画
        public void UpdateList()
        {
            // Appends rows to the grid, so callers clear the existing rows first; grid row r is
            // title row r for r below 3 and item r - 3 after that.
            string str;

            #region タイトルの挿入
            Debug.WriteLine( "アップデートなう" );
            // Three title rows; every column, including column 0, comes from the title strings.
            for( int itemGyou2 = 0; itemGyou2 < 3; ++itemGyou2 )
            {
                Object[] addData = new Object[DataBox.GetInstance().Getdcount()];
                addData.Initialize();
                for( int i = 0; i < DataBox.GetInstance().Getdcount(); ++i )
                {
                    addData[i] =  ReportList.GetInstance().GetTitleString( itemGyou2, i );
                }
                DataBox.GetInstance().GetGridCharacter().Rows.Add( addData );
            }
            #endregion

            #region データの挿入
            for( int itemGyou = 0; itemGyou < ReportList.GetInstance().GetCount(); ++itemGyou )
            {
                Object[] addData = new Object[DataBox.GetInstance().Getdcount()];
                addData.Initialize();
                // Item rows put the item name in column 0 and the stored values in columns 1
                // onward.
                addData[0] =  ReportList.GetInstance().GetName(itemGyou);
                Debug.Write( (itemGyou + 4) + "行目 -> " + "NAME:" + addData[0] + " " );
                for( int i = 1; i < DataBox.GetInstance().Getdcount(); ++i )
                {
                    string sData = ReportList.GetInstance().GetAll(itemGyou,i);
                    Debug.Write( sData + " " );
                    addData[i] = sData;
                }
                Debug.WriteLine( "" );
                DataBox.GetInstance().GetGridCharacter().Rows.Add( addData );
            }
            #endregion

            #region ロックフラグからロック表示を設定
            // Walks every cell of the title and item rows to paint the locks and repair flag
            // values.
            for ( int itemGyou = 0; itemGyou < ( ReportList.GetInstance().GetCount() + 3 ); ++ itemGyou )
            {
                for( int i = 0; i < DataBox.GetInstance().Getdcount(); ++ i )
                {
                    str = "0";
                    if ( itemGyou < 3 )
                    {
                        str = ReportList.GetInstance().GetTitleLockString( itemGyou, i );
                        // Any flag other than "1" or "0" is rewritten to "0" in the list, but str
                        // keeps the old value, so only an exact "1" is painted.
                        if( str != "1" && str != "0" )
                        {
                            ReportList.GetInstance().SetTitleLockString( "0", itemGyou, i );
                        }
                    }
                    else
                    {
                        str = ReportList.GetInstance().GetLockFlagAll( itemGyou - 3, i );
                        if ( str != "1" && str != "0" )
                        {
                            ReportList.GetInstance().SetLockFlagAll( itemGyou - 3, i, "0" );
                        }
                    }
                    if ( str == "1" )
                    {
                        Color newColor = Color.LightYellow;
                        // Locked cells are painted LightYellow; unlocked cells keep the style the
                        // new rows got when added.
                        DataBox.GetInstance().GetGridCharacter()[i, itemGyou].Style.BackColor = newColor;
                    }
                }
            }
            #endregion

            // Reapplies the layout and the stored column widths after the rows change.
            WindowResize(Size.Width, Size.Height);
        }

        /// <summary>
        /// Lays out the controls from the given outer size and then applies each column's stored
        /// width to the grid.
        /// </summary>
        public bool WindowResize( int width, int height )
        {
            int i;

            // width - (width - 120) is simply 120, a fixed left edge; with width 700 the box is
            // 345 wide, and y = height - 95 keeps it a fixed distance from the bottom.
            richTextBox1.Location = new System.Drawing.Point( width - ( width - 120 ), height - 95 );
            richTextBox1.Size = new System.Drawing.Size( width - 355, 22 );

            richTextBox2.Location = new System.Drawing.Point( width - ( width - 120 ), height - 70 );
            richTextBox2.Size = new System.Drawing.Size( width - 355, 22 );

            richTextBox3.Location = new System.Drawing.Point( width - ( width - 11 ), height - 200 );
            richTextBox3.Size = new System.Drawing.Size( width - 38, 100 );

            // The class-name box and its label stay fixed near the top left, independent of the
            // window size.
            richTextBox4.Location = new System.Drawing.Point( width - ( width - 380 ), height - ( height - 3 ) );
            richTextBox4.Size = new System.Drawing.Size( width - ( width - 100 ), 22 );


            label1.Location = new System.Drawing.Point( width - ( width - 290 ), height - ( height - 8 ) );
            label1.Size = new System.Drawing.Size( 113, 12 );

            label2.Location = new System.Drawing.Point( width - ( width - 15 ), height - 90 );
            label2.Size = new System.Drawing.Size( 113, 12 );
            
            label3.Location = new System.Drawing.Point( width - ( width - 15 ), height - 65 );
            label3.Size = new System.Drawing.Size( 113, 12 );

            // button1 is measured from the right edge; button4 and button5 sit at the top right,
            // 120 and 225 pixels from the right.
            button1.Location = new System.Drawing.Point( width - 120, height - 95 );
            button1.Size = new System.Drawing.Size( 96, 46 );

            button2.Location = new System.Drawing.Point( width - ( width - 15 ), height - 95 );
            button2.Size = new System.Drawing.Size( 96, 46 );

            button3.Location = new System.Drawing.Point( width - ( width - 115 ), height - 95 );
            button3.Size = new System.Drawing.Size( 96, 46 );

            button4.Location = new System.Drawing.Point( width - 120, height - ( height - 2 ) );
            button4.Size = new System.Drawing.Size( 96, 22 );

            button5.Location = new System.Drawing.Point( width - 225, height - ( height - 2 ) );
            button5.Size = new System.Drawing.Size( 96, 22 );

            button6.Location = new System.Drawing.Point( width - ( width - 295 ), height - 95 );
            button6.Size = new System.Drawing.Size( 96, 46 );

            button7.Location = new System.Drawing.Point( width - ( width - 395), height - 95 );
            button7.Size = new System.Drawing.Size( 96, 46 );

            /// クライアントウィンドウ
            panel1.Location = new System.Drawing.Point( 152, 33 );
            // panel1 is a 3-pixel-wide vertical bar whose height follows the window.
            panel1.Size = new System.Drawing.Size( width - ( width - 3 ), height - 242 );

            panel2.Location = new System.Drawing.Point( 12, 110 );
            // panel2 is a 3-pixel-tall horizontal bar whose width follows the window.
            panel2.Size = new System.Drawing.Size( width - ( 41 ), 3 );

            panel3.Location = new System.Drawing.Point( 53, 50) ;
            panel3.Size = new System.Drawing.Size( 100, 60 ) ;

            // The grid gets the window size less fixed margins for the surrounding controls.
            DataBox.GetInstance().SizeChange( (width - 40), (height - 240) );
            
            for ( i = 0; i < DataBox.GetInstance().Getdcount(); ++i )
            {
                // Each stored width string must parse as an integer; Convert.ToInt32 throws
                // otherwise.
                int widthNum = Convert.ToInt32( ReportList.GetInstance().GetWidthString( i ) );
               
                DataBox.GetInstance().GetGridCharacter().Columns[i].Width = widthNum;
            }

            // The layout work has no failure path and returns true.
            return true;
        }
        #endregion

        #region ファイル関連

        /// <summary>
        /// Remembers the flag so a later parameterless call repeats the same export type; flags 0
        /// and 1 ask for a path, flag 2 writes the header files to the current directory.
        /// </summary>
        public void FileStriam(int flg)
        {
			SaveFileDialog sfd = null;
            saveTypeFlag = flg;



            //SaveFileDialogクラスのインスタンスを作成
            sfd = new SaveFileDialog();

            //[ファイルの種類]に表示される選択肢を指定する
            //指定しないとすべてのファイルが表示される
            if( saveTypeFlag == 0 )
            {
                // bbcd branch: on success the chosen path becomes the overwrite target, a failed
                // write shows an error and keeps the old path.
                sfd.Filter = "Bbcd形式(*.bbcd)|*.bbcd|すべてのファイル(*.*)|*.*";


                //ダイアログを表示する
                if (sfd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                if( !SaveBbcdFile( sfd.FileName ) )
                {
                    MessageBox.Show( "ファイルの書き込みに失敗しました" );
                    return;
                }
                fileNameBbcd = sfd.FileName;
            }
            else if ( saveTypeFlag == 1 )
            {
                // bdat branch: SaveBdatFile has no failure return, so the path is recorded once it
                // returns.
                sfd.Filter = "Bdat形式(*.bdat)|*.bdat|すべてのファイル(*.*)|*.*";


                //ダイアログを表示する
                if (sfd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                SaveBdatFile( sfd.FileName );
                fileNameBdat = sfd.FileName;
            }
            else if ( saveTypeFlag == 2 )
            {
                // Header branch: no dialog; an empty class name makes SaveHeaderFile return false,
                // which ends here without the success message.
                if( !SaveHeaderFile() )
                {
                    return;
                }
                fileNameHeader= richTextBox4.Text;
            }
            
            // Reached only by a branch that didn't return early.
            MessageBox.Show( "ファイルに書き込みました" );
        }
		public void FileStriam()
		{
			// Uses the flag last set by an overwrite handler or a previous call.
			FileStriam( saveTypeFlag );
		}

		public void UwagakiBdat()
		{
			// Flag 1 makes FileStriam take the bdat branch when no path is known yet.
			saveTypeFlag = 1;
			if( fileNameBdat.Equals( "" ) )
			{
				FileStriam();
			}
			else
			{
				// Overwrites the remembered path; the success message follows unless SaveBdatFile
				// throws.
				SaveBdatFile( fileNameBdat );
				MessageBox.Show( "上書き保存しました" );
			}
		}
        public void UwagakiBbcd()
        {
            // Flag 0 makes FileStriam take the bbcd branch when no path is known yet.
            saveTypeFlag = 0;
			if ( fileNameBbcd.Equals( "" ) )
			{
				FileStriam();
			}
			else
			{
				// A false result means a value couldn't be converted; the message is shown and the
				// remembered path is kept.
				if( !SaveBbcdFile( fileNameBbcd ) )
				{
					MessageBox.Show( "ファイルの書き込みに失敗しました" );
					return;
				}
				MessageBox.Show( "上書き保存しました" );
			}
		}

		#endregion
    }
}
