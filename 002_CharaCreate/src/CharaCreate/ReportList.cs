/*
 * Keeps one shared table of report rows, plus header data for each column: three title strings,
 * three lock flags, three comment strings and a width string. Rows are ReportItem objects. The row
 * being edited sits in item until Add appends it to the static items list and starts a fresh row.
 * A change in column count goes through Clear and then Init: Clear records the row and column
 * counts and copies every row into itemsprv, and Init rebuilds items from that copy, keeping old
 * columns and filling new ones with defaults. RemoveAt, Insert, Upper and Downer move header
 * entries and every row's cells together, so a column keeps its header.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CharaCreate
{
    /// <summary>
    /// Disposing drops all header arrays and rows and sets the static instance to null, so
    /// GetInstance returns null until Create runs again.
    /// </summary>
    class ReportList : IDisposable
    {
        /// <summary>
        /// Set by Create and cleared by ReleaseData; GetInstance returns it.
        /// </summary>
        private static ReportList instance;
        /// <summary>
        /// The three title rows are static and shared by every ReportList object, while the lock,
        /// comment and width arrays below belong to one object.
        /// </summary>
        private static String[] str1;
        private static String[] str2;
        private static String[] str3;
        /// <summary>
        /// Lock flags per title row and column, kept as strings; Init and Insert fill new entries
        /// with "0".
        /// </summary>
        private String[] lockflg1;
        private String[] lockflg2;
        private String[] lockflg3;
        /// <summary>
        /// Comments per title row and column; the first Init fills them with "", while growing in
        /// Init and Insert use "0".
        /// </summary>
        private String[] comment1;
        private String[] comment2;
        private String[] comment3;
        /// <summary>
        /// Width of each column as a string; every path that creates an entry uses "100".
        /// </summary>
        private String[] datawidth;
        /// <summary>
        /// Column count passed to the last Init, returned by GetItemVal.
        /// </summary>
        private int itemval;    //リストデータ数
        /// <summary>
        /// Static, so the constructor's reset to null also drops the list for any other ReportList
        /// object.
        /// </summary>
        public static List<ReportItem> items;
        /// <summary>
        /// Copy of the rows made by Clear; Init reads it when loop is above zero to rebuild items.
        /// </summary>
        public static List<ReportItem> itemsprv;

        /// <summary>
        /// Current row: Set, SetName, SetLockFlag and SetCommentFlag write it, and Add appends it
        /// to items.
        /// </summary>
        public ReportItem item;
        
        /// <summary>
        /// Row count recorded by Clear; Init(int) passes it as loop, so that many rows are restored
        /// from itemsprv.
        /// </summary>
        public int loopptr;
        /// <summary>
        /// Column count recorded by Clear from the current row; zero means the header arrays have
        /// not been built, so Init builds them fresh.
        /// </summary>
        public int valueptr;

        public ReportList()
        {
            items = null;
            itemsprv = null;

            loopptr = 0;
            valueptr = 0;
        }

        /// <summary>
        /// Stores a new object as the shared instance; the constructor nulls the static row lists.
        /// </summary>
        public static void Create()
        {
            ReportList.instance = new ReportList();
        }

        /// <summary>
        /// Starts an empty items list and a new current row sized itemValue, then builds or grows
        /// the header arrays and refills items. Growing happens only when itemValue exceeds
        /// valueptr; a smaller or equal itemValue leaves the arrays at their old length. Call Clear
        /// first when rows must survive, because this method replaces items.
        /// </summary>
        public void Init(int itemValue,int loop)
        {
            System.Diagnostics.Debug.WriteLine("リスト作成");
            items = new List<ReportItem>();
            item = new ReportItem(itemValue);

            /*wiを宣言する場合*/
            if (valueptr == 0)
            {
                str1 = new String[itemValue];
                str2 = new String[itemValue];
                str3 = new String[itemValue];

                lockflg1 = new String[itemValue];
                lockflg2 = new String[itemValue];
                lockflg3 = new String[itemValue];

                comment1 = new String[itemValue];
                comment2 = new String[itemValue];
                comment3 = new String[itemValue];

                datawidth = new String[itemValue];

                // Worked case: K = 2 gives titles "Param2", "0-20" and "m_box2", lock flags "0",
                // empty comments and width "100".
                for (int K = 0; K < itemValue; K++)
                {
                    // Column 0 gets empty titles, unlike every other column.
                    if (K == 0)
                    {//最初だけする
                        str1[0] = "";
                        str2[0] = "";
                        str3[0] = "";
                    }
                    else
                    {
                        str1[K] = "Param" + Convert.ToString(K);
                        str2[K] = "0-" + Convert.ToString(K) + "0";
                        str3[K] = "m_box" + Convert.ToString(K);
                    }

                    lockflg1[K] = "0";
                    lockflg2[K] = "0";
                    lockflg3[K] = "0";

                    comment1[K] = "";
                    comment2[K] = "";
                    comment3[K] = "";

                    SetWidthString("100", K);
                }
            }
            else//精錬する場合
            {
                // Worked case: valueptr 3 and itemValue 5 give incint 2, so entries 0 to 2 are
                // copied into new arrays of length 5 and entries 3 and 4 get "Param3"/"Param4",
                // "0-30"/"0-40" and "m_box3"/"m_box4".
                int incint = itemValue - valueptr;
                if (incint > 0)
                {
                    //コピー用変数
                    string[] old1 = new String[valueptr];
                    string[] old2 = new String[valueptr];
                    string[] old3 = new String[valueptr];

                    //退避
                    for (int j = 0; j < valueptr; j++)
                    {
                        old1[j] = str1[j];
                        old2[j] = str2[j];
                        old3[j] = str3[j];
                    }

                    //再生成
                    str1 = new String[itemValue];
                    str2 = new String[itemValue];
                    str3 = new String[itemValue];

                    //書き戻し
                    for (int j = 0; j < valueptr; j++)
                    {
                        str1[j] = old1[j];
                        str2[j] = old2[j];
                        str3[j] = old3[j];
                    }

                    //増えた分を初期化
                    for (int j = valueptr; j < itemValue; j++)
                    {
                        str1[j] = "Param" + Convert.ToString(j);
                        str2[j] = "0-" + Convert.ToString(j) + "0";
                        str3[j] = "m_box" + Convert.ToString(j);
                    }

                    old1 = null;
                    old2 = null;
                    old3 = null;
                    //コピー用変数
                    string[] flgold1 = new String[valueptr];
                    string[] flgold2 = new String[valueptr];
                    string[] flgold3 = new String[valueptr];

                    //退避
                    for (int j = 0; j < valueptr; j++)
                    {
                        flgold1[j] = lockflg1[j];
                        flgold2[j] = lockflg2[j];
                        flgold3[j] = lockflg3[j];
                    }

                    //再生成
                    lockflg1 = new String[itemValue];
                    lockflg2 = new String[itemValue];
                    lockflg3 = new String[itemValue];

                    //書き戻し
                    for (int j = 0; j < valueptr; j++)
                    {
                        lockflg1[j] = flgold1[j];
                        lockflg2[j] = flgold2[j];
                        lockflg3[j] = flgold3[j];
                    }

                    //増えた分を初期化
                    for (int j = valueptr; j < itemValue; j++)
                    {
                        lockflg1[j] = "0";
                        lockflg2[j] = "0";
                        lockflg3[j] = "0";
                    }

                    flgold1 = null;
                    flgold2 = null;
                    flgold3 = null;

                    //コピー用変数
                    string[] commold1 = new String[valueptr];
                    string[] commold2 = new String[valueptr];
                    string[] commold3 = new String[valueptr];

                    //退避
                    for (int j = 0; j < valueptr; j++)
                    {
                        commold1[j] = comment1[j];
                        commold2[j] = comment2[j];
                        commold3[j] = comment3[j];
                    }

                    //再生成
                    comment1 = new String[itemValue];
                    comment2 = new String[itemValue];
                    comment3 = new String[itemValue];

                    //書き戻し
                    for (int j = 0; j < valueptr; j++)
                    {
                        comment1[j] = commold1[j];
                        comment2[j] = commold2[j];
                        comment3[j] = commold3[j];
                    }

                    //増えた分を初期化
                    for (int j = valueptr; j < itemValue; j++)
                    {
                        comment1[j] = "0";
                        comment2[j] = "0";
                        comment3[j] = "0";
                    }

                    commold1 = null;
                    commold2 = null;
                    commold3 = null;

                    //コピー用変数
                    string[] widthold = new String[valueptr];

                    //退避
                    for (int j = 0; j < valueptr; j++)
                    {
                        widthold[j] = datawidth[j];
                    }

                    //再生成
                    datawidth = new String[itemValue];

                    //書き戻し
                    for (int j = 0; j < valueptr; j++)
                    {
                        // Old widths go back through SetWidthString into the new, longer array.
                        SetWidthString(widthold[j], j);
                    }

                    //増えた分を初期化
                    for (int j = valueptr; j < itemValue; j++)
                    {
                        SetWidthString("100", j);
                    }
                    widthold = null;
                }
            }

            //データセット
            if (loop == 0)
            {
                SetName("NotData...");
                for (int K = 0; K < itemValue; K++)
                {
                    Set(K, "0");
                }
            }
            else
            {
                for (int i = 0; i < loop; i++)
                {
                    // If columns shrank, for example valueptr 5 and itemValue 3, only 3 columns
                    // are copied. valueptr itself becomes 3 and keeps that value for later calls.
                    if (valueptr > itemValue)
                    { //要素数が生成時より増えた場合は、初期化時の要素数にあわせる
                        valueptr = itemValue;
                    }
                    // Needs itemsprv to hold at least loop rows; loop comes from loopptr, which
                    // Clear sets to the number of rows it copies.
                    SetName(itemsprv[i].GetName());
                    for (int j = 0; j < valueptr; j++)
                    {
                        Set(j, itemsprv[i].GetNum(j, valueptr), valueptr);
                        SetLockFlag(j, itemsprv[i].GetLockFlag(j, valueptr), valueptr);
                        SetCommentFlag(j, itemsprv[i].GetCommentFlag(j, valueptr), valueptr);
                    }
                    // Appends the rebuilt row; Add also creates the next current row sized by
                    // DataBox.GetInstance().Getdcount().
                    Add();
                }
            }

            itemval = itemValue;
        }

        /// <summary>
        /// Restores as many rows as the last Clear recorded, or none before any Clear.
        /// </summary>
        public void Init(int itemValue)
        {
            Init(itemValue, this.loopptr);
        }

        /// <summary>
        /// max is passed through to the current row's SetNum together with the index.
        /// </summary>
        public void Set(int index, String value, int max)
        {
            item.SetNum(index, value, max);
        }
        /// <summary>
        /// Uses the count from DataBox.GetInstance().Getdcount() as max.
        /// </summary>
        public void Set(int index, String value)
        {
            Set(index, value, DataBox.GetInstance().Getdcount());
        }

        /// <summary>
        /// Writes straight into a stored row; rowindex must be below GetCount.
        /// </summary>
        public void SetAll(int rowindex,int colindex, String value)
        {
            items[rowindex].SetNum(colindex, value);
        }

        public void SetName(String Name)
        {
            item.SetName(Name);
        }

        public void SetNameAll(int rowindex, String Name)
        {
            items[rowindex].SetName(Name);
        }

        public void SetLockFlag(int index, String value,int max)
        {
            item.SetLockFlag(index, value, max);
        }

        public void SetLockFlagAll(int row, int col, String value)
        {
            items[row].SetLockFlag(col, value);
        }

        public void SetCommentFlag(int index, String value, int max)
        {
            item.SetCommentFlag(index, value, max);
        }

        public void SetCommentFlagAll(int row, int col, String value)
        {
            items[row].SetCommentFlag(col, value);
        }

        /// <summary>
        /// Records row and column counts in loopptr and valueptr, copies every row into a fresh
        /// itemsprv, then disposes the rows and empties items. Needs item to be set, so Init must
        /// have run; afterwards GetCount is 0 until Init refills items.
        /// </summary>
        public void Clear()
        {
            loopptr = items.Count;
            valueptr = item.GetSize();
            //値の退避//
            int cnt = 0;

            if (itemsprv != null)
            {
                itemsprv.Clear();
                itemsprv = null;
            }

            itemsprv = new List<ReportItem>();
            foreach (ReportItem data in items)
            {
                // This local item hides the field; each copy first gets "NotData..." and zeros,
                // then the source row's values overwrite them.
                ReportItem item = new ReportItem(valueptr);
                item.SetName("NotData...");

                for (int i = 0; i < valueptr; i++)
                {
                    item.SetNum(i, "0", valueptr);
                }
                itemsprv.Add(item);

                itemsprv[cnt].SetName(data.GetName());

                for (int i = 0; i < valueptr; i++)
                {
                    // Copies only the first valueptr columns, valueptr being the size of the
                    // current row, not of each stored row.
                    itemsprv[cnt].SetNum(i, data.GetNum(i), valueptr);
                    itemsprv[cnt].SetLockFlag(i, data.GetLockFlag(i), valueptr);
                    itemsprv[cnt].SetCommentFlag(i, data.GetCommentFlag(i), valueptr);
                }
                cnt++;
            }

            // Rows are disposed only after all of them are copied, since the copy reads their
            // values.
            foreach (ReportItem data in items)
            {
                data.Dispose();
            }

            System.Diagnostics.Debug.WriteLine("リスト開放");
            items.Clear();
        }
        public String GetName(int rowindex)
        {
            return items[rowindex].GetName();
        }
        public String GetName()
        {
            return item.GetName();
        }
        public String Get(int index)
        {
            return item.GetNum(index);
        }

        public String GetAll(int rowindex,int colindex)
        {
            return items[rowindex].GetNum(colindex);
        }

        public String GetLockFlag(int index)
        {
            return item.GetLockFlag(index);
        }

        public String GetLockFlagAll(int rowindex,int colindex)
        {
            return items[rowindex].GetLockFlag(colindex);
        }

        public String GetCommentFlag(int index)
        {
            return item.GetCommentFlag(index);
        }

        public String GetCommentFlagAll(int rowindex, int colindex)
        {
            return items[rowindex].GetCommentFlag(colindex);
        }

        public static ReportList GetInstance() 
        {
            return instance;
        }

        /// <summary>
        /// Rows 0 to 2 select str1 to str3; any other row returns "" and col must be within the
        /// array length.
        /// </summary>
        public String GetTitleString(int row,int col)
        {
            if (row == 0)
            {
                return str1[col];
            }else if (row == 1)
            {
                return str2[col];
            }else if(row == 2)
            {
                return str3[col];
            }
            return "";

        }

        /// <summary>
        /// Rows outside 0 to 2 are ignored without error.
        /// </summary>
        public void SetTitleString(String str, int row, int col)
        {
            if (row == 0)
            {
                str1[col] = str;
            }
            else if (row == 1)
            {
                str2[col] = str;
            }
            else if (row == 2)
            {
                str3[col] = str;
            }
        }

        /// <summary>
        /// Returns "-1" for a row outside 0 to 2, unlike GetTitleString, which returns "".
        /// </summary>
        public String GetTitleLockString(int row, int col)
        {
            if (row == 0)
            {
                return lockflg1[col];
            }
            else if (row == 1)
            {
                return lockflg2[col];
            }
            else if (row == 2)
            {
                return lockflg3[col];
            }
            return "-1";

        }

        public void SetTitleLockString(String str, int row, int col)
        {
            if (row == 0)
            {
                lockflg1[col] = str;
            }
            else if (row == 1)
            {
                lockflg2[col] = str;
            }
            else if (row == 2)
            {
                lockflg3[col] = str;
            }
        }

        /// <summary>
        /// Returns "-1" for a row outside 0 to 2.
        /// </summary>
        public String GetTitleCommentString(int row, int col)
        {
            if (row == 0)
            {
                return comment1[col];
            }
            else if (row == 1)
            {
                return comment2[col];
            }
            else if (row == 2)
            {
                return comment3[col];
            }
            return "-1";

        }

        public void SetTitleCommentString(String str, int row, int col)
        {
            if (row == 0)
            {
                comment1[col] = str;
            }
            else if (row == 1)
            {
                comment2[col] = str;
            }
            else if (row == 2)
            {
                comment3[col] = str;
            }
        }

        /// <summary>
        /// col must be below the length Init gave datawidth.
        /// </summary>
        public void SetWidthString(String str, int col)
        {
            datawidth[col] = str;
        }

        public String GetWidthString(int col)
        {
            String buf = null;
            buf=datawidth[col];
            return buf;
        }


        /// <summary>
        /// Appends the current row object itself, logs all rows, then makes a new current row sized
        /// by DataBox.GetInstance().Getdcount() with "NotData..." and "0" values. It also writes
        /// "100" to every width entry up to that count.
        /// </summary>
        public void Add()
        {
            items.Add(item);
            debugStr();
            item = new ReportItem(DataBox.GetInstance().Getdcount());
            SetName("NotData...");
            for (int i = 0; i < DataBox.GetInstance().Getdcount(); i++)
            {
                Set(i,"0");
            }

            for (int i = 0; i < DataBox.GetInstance().Getdcount(); i++)
            {
                SetWidthString("100", i);
            }
        }

        /// <summary>
        /// Removes the object held in item from items; List.Remove returns false when it is absent,
        /// and the result is dropped.
        /// </summary>
        public void Remove()
        {
            items.Remove(item);
        }

        /// <summary>
        /// Shifts column entries left over the removed index. Worked case: count 5 and index 2 move
        /// entries 3 and 4 into 2 and 3, and entry 4 keeps its old value.
        /// </summary>
        public void RemoveAt(int index)
        {
            System.Diagnostics.Debug.WriteLine("リスト消し" + index);
            for (int i = index; i < DataBox.GetInstance().Getdcount()-1; i++)
            {
                str1[i] = str1[i + 1];
                str2[i] = str2[i + 1];
                str3[i] = str3[i + 1];
                lockflg1[i] = lockflg1[i + 1];
                lockflg2[i] = lockflg2[i + 1];
                lockflg3[i] = lockflg3[i + 1];
                comment1[i] = comment1[i + 1];
                comment2[i] = comment2[i + 1];
                comment3[i] = comment3[i + 1];
                datawidth[i] = datawidth[i + 1];
            }
            String textvalue=null;
            // The same left shift is done on each row's cells, lock flags and comment flags, so
            // data stays under its header.
            for (int i = 0; i < GetCount(); i++)
            {
                for (int j = index; j < DataBox.GetInstance().Getdcount()-1; j++)
                {
                    textvalue=GetAll(i, j + 1);
                    SetAll(i, j, textvalue);
                    textvalue="";
                    SetLockFlagAll(i, j, GetLockFlagAll(i, j + 1));
                    SetCommentFlagAll(i, j, GetCommentFlagAll(i, j + 1));
                }
            }
        }

        /// <summary>
        /// Shifts column entries right to open a slot at index. Worked case: count 5 and index 1
        /// move 3 to 4, 2 to 3 and 1 to 2, so the old last entry is lost; the slot is then reset.
        /// </summary>
        public void Insert(int index)
        {
            System.Diagnostics.Debug.WriteLine("リストずらし" + index);
            for (int i = DataBox.GetInstance().Getdcount()-1; i > index; i--)
            {
                str1[i] = str1[i-1];
                str2[i] = str2[i-1];
                str3[i] = str3[i-1];
                lockflg1[i] = lockflg1[i - 1];
                lockflg2[i] = lockflg2[i - 1];
                lockflg3[i] = lockflg3[i - 1];
                comment1[i] = comment1[i - 1];
                comment2[i] = comment2[i - 1];
                comment3[i] = comment3[i - 1];
                datawidth[i] = datawidth[i - 1];
            }
            String textvalue=null;
            for (int i = 0; i < GetCount(); i++)
            {
                // Going from the top down keeps each value from being overwritten before it is
                // copied.
                for (int j = DataBox.GetInstance().Getdcount()-1; j >= index+1; j--)
                {
                    textvalue=GetAll(i, j-1);
                    SetAll(i, j, textvalue);
                    textvalue="";
                    SetLockFlagAll(i, j, GetLockFlagAll(i, j - 1));
                    SetCommentFlagAll(i, j, GetCommentFlagAll(i, j - 1));
                }
                // The opened cell in every row becomes "0", with lock and comment flags "0".
                SetAll(i, index, "0");
                SetLockFlagAll(i, index, "0");
                SetCommentFlagAll(i, index, "0");
            }
            // Header defaults for the new column carry no number suffix, unlike the names Init
            // builds.
            str1[index] = "Param";
            str2[index] = "0-0";
            str3[index] = "m_box";
            lockflg1[index] = "0";
            lockflg2[index] = "0";
            lockflg3[index] = "0";
            comment1[index] = "0";
            comment2[index] = "0";
            comment3[index] = "0";
            datawidth[index] = "100";
        }
        
        /// <summary>
        /// Returns the static list itself, so changes by the caller affect the table directly.
        /// </summary>
        public List<ReportItem> Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Number of stored rows, not counting the current row.
        /// </summary>
        public int GetCount()
        {
                int ret = items.Count;
                return ret;
        }

        /// <summary>
        /// Returns the itemValue of the last Init.
        /// </summary>
        public int GetItemVal()
        {
            return itemval;
        }

        /// <summary>
        /// Writes each stored row's name and values, up to the count from
        /// DataBox.GetInstance().Getdcount(), to the debug output.
        /// </summary>
        public void debugStr()
        {
            foreach (ReportItem item in items)
            {
                System.Diagnostics.Debug.WriteLine(item.GetName() + ": ");
                for (int i = 0; i < DataBox.GetInstance().Getdcount(); i++)
                {
                    System.Diagnostics.Debug.Write(item.GetNum(i) + " ");
                }
                System.Diagnostics.Debug.WriteLine("");
            }
            System.Diagnostics.Debug.WriteLine("----------------------------------------");
        }

        #region 直接に変数をいじる場合の関数

        /// <summary>
        /// Swaps column X with X + 1 in the headers and every row. X at or beyond count - 1 shows a
        /// message and returns false; with count 5, X = 4 is refused and X = 3 swaps columns 3 and
        /// 4.
        /// </summary>
        public bool Upper(int X)
        {
            System.Diagnostics.Debug.WriteLine("右へ" + X);
            if (X >= DataBox.GetInstance().Getdcount() - 1)
            {
                MessageBox.Show("error!!これ以上は右へ移動できません");
                return false;
            }

            //列タイトルは一度だけ移動
            {
                //列タイトル文字の移動
                String buffer = str1[X];
                str1[X] = str1[X + 1];
                str1[X + 1] = buffer;

                buffer = str2[X];
                str2[X] = str2[X + 1];
                str2[X + 1] = buffer;

                buffer = str3[X];
                str3[X] = str3[X + 1];
                str3[X + 1] = buffer;

                //列タイトルロック情報の移動
                String lockflg = lockflg1[X];
                lockflg1[X] = lockflg1[X + 1];
                lockflg1[X + 1] = lockflg;

                lockflg = lockflg2[X];
                lockflg2[X] = lockflg2[X + 1];
                lockflg2[X + 1] = lockflg;

                lockflg = lockflg3[X];
                lockflg3[X] = lockflg3[X + 1];
                lockflg3[X + 1] = lockflg;

                //列タイトルコメント情報の移動
                String comm = comment1[X];
                comment1[X] = comment1[X + 1];
                comment1[X + 1] = comm;

                comm = comment2[X];
                comment2[X] = comment2[X + 1];
                comment2[X + 1] = comm;

                comm = comment3[X];
                comment3[X] = comment3[X + 1];
                comment3[X + 1] = comm;

                // The width swap goes through GetInstance, so it acts on the shared instance
                // rather than on this object.
                String w = GetInstance().GetWidthString(X + 1);
                GetInstance().SetWidthString(GetInstance().GetWidthString(X), X + 1);
                GetInstance().SetWidthString(w,X);
            }
            // Each row's cell, lock flag and comment flag are swapped as well, so data moves with
            // its header.
            for (int i = 0; i < GetCount(); i++)
            {
                //データを移動
                String sbuffer = GetAll(i, X);
                SetAll(i, X, GetAll(i, X + 1));
                SetAll(i, X + 1, sbuffer);
                sbuffer = "";

                //データロック情報の移動
                String flg = GetLockFlagAll(i, X);
                SetLockFlagAll(i, X, GetLockFlagAll(i, (X + 1)));
                SetLockFlagAll(i, (X + 1), flg);

                //データコメント情報の移動
                flg = GetCommentFlagAll(i, X);
                SetCommentFlagAll(i, X, GetCommentFlagAll(i, (X + 1)));
                SetCommentFlagAll(i, (X + 1), flg);
            }

            return true;
        }

        /// <summary>
        /// Swaps column X with X - 1. X of 1 or less shows a message and returns false, so Downer
        /// never moves anything into column 0; X = 2 swaps columns 1 and 2.
        /// </summary>
        public bool Downer(int X)
        {
            System.Diagnostics.Debug.WriteLine("左へ" + X);
            if (X <= 1)
            {
                MessageBox.Show("error!!これ以上は左へ移動できません");
                return false;
            }

            //列タイトルは一度だけ移動
            {
                //列タイトル文字の移動
                String buffer = str1[X - 1];
                str1[X - 1] = str1[X];
                str1[X] = buffer;

                buffer = str2[X - 1];
                str2[X - 1] = str2[X];
                str2[X] = buffer;

                buffer = str3[X - 1];
                str3[X - 1] = str3[X];
                str3[X] = buffer;

                //列タイトルロック情報の移動
                String lockflg = lockflg1[X - 1];
                lockflg1[X - 1] = lockflg1[X];
                lockflg1[X] = lockflg;

                lockflg = lockflg2[X - 1];
                lockflg2[X - 1] = lockflg2[X];
                lockflg2[X] = lockflg;

                lockflg = lockflg3[X - 1];
                lockflg3[X - 1] = lockflg3[X];
                lockflg3[X] = lockflg;

                //列タイトルコメント情報の移動
                String comm = comment1[X - 1];
                comment1[X - 1] = comment1[X];
                comment1[X] = comm;

                comm = comment2[X - 1];
                comment2[X - 1] = comment2[X];
                comment2[X] = comm;

                comm = comment3[X - 1];
                comment3[X - 1] = comment3[X];
                comment3[X] = comm;

                // Like Upper, the width swap goes through the shared instance from GetInstance.
                String w = GetInstance().GetWidthString(X - 1);
                GetInstance().SetWidthString(GetInstance().GetWidthString(X), X - 1);
                GetInstance().SetWidthString(w, X);
            }
            // Row cells, lock flags and comment flags are swapped in the same way as the headers.
            for (int i = 0; i < GetCount(); i++)
            {
                //データを移動
                String sbuffer = GetAll(i, X - 1);
                SetAll(i, X - 1, GetAll(i, X));
                SetAll(i, X, sbuffer);
                sbuffer = "";

                //データロック情報の移動
                String flg = GetLockFlagAll(i, X - 1);
                SetLockFlagAll(i, X - 1, GetLockFlagAll(i, X));
                SetLockFlagAll(i, (X), flg);

                //データコメント情報の移動
                flg = GetCommentFlagAll(i, X - 1);
                SetCommentFlagAll(i, X - 1, GetCommentFlagAll(i, (X)));
                SetCommentFlagAll(i, (X), flg);
            }

            return true;
        }
        #endregion

        #region IDisposable メンバ

        /// <summary>
        /// Calls Clear first when items exist, which disposes the stored rows; the copy it makes in
        /// itemsprv is then dropped. Also sets the static instance to null.
        /// </summary>
        private void ReleaseData()
        {
            if (items != null)
            {
                Clear();
            }
            ReportList.instance = null;

            str1 = null;
            str2 = null;
            str3 = null;

            lockflg1 = null;
            lockflg2 = null;
            lockflg3 = null;

            comment1 = null;
            comment2 = null;
            comment3 = null;

            itemsprv = null;
            // item is null until Init has run, so Dispose is only called on it when set.
            if (item != null)   //Init前は無い
            {
                item.Dispose();
            }
            item = null;

            datawidth = null;
            items = null;
        }

        /// <summary>
        /// Data is released only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseData();
            }
        }
        /// <summary>
        /// Releases everything and tells the garbage collector to skip finalization of this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
