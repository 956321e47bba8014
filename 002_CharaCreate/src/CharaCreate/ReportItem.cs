/*
 * Holds one named record made of three parallel string arrays (values, lock flags and comment
 * flags) whose length is fixed at construction, with each entry starting as "0". Each setter and
 * getter checks the index against a bound, which is either passed by the caller or, in the
 * one-argument overloads, the array size. When the index is at or above that bound, a message box
 * is shown and the array is not touched. Dispose releases the arrays, so init must run again
 * before any accessor is used.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace CharaCreate
{
	//ReportItemの生成
	//2009/9/9
    class ReportItem:IDisposable
    {
        public string name;
        /// <summary>
        /// num, lockflg and comment always have the same length, size, and index i in each of them
        /// describes the same entry.
        /// </summary>
        public string[] num;
        public int size;
        public string[] lockflg;
        public string[] comment;

        /// <summary>
        /// size is stored before init because init allocates all three arrays with that length. A
        /// size of 0 gives empty arrays, and every index then fails the bound check.
        /// </summary>
        public ReportItem(int index)
        {
            size = index;
            init();
            System.Diagnostics.Debug.WriteLine(index+ "データ作成");
        }
        void Deinitialize()
        {
            num = null;
            lockflg = null;
            comment = null;

            System.Diagnostics.Debug.WriteLine(size+ "データ開放");
        }
        /// <summary>
        /// Calling init again replaces the arrays, so every value, lock flag and comment flag set
        /// earlier goes back to "0".
        /// </summary>
        public void init() //初期化
        {
            num = new string[size];
            lockflg = new string[size];
            comment = new string[size];

            int i;
            for(i=0;i<size;i++)
            {
                num[i] = "0" ;	//リストの初期化
                lockflg[i] = "0" ;	//ロックフラグの初期化
                comment[i] = "0" ;	//コメントの初期化

            }
        }

        public void SetName(string Name)//名前のセット
        {
            name = Name;
        }
        /// <summary>
        /// Only index &gt;= max is checked, and when the check fails nothing is written. A max
        /// smaller than size narrows the allowed range; for example, max 3 with size 10 rejects
        /// index 5.
        /// </summary>
        public void SetNum(int index,string value,int max)//数値のセット
        {
        	if(index>=max){
        		 MessageBox.Show("配列外参照");
        		 return;
        	}else{
        	        	num[index] = value;
        	}
        }
        public void SetNum(int index,string value)
        {
           SetNum(index,value,GetSize());
        }

        public void SetLockFlag(int index,string value,int max)//ロックフラグのセット
        {
        	if(index>=max){
        		 MessageBox.Show("配列外参照");
        		 return;
        	}else{
lockflg[index] = value;
        	}
        }
        public void SetLockFlag(int index,string value)
        {
            SetLockFlag(index,value,GetSize());
        }
        public void SetCommentFlag(int index,string value,int max)//コメントフラグのセット
        {
        	if(index>=max){
        		 MessageBox.Show("配列外参照");
        		 return;
        	}else{
        		    comment[index] = value;
        	}
        }
        public void  SetCommentFlag(int index,string value)
        {
            SetCommentFlag(index,value,GetSize());
        }

        public string  GetName()//名前のゲット
        {
            return name;
        }
        /// <summary>
        /// When the bound check fails, the message box is shown and "-1" is returned instead of an
        /// array element. The other two getters behave the same way.
        /// </summary>
        public string GetNum(int index,int max)//数値のゲット
        {
            if(index>=max)
            {
                MessageBox.Show("配列外参照");
                return "-1";
            }

			return num[index];

        }
        public string GetNum(int index)
        {
            return GetNum(index,GetSize());
        }

        public string GetLockFlag(int index,int max)//ロックフラグのゲット
        {
            if(index>=max)
            {
                MessageBox.Show("配列外参照");
                return "-1";
            }
            return lockflg[index];
        }
        public string GetLockFlag(int index)
        {
            return GetLockFlag(index,GetSize());
        }
        public string GetCommentFlag(int index,int max)//コメントフラグのゲット
        {
            if(index>=max)
            {
                MessageBox.Show("配列外参照");
                return "-1";
            }
            return  comment[index];
        }
        public string GetCommentFlag(int index)
        {
            return GetCommentFlag(index,GetSize());
        }
        public int GetSize()//サイズ参照
        {
            return	size ;
        }

	
	/// <summary>
	/// Only the disposing path releases the arrays; name and size stay set.
	/// </summary>
	protected virtual void Dispose(bool disposing) {
		if(disposing) {
		Deinitialize();
		}
	}
	public void Dispose(){
		Dispose(true);
		GC.SuppressFinalize(this);
	}
    }    
}
