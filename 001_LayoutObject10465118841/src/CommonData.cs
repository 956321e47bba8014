/*
 * Holds shared program state (type definitions, link definitions, placed objects, map geometry,
 * selection and key flags) and reads and writes it as BinaryWriter data, where strings are
 * length-prefixed and numbers are fixed-width. Type and link definitions exist twice. The common
 * copy is what file loading, saving and lookups use, and the buffer copy is filled from it or
 * written back to it by the Copy methods, so a working copy can be changed and then committed.
 * LoadPdtFile loads its referenced Rdt and Ldt files first, because icon lookup and parameter
 * naming for each placed object search the common type list. The coordinate helpers map world X/Z
 * to bitmap pixels from the stored corners and pixel size, and the hit tests use the icon size
 * derived from the same values.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Diagnostics;


namespace LayoutObject
{
    internal class CommonData
    {
        /// <summary>
        /// The common list is the one LoadRdtFile fills, SaveRdtFile writes and GetType/GetElement
        /// search; the buffer list only changes through the Copy methods or when LoadRdtFile clears
        /// it.
        /// </summary>
        private TypeList m_TypeListCommon;
        private TypeList m_TypeListBuffer;

        /// <summary>
        /// Same common/buffer split as the type lists: LoadLdtFile and SaveLdtFile work only on the
        /// common list.
        /// </summary>
        private LinkDataList m_LinkDataListCommon;
        private LinkDataList m_LinkDataListBuffer;

        private ObjectList m_ObjectList;        //　LayoutObjects

        /// <summary>
        /// Bitmap pixel size of the map; together with the world corners below it sets the scale in
        /// the Real/Bitmap conversion methods.
        /// </summary>
        private int m_MapSizeX;     // 地図データのサイイズ
        private int m_MapSizeY;
        /// <summary>
        /// The constructor leaves these at 0, and GetDisplayIconSize divides by MapDefaultSizeX
        /// once MapData is set, so it must be given a nonzero value before a map is in use.
        /// </summary>
        private int m_MapDefaultSizeX;              // 最初になっているマップの大きさ
        private int m_MapDefaultSizeY;
        /// <summary>
        /// World-space corners of the map. Only their absolute difference sets the scale, and
        /// offsets are always measured from the top-left values.
        /// </summary>
        private float m_MapTopLeftPosX;    // 地図データの左上位置
        private float m_MapTopLeftPosZ;
        private float m_MapBottomRightPosX; // 地図データの右下位置
        private float m_MapBottomRightPosZ;
        private int m_IconBaseSize;             // アイコン表示のデータサイズ
        /// <summary>
        /// Null means no map is loaded. GetDisplayIconSize tests it, and LoadPdtFile turns a saved
        /// empty string back into null.
        /// </summary>
        private string m_MapData;           // 地図データファイル

        private string m_RdtDataFileName;   // 現在開いているオブジェクトの設定ファイル名
        private string m_PdtDataFileName;   // レイアウトデータのファイル名
        private string m_LdtDataFileName;   // 矢印の定義ファイル

        private string m_BposDataFileName;

        /// <summary>
        /// フォーム１に伝えるためのもの
        /// 1はレイアウトオブジェクトを編集したもの
        /// ２は矢印の定義を編集したもの
        /// </summary>
        private int m_Form1UpdateNo;

        /// <summary>
        /// マップの種類
        /// 0、東京
        /// 1、大阪
        /// </summary>
        private int m_MapType;

        /// <summary>
        /// 作業時の種類
        /// ０、編集
        /// １、光テーブル作業
        /// ２、シミュレーション
        /// </summary>
        private int m_WorkType;

        /// <summary>
        /// 不可視情報を保存するかどうか
        /// </summary>
        private bool m_IsSaveVisibleData;

        /// <summary>
        /// Bit set: bit n is set by KeyFlagOn(n), cleared by KeyFlagOff(n) and tested by
        /// KeyFlagCheck(n).
        /// </summary>
        private uint m_KeyFlag;

        private ObjectItem m_SelectItem;
        private LinkSend m_SelectArrow;

        /// <summary>
        /// Shared instance. Every field is an instance field, so state set through one CommonData
        /// object is not seen by another one created with the public constructor.
        /// </summary>
        public static readonly CommonData Instance = new CommonData();

        public CommonData()
        {
            // オブジェクトの登録リスト
            m_ObjectList = new ObjectList();
            // オブジェクトの種類リスト
            m_TypeListCommon = new TypeList();
            m_TypeListBuffer = new TypeList();

            m_LinkDataListCommon = new LinkDataList();
            m_LinkDataListBuffer = new LinkDataList();

            m_MapSizeX = 0;
            m_MapSizeY = 0;
            m_MapTopLeftPosX = 0;
            m_MapTopLeftPosZ = 0;
            m_MapBottomRightPosX = 0;
            m_MapBottomRightPosZ = 0;
            // Starts at the fixed icon size, so GetDisplayIconSize scales from that unless a Pdt
            // load or the setter changes it.
            m_IconBaseSize = ObjectItem.FIXED_ICON_SIZE;
            // Null rather than empty so that GetDisplayIconSize falls back to the fixed icon size
            // until a map is set.
            m_MapData = null;
            m_RdtDataFileName = "";
            m_PdtDataFileName = "";
            m_LdtDataFileName = "";
            m_BposDataFileName = "";

            m_Form1UpdateNo = 0;
            m_MapType = 0;
            m_WorkType = 0;
            m_IsSaveVisibleData = false;

            m_KeyFlag = 0;

            m_SelectItem = null;
            m_SelectArrow = null;
        }

        public ObjectList RegistObjectList
        {
            get { return m_ObjectList; }
        }

        public TypeList TypeListCommon
        {
            get { return m_TypeListCommon; }
        }

        public TypeList TypeListBuffer
        {
            get { return m_TypeListBuffer; }
        }

        public LinkDataList LinkDataListCommon
        {
            get { return m_LinkDataListCommon; }
        }

        public LinkDataList LinkDataListBuffer
        {
            get { return m_LinkDataListBuffer; }
        }

        public int MapSizeX
        {
            get { return m_MapSizeX; }
            set { m_MapSizeX = value; }
        }

        public int MapSizeY
        {
            get { return m_MapSizeY; }
            set { m_MapSizeY = value; }
        }

        public int MapDefaultSizeX
        {
            get { return m_MapDefaultSizeX; }
            set { m_MapDefaultSizeX = value; }
        }

        public int MapDefaultSizeY
        {
            get { return m_MapDefaultSizeY; }
            set { m_MapDefaultSizeY = value; }
        }


        public float MapTopLeftPosX
        {
            get { return m_MapTopLeftPosX; }
            set { m_MapTopLeftPosX = value; }
        }

        public float MapTopLeftPosZ
        {
            get { return m_MapTopLeftPosZ; }
            set { m_MapTopLeftPosZ = value; }
        }

        public float MapBottomRightPosX
        {
            get { return m_MapBottomRightPosX; }
            set { m_MapBottomRightPosX = value; }
        }

        public float MapBottomRightPosZ
        {
            get { return m_MapBottomRightPosZ; }
            set { m_MapBottomRightPosZ = value; }
        }

        public int IconBaseSize
        {
            get { return m_IconBaseSize; }
            set { m_IconBaseSize = value; }
        }

        public string MapData
        {
            get { return m_MapData; }
            set { m_MapData = value; }
        }

        public string RdtDataFileName
        {
            get { return m_RdtDataFileName; }
            set { m_RdtDataFileName = value; }
        }

        public string PdtDataFileName
        {
            get { return m_PdtDataFileName; }
            set { m_PdtDataFileName = value; }
        }

        public string LdtDataFileName
        {
            get { return m_LdtDataFileName; }
            set { m_LdtDataFileName = value; }
        }

        public string BposDataFileName
        {
            get { return m_BposDataFileName; }
            set { m_BposDataFileName = value; }
        }

        public int Form1UpdateNo
        {
            get { return m_Form1UpdateNo; }
            set { m_Form1UpdateNo = value; }
        }

        public int MapType
        {
            get { return m_MapType; }
            set { m_MapType = value; }
        }

        public int WorkType
        {
            get { return m_WorkType; }
            set { m_WorkType = value; }
        }

        public bool IsSaveVisibleData
        {
            get { return m_IsSaveVisibleData; }
            set { m_IsSaveVisibleData = value; }
        }

        public ObjectItem SelectItem
        {
            set { m_SelectItem = value; }
            get { return m_SelectItem; }
        }

        public LinkSend SelectArrow
        {
            set { m_SelectArrow = value; }
            get { return m_SelectArrow; }
        }

        /// <summary>
        /// 共通のデータバッファをデータバッファにコピー
        /// </summary>
        public void CopyCommonToBuffer()
        {
            // 全部消す
            foreach (Type type in m_TypeListBuffer.Types)
            {
                // Clear is called on each old element and type as well as on the list, so the old
                // objects are emptied too and not only dropped.
                foreach (Element element in type.Elements)
                {
                    element.Clear();
                }
                type.Clear();
            }
            m_TypeListBuffer.Clear();

            // Deep-copies each common type into new Type/Element/Individual objects, so later
            // changes to the buffer do not reach the common list. Every type is copied, but inside
            // a type the copy stops at the first element or individual whose No is -1, so that
            // entry and anything after it are left out.
            foreach (Type srcType in m_TypeListCommon.Types)
            {
                Type dstType = new Type();
                dstType.No = srcType.No;
                dstType.Name = srcType.Name;

                foreach (Element srcElement in srcType.Elements)
                {
                    // 終端記号
                    if (srcElement.No == -1)
                        break;
                    Element dstElement = new Element();
                    dstElement.No = srcElement.No;
                    dstElement.Name = srcElement.Name;
                    dstElement.IconDataName = srcElement.IconDataName;

                    foreach (Individual srcIndividual in srcElement.Individuals)
                    {
                        // 終端記号
                        if (srcIndividual.No == -1)
                            break;
                        Individual dstIndividual = new Individual();
                        dstIndividual.No = srcIndividual.No;
                        dstIndividual.Name = srcIndividual.Name;
                        dstIndividual.DataType = srcIndividual.DataType;
                        dstIndividual.DefaultParam = srcIndividual.DefaultParam;
                        // The individual's No, not its position in the source list, is passed as
                        // the insert position.
                        dstElement.Insert(srcIndividual.No, dstIndividual);
                    }

                    // The element's No is passed as the position, the same as for individuals.
                    dstType.Insert(srcElement.No, dstElement);
                }

                m_TypeListBuffer.Add(dstType);
            }
        }

        /// <summary>
        /// データバッファを共通のバッファにコピー
        /// </summary>
        public void CopyBufferToCommon()
        {
            // 全部消す
            foreach (Type type in m_TypeListCommon.Types)
            {
                // The same teardown as CopyCommonToBuffer, applied to the common side, so objects
                // held from the old common list are emptied as well.
                foreach (Element element in type.Elements)
                {
                    element.Clear();
                }
                type.Clear();
            }
            m_TypeListCommon.Clear();

            // The mirror of CopyCommonToBuffer: the buffer is deep-copied into fresh common
            // objects, with the same early stop at an element or individual whose No is -1.
            foreach (Type srcType in m_TypeListBuffer.Types)
            {
                Type dstType = new Type();
                dstType.No = srcType.No;
                dstType.Name = srcType.Name;

                foreach (Element srcElement in srcType.Elements)
                {
                    // 終端記号
                    if (srcElement.No == -1)
                        break;
                    Element dstElement = new Element();
                    dstElement.No = srcElement.No;
                    dstElement.Name = srcElement.Name;
                    dstElement.IconDataName = srcElement.IconDataName;

                    foreach (Individual srcIndividual in srcElement.Individuals)
                    {
                        // 終端記号
                        if (srcIndividual.No == -1)
                            break;
                        Individual dstIndividual = new Individual();
                        dstIndividual.No = srcIndividual.No;
                        dstIndividual.Name = srcIndividual.Name;
                        dstIndividual.DataType = srcIndividual.DataType;
                        dstIndividual.DefaultParam = srcIndividual.DefaultParam;
                        dstElement.Insert(srcIndividual.No, dstIndividual);
                    }

                    dstType.Insert(srcElement.No, dstElement);
                }

                m_TypeListCommon.Add(dstType);
            }
        }

        /// <summary>
        /// Replaces the buffer link list with new LinkData copies of every common entry. There is
        /// no -1 check here, so a -1 entry in the list is copied like any other.
        /// </summary>
        public void CopyLinkDataCommonToBuffer()
        {
            m_LinkDataListBuffer.Clear();
            
            foreach (LinkData src in m_LinkDataListCommon.LinkDatas)
            {
                LinkData dst = new LinkData();
                dst.No = src.No;
                dst.Name = src.Name;
                dst.Color = src.Color;
                m_LinkDataListBuffer.Add(dst);
            }
        }

        /// <summary>
        /// Replaces the common link list with new copies of every buffer entry, with no -1 check,
        /// so the whole list is copied.
        /// </summary>
        public void CopyLinkDataBufferToCommon()
        {
            m_LinkDataListCommon.Clear();

            foreach (LinkData src in m_LinkDataListBuffer.LinkDatas)
            {
                LinkData dst = new LinkData();
                dst.No = src.No;
                dst.Name = src.Name;
                dst.Color = src.Color;
                m_LinkDataListCommon.Add(dst);
            }
        }

        /// <summary>
        /// Returns the entry at position typeIdx in the common type list, counting from 0, not the
        /// type whose No matches. It returns null when typeIdx is negative or past the end; for
        /// example, 2 gives the third entry.
        /// </summary>
        public Type GetType(int typeIdx)
        {
            int idx = 0;
            Type result = null;

            foreach (Type type in m_TypeListCommon.Types)
            {
                if (idx == typeIdx)
                {
                    result = type;
                    break;
                }

                idx++;
            }
            return result;
        }

        /// <summary>
        /// Finds an element by position: the typeIdx-th type and then its elementIdx-th element,
        /// both counted from 0. It returns null if either position is out of range. LoadPdtFile and
        /// LoadOposFile pass TypeID and ElementID here, so the icon lookup finds the right element
        /// only when entries sit at the positions equal to their numbers.
        /// </summary>
        public Element GetElement(int typeIdx, int elementIdx)
        {
            int idx = 0;
            int idx2 = 0;
            Element result = null;

            foreach (Type type in m_TypeListCommon.Types)
            {
                if (idx2 == typeIdx)
                {
                    idx = 0;
                    foreach (Element e in type.Elements)
                    {
                        if (idx == elementIdx)
                        {
                            result = e;
                            break;
                        }
                        idx++;
                    }
                }
                idx2++;
            }
            return result;
        }

        /// <summary>
        /// Treats the icon as a square of side s = GetDisplayIconSize() centred on the item, with
        /// inclusive edges. For example, s = 32 and PosX = 100 give startX = 84, so x from 84 to
        /// 116 hits. An odd s = 33 gives the range 84 to 117, because s / 2 is integer division.
        /// </summary>
        public bool IsHit(int x, int y, ObjectItem item)
        {
            bool result;
            int startX = (int)(item.PosX - this.GetDisplayIconSize() / 2);
            int startY = (int)(item.PosY - this.GetDisplayIconSize() / 2);

            if (x < startX || x > startX + this.GetDisplayIconSize())
            {
                result = false;
            }
            else if (y < startY || y > startY + this.GetDisplayIconSize())
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Finds the LinkReceive on the target item that matches this arrow's LinkNo and
        /// SenderItem, and measures from that sender's position. It then steps along the line
        /// toward the target in 8-pixel steps, testing a 16-by-16 box around each step.
        /// </summary>
        public bool IsHitArrow(int x, int y, LinkSend arrow)
        {
            int c;
            int startX;
            int startY;
            ObjectItem senderItem = null;
            bool result;
            Vector target = new Vector(arrow.TargetItem.PosX, arrow.TargetItem.PosY);
            foreach (LinkReceive linkReceive in arrow.TargetItem.LinkReceives)
            {
                if (linkReceive.LinkNo == arrow.LinkNo && linkReceive.SenderItem == arrow.SenderItem)
                {
                    senderItem = linkReceive.SenderItem;
                    break;
                }
            }
            // senderItem is still null if no matching receive was found, so the target's
            // LinkReceives must hold the partner entry for this arrow.
            Vector source = new Vector(senderItem.PosX, senderItem.PosY);
            Vector dist = target - source;
            // The length is truncated to an int and sets how many steps are taken. When sender and
            // target share a position it is 0, no step runs and the result is false.
            int leng = (int)dist.Length;
            dist.Normalize();
            Debug.WriteLine(leng.ToString());
            result = false;
            c = 0;
            // Steps are taken at distances 0, 8, 16 and so on while below leng. For example, leng
            // = 30 gives 4 boxes centred at 0, 8, 16 and 24, so the last box reaches 32 pixels out
            // and covers the target end.
            while (c * 8 < leng)
            {
                Vector direction = dist * 8.0 * c;
                Vector mouse = source + direction;
                startX = (int)mouse.X - 8;
                startY = (int)mouse.Y - 8;
                // A box spans mouse ± 8 inclusive, so neighbouring boxes overlap by one pixel and
                // leave no gap along the line.
                if (x >= startX && x <= startX + 16 && y >= startY && y <= startY + 16)
                {
                    result = true;
                    break;
                }
                c++;
            }
            return result;
        }

        // 現実世界の座標をマップ座標に変換
        public float RealPosXToBitmapPosX(float x)
        {
            float result;
            float width = Math.Abs(m_MapBottomRightPosX - m_MapTopLeftPosX);
            // A zero span would make the scale divide by zero, so 0 is returned instead. Because
            // of Math.Abs, only equal corners reach this branch.
            if (width <= 0)
            {
                Debug.WriteLine("マップサイズが0以下になっています");
                result = 0;
                return result;
            }
            // Pixels per world unit. For example, TopLeftX = -100, BottomRightX = 100 and MapSizeX
            // = 400 give magnify = 2, so x = 0 maps to 100 * 2 = 200.
            float magnify = m_MapSizeX / width;
            result = -m_MapTopLeftPosX * magnify + x * magnify;
            return result;
        }

        public float RealPosZToBitmapPosY(float z)
        {
            float result;
            float height = Math.Abs(m_MapBottomRightPosZ - m_MapTopLeftPosZ);
            if (height <= 0)
            {
                Debug.WriteLine("マップサイズが0以下になっています");
                result = 0;
                return result;
            }
            float magnify = m_MapSizeY / height;
            // MapType 0 measures Z increasing down the bitmap, and MapType 1 flips it. With
            // TopLeftZ = 50, BottomRightZ = -50 and MapSizeY = 200 (magnify 2), z = 0 gives (50 -
            // 0) * 2 = 100 under type 1. Any other MapType gives 0.
            switch (m_MapType)
            {
                case 0:
                    result = -m_MapTopLeftPosZ * magnify + z * magnify;
                    break;
                case 1:
                    result = m_MapTopLeftPosZ * magnify - z * magnify;
                    break;
                default:
                    result = 0;
                    break;
            }
            return result;
        }

        // マップ座標を現実世界座標に変換
        public float BitmapPosXToRealPosX(float x)
        {
            float result;
            float width = Math.Abs(m_MapBottomRightPosX - m_MapTopLeftPosX);
            if (width <= 0)
            {
                Debug.WriteLine("マップサイズが0以下になっています");
                result = 0;
                return result;
            }
            // World units per pixel, the reciprocal of RealPosXToBitmapPosX's scale, so the two
            // methods invert each other. A MapSizeX of 0 makes this float division give infinity
            // rather than throw.
            float constant = width / m_MapSizeX;
            result = m_MapTopLeftPosX + x * constant;
            return result;
        }

        public float BitmapPosYToRealPosZ(float y)
        {
            float result;
            float height = Math.Abs(m_MapBottomRightPosZ - m_MapTopLeftPosZ);
            if (height <= 0)
            {
                Debug.WriteLine("マップサイズが0以下になっています");
                result = 0;
                return result;
            }
            float constant = height / m_MapSizeY;
            // Each case inverts the matching case in RealPosZToBitmapPosY. For type 1, y =
            // (TopLeftZ - z) * m turns back into z = TopLeftZ - y / m, which is what the second
            // case computes.
            switch (m_MapType)
            {
                case 0:
                    result = m_MapTopLeftPosZ + y * constant;
                    break;
                case 1:
                    result = m_MapTopLeftPosZ + (-y) * constant;
                    break;
                default:
                    result = 0;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Scales IconBaseSize by the ratio of the current map width to its default width,
        /// truncating the result. For example, a base of 32 with MapSizeX 800 and MapDefaultSizeX
        /// 400 gives 64. With no map set, the fixed size is returned regardless of IconBaseSize.
        /// </summary>
        public int GetDisplayIconSize()
        {
            int result;
            if (m_MapData == null)
            {
                Debug.WriteLine("マップ画像が読み込まれていません");
                result = ObjectItem.FIXED_ICON_SIZE;
                return result;
            }
            float conMapSizeX = (float)m_MapSizeX / m_MapDefaultSizeX;

            result = (int)(m_IconBaseSize * conMapSizeX);
            return result;
        }

        public void KeyFlagOn(int flag)
        {
            // The flag index picks one bit of the uint. C# masks shift counts to their low 5 bits,
            // so flag 32 acts on the same bit as flag 0.
            m_KeyFlag |= (1u << flag);
        }

        public void KeyFlagOff(int flag)
        {
            m_KeyFlag &= ~(1u << flag);
        }

        public bool KeyFlagCheck(int flag)
        {
            bool result;
            // Flag 31 gives a negative int mask here, but the & still picks out bit 31, so the
            // test works for indices 0 to 31 like the setters.
            if ((m_KeyFlag & (1 << flag)) != 0)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        // Rdtの保存
        public bool SaveRdtFile(string path)
        {
            // オープン
            BinaryWriter bw = new BinaryWriter(File.Open(path, FileMode.OpenOrCreate));

            // 各
            foreach (Type type in m_TypeListCommon.Types)
            {
                bw.Write(type.No);
                bw.Write(type.Name);

                foreach (Element element in type.Elements)
                {
                    bw.Write(element.No);
                    bw.Write(element.Name);
                    bw.Write(element.IconDataName);
                    foreach (Individual individual in element.Individuals)
                    {
                        bw.Write(individual.No);
                        bw.Write(individual.Name);
                        bw.Write(individual.DataType);
                        bw.Write(individual.DefaultParam);
                    }
                }
            }
            bw.Write(-1);

            // 閉じる
            bw.Close();
            return true;
        }

        // Rdtの読み込み
        public bool LoadRdtFile(string path)
        {
            BinaryReader br = null;

            // オープン
            try
            {
                // Both type lists are cleared once the file has opened. A read error after that
                // returns false and leaves the common list partly filled and the buffer empty.
                br = new BinaryReader(File.Open(path, FileMode.Open));
                m_TypeListCommon.Clear();
                m_TypeListBuffer.Clear();
                // 各
                while (true)
                {
                    Type type = new Type();
                    type.No = br.ReadInt32();
                    type.Name = br.ReadString();
                    while (true)
                    {
                        Element element = new Element();
                        element.No = br.ReadInt32();
                        element.Name = br.ReadString();
                        element.IconDataName = br.ReadString();
                        // Each level ends at a record whose No is -1. That record still carries
                        // its string fields, which are read so that the next record starts at the
                        // right offset, but it is not inserted.
                        while (true)
                        {
                            Individual individual = new Individual();
                            individual.No = br.ReadInt32();
                            individual.Name = br.ReadString();
                            individual.DataType = br.ReadString();
                            individual.DefaultParam = br.ReadString();
                            if (individual.No == -1)
                            {
                                break;
                            }
                            element.Insert(individual.No, individual);
                        }
                        if (element.No == -1)
                        {
                            break;
                        }
                        type.Insert(element.No, element);
                    }
                    // The type record is added before the -1 check, so the list loaded from the
                    // file ends with the -1 type. Copy and lookup code that walks by position sees
                    // that entry too.
                    m_TypeListCommon.Add(type);
                    if (type.No == -1)
                    {
                        break;
                    }
                }

                // 閉じる
                br.Close();
            }
            catch (Exception) // 例外
            {
                return false;
            }
            finally
            {
                if (br != null)
                {
                    br.Close();
                }
            }
            return true;
        }

        // Pdtの保存
        public bool SavePdtFile(string path)
        {
            // オープン
            BinaryWriter bw = new BinaryWriter(File.Open(path, FileMode.OpenOrCreate));
            try
            {
                bw.Write(m_RdtDataFileName);
                bw.Write(m_LdtDataFileName);
                bw.Write(m_MapSizeX);
                bw.Write(m_MapSizeY);
                bw.Write(m_MapTopLeftPosX);
                bw.Write(m_MapTopLeftPosZ);
                bw.Write(m_MapBottomRightPosX);
                bw.Write(m_MapBottomRightPosZ);
                bw.Write(m_IconBaseSize);
                // BinaryWriter cannot write a null string, so a missing map is stored as "", and
                // LoadPdtFile turns that back into null.
                bw.Write(m_MapData ?? "");  // 地図がまだ無い時は空
                bw.Write(m_MapType);
                // 各
                foreach (ObjectItem item in m_ObjectList.ObjectItems)
                {
                    bw.Write(item.No);
                    bw.Write(item.TypeID);
                    bw.Write(item.ElementID);
                    bw.Write(item.DiscernID);

                    // Visibility is written as it stands only when IsSaveVisibleData is set;
                    // otherwise every object is stored as visible (1).
                    if (m_IsSaveVisibleData == true)
                    {
                        if (item.IsVisible == true)
                        {
                            bw.Write(1);
                        }
                        else
                        {
                            bw.Write(0);
                        }
                    }
                    else
                    {
                        bw.Write(1);
                    }

                    // Each list is written exactly as held. The reader stops parameters at
                    // DataType "terminator" and link lists at LinkNo -1, so those lists need such
                    // end entries for the file to read back.
                    foreach (RegistValue param in item.Params)
                    {
                        bw.Write(param.DataType);
                        bw.Write(param.Value);
                    }
                    foreach (LinkSend send in item.LinkSends)
                    {
                        Debug.WriteLine(send.LinkNo.ToString());
                        bw.Write(send.LinkNo);
                        Debug.WriteLine(send.TargetNo.ToString());
                        bw.Write(send.TargetNo);
                    }
                    foreach (LinkReceive recv in item.LinkReceives)
                    {
                        Debug.WriteLine(recv.LinkNo.ToString());
                        bw.Write(recv.LinkNo);
                        Debug.WriteLine(recv.SenderNo.ToString());
                        bw.Write(recv.SenderNo);
                    }
                }
                bw.Write(-1);
            }
            finally
            {
                // 閉じる
                bw.Close();
            }
            return true;
        }

        // Pdtの読み込み
        public bool LoadPdtFile(string path)
        {
            BinaryReader br = null;
            ObjectItem item = null;
            RegistValue param = null;
            int j = 0;
            // オープン
            try
            {
                br = new BinaryReader(File.Open(path, FileMode.Open));
                // The Rdt and Ldt files are loaded before any object, because the icon lookup and
                // parameter naming below search the type list those loads replace. A failed nested
                // load returns false straight away, and the finally block closes this reader.
                m_RdtDataFileName = br.ReadString();
                if (m_RdtDataFileName.Equals("") == false)
                {
                    if (LoadRdtFile(m_RdtDataFileName) == false)
                    {
                        return false;
                    }
                }
                m_LdtDataFileName = br.ReadString();
                if (m_LdtDataFileName.Equals("") == false)
                {
                    if (LoadLdtFile(m_LdtDataFileName) == false)
                    {
                        return false;
                    }
                }

                m_MapSizeX = br.ReadInt32();
                m_MapSizeY = br.ReadInt32();
                m_MapTopLeftPosX = br.ReadSingle();
                m_MapTopLeftPosZ = br.ReadSingle();
                m_MapBottomRightPosX = br.ReadSingle();
                m_MapBottomRightPosZ = br.ReadSingle();
                m_IconBaseSize = br.ReadInt32();
                // Map fields are assigned before the objects are read, so a later failure leaves
                // the new geometry in place alongside a partly loaded object list.
                m_MapData = br.ReadString();
                if (m_MapData == "")    // 地図が無いまま保存したもの
                {
                    m_MapData = null;
                }
                m_MapType = br.ReadInt32();

                m_ObjectList.Clear();
                while (true)
                {
                    item = new ObjectItem();
                    item.No = br.ReadInt32();
                    item.TypeID = br.ReadInt32();
                    item.ElementID = br.ReadInt32();
                    item.DiscernID = br.ReadInt32();

                    int isVisible = br.ReadInt32();
                    if (isVisible == 1)
                    {
                        item.IsVisible = true;
                    }
                    else
                    {
                        item.IsVisible = false;
                    }
                    // The icon is loaded from the element's IconDataName as a bitmap file path. A
                    // missing element makes GetElement return null, the resulting exception is
                    // caught, and the whole load returns false.
                    if (item.No != -1)  // 終端記号にアイコンは無い
                    {
                        item.IconImage = new Bitmap(GetElement(item.TypeID, item.ElementID).IconDataName);
                    }
                    j = 0;
                    while (true)
                    {
                        param = new RegistValue();
                        param.DataType = br.ReadString();
                        param.Value = br.ReadString();

                        // Names the j-th parameter after the j-th individual of the element whose
                        // Type No and Element No equal the item's TypeID and ElementID. Unlike
                        // GetElement, this search matches by number, not position, and stops at -1
                        // entries. Parameters beyond the element's individual count keep no name.
                        foreach (Type type in m_TypeListCommon.Types)
                        {
                            if (type.No == -1) { break; }

                            foreach (Element element in type.Elements)
                            {
                                if (element.No == -1) { break; }

                                if (item.TypeID == type.No && item.ElementID == element.No)
                                {
                                    int num = 0;
                                    foreach (Individual individual in element.Individuals)
                                    {
                                        if (j == num)
                                        {
                                            param.Name = individual.Name;
                                        }
                                        num++;
                                    }
                                }
                            }
                        }

                        // The "terminator" record is read, and may be given a name, but it is not
                        // inserted, so it only marks where this item's parameters end.
                        if (param.DataType == "terminator")
                        {
                            break;
                        }
                        item.Params.Insert(j, param);
                        j++;
                    }

                    while (true)
                    {
                        LinkSend send = new LinkSend();
                        send.LinkNo = br.ReadInt32();
                        Debug.WriteLine(send.LinkNo.ToString());
                        send.TargetNo = br.ReadInt32();
                        Debug.WriteLine(send.TargetNo.ToString());
                        if (send.LinkNo == -1)
                        {
                            break;
                        }
                        // Each new send goes in ahead of the list's current last entry, so
                        // whatever entry the list starts with stays at the end.
                        item.LinkSends.Insert(item.LinkSends.Count - 1, send);
                    }

                    while (true)
                    {
                        LinkReceive receive = new LinkReceive();
                        receive.LinkNo = br.ReadInt32();
                        Debug.WriteLine(receive.LinkNo.ToString());
                        receive.SenderNo = br.ReadInt32();
                        Debug.WriteLine(receive.SenderNo.ToString());
                        if (receive.LinkNo == -1)
                        {
                            break;
                        }
                        item.LinkReceives.Insert(item.LinkReceives.Count - 1, receive);
                    }
                    // The -1 item is read in full, including its parameter and link sections, and
                    // added before the loop stops, so the loaded list ends with it.
                    m_ObjectList.Add(item);
                    if (item.No == -1)
                    {
                        break;
                    }
                }

                // Resolves the numbers read from the file into object references by comparing
                // every pair of distinct items, with both loops stopping at the -1 item. A send is
                // matched to the item whose No equals its TargetNo, and a receive to the item
                // whose No equals its SenderNo. The item1 == item2 skip means a link that points
                // to its own item stays unresolved.
                foreach (ObjectItem item1 in m_ObjectList.ObjectItems)
                {
                    if (item1.No == -1)
                    {
                        break;
                    }
                    foreach (ObjectItem item2 in m_ObjectList.ObjectItems)
                    {
                        if (item2.No == -1)
                        {
                            break;
                        }
                        if (item1 == item2)
                        {
                            continue;
                        }

                        foreach (LinkSend send in item1.LinkSends)
                        {
                            if (send.LinkNo == -1)
                            {
                                break;
                            }
                            if (send.TargetNo == item2.No)
                            {
                                send.TargetItem = item2;
                                send.SenderItem = item1;
                                // SenderNo on sends and TargetNo on receives are not stored in the
                                // file, so they are only filled in here from the owning item.
                                send.SenderNo = item1.No;
                            }
                        }

                        foreach (LinkReceive receive in item1.LinkReceives)
                        {
                            if (receive.LinkNo == -1)
                            {
                                break;
                            }
                            if (receive.SenderNo == item2.No)
                            {
                                receive.SenderItem = item2;
                                receive.TargetItem = item1;
                                receive.TargetNo = item1.No;
                            }
                        }
                    }
                }
                // 閉じる
                br.Close();
            }
            catch (Exception) // 例外
            {
                return false;
            }
            finally
            {
                if (br != null)
                {
                    br.Close();
                }
            }
            return true;
        }

        // Linkの保存
        public bool SaveLdtFile(string path)
        {
            // オープン
            BinaryWriter bw = new BinaryWriter(File.Open(path, FileMode.OpenOrCreate));
            // 各
            foreach (LinkData data in m_LinkDataListCommon.LinkDatas)
            {
                bw.Write(data.No);
                bw.Write(data.Name);
                bw.Write(data.Color.A);
                bw.Write(data.Color.R);
                bw.Write(data.Color.G);
                bw.Write(data.Color.B);
            }
            bw.Write(-1);

            // 閉じる
            bw.Close();
            return true;
        }

        public bool LoadLdtFile(string path)
        {
            BinaryReader br = null;

            // オープン
            try
            {
                br = new BinaryReader(File.Open(path, FileMode.Open));
                m_LinkDataListCommon.Clear();
                // 各
                while (true)
                {
                    LinkData data = new LinkData();
                    data.No = br.ReadInt32();
                    data.Name = br.ReadString();
                    byte a = br.ReadByte();
                    byte r = br.ReadByte();
                    byte g = br.ReadByte();
                    byte b = br.ReadByte();
                    // The bytes are read in the order SaveLdtFile wrote them, and FromArgb takes
                    // them in that same A, R, G, B order.
                    data.Color = Color.FromArgb(a, r, g, b);
                    // The -1 record is added before the loop stops, so the loaded list ends with
                    // it, and both link Copy methods carry it over.
                    m_LinkDataListCommon.Add(data);
                    if (data.No == -1)
                    {
                        break;
                    }
                }

                // 閉じる
                br.Close();
            }
            catch (Exception) // 例外
            {
                return false;
            }
            finally
            {
                if (br != null)
                {
                    br.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the same per-object records as SavePdtFile but without the header, and opens the
        /// file with read/write sharing so another process may have it open at the same time.
        /// ConvertBposToBpsf reads files in this layout.
        /// </summary>
        public bool SaveBposFile(string path)
        {
            // オープン
            BinaryWriter bw = new BinaryWriter(File.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite));

            // 各
            foreach (ObjectItem item in m_ObjectList.ObjectItems)
            {
                bw.Write(item.No);
                bw.Write(item.TypeID);
                bw.Write(item.ElementID);
                bw.Write(item.DiscernID);

                if (m_IsSaveVisibleData == true)
                {
                    if (item.IsVisible == true)
                    {
                        bw.Write(1);
                    }
                    else
                    {
                        bw.Write(0);
                    }
                }
                else
                {
                    bw.Write(1);
                }

                foreach (RegistValue param in item.Params)
                {
                    bw.Write(param.DataType);
                    bw.Write(param.Value);
                }
                foreach (LinkSend send in item.LinkSends)
                {
                    Debug.WriteLine(send.LinkNo.ToString());
                    bw.Write(send.LinkNo);
                    Debug.WriteLine(send.TargetNo.ToString());
                    bw.Write(send.TargetNo);
                }
                foreach (LinkReceive recv in item.LinkReceives)
                {
                    Debug.WriteLine(recv.LinkNo.ToString());
                    bw.Write(recv.LinkNo);
                    Debug.WriteLine(recv.SenderNo.ToString());
                    bw.Write(recv.SenderNo);
                }
            }
            bw.Write(-1);

            // 閉じる
            bw.Close();
            return true;
        }

        /// <summary>
        /// Reads a Bpos-layout file and writes a file with the same name and a .bpsf extension.
        /// Each record becomes its four leading ints followed by each parameter value as a float.
        /// Visibility and both link lists are read but not written. For example, a record with
        /// values "1.5" and "2" becomes 4 ints and 2 floats, 24 bytes in all.
        /// </summary>
        public bool ConvertBposToBpsf(string path)
        {
            BinaryReader br = null;
            BinaryWriter bw = null;
            int i;
            int j;
            String str;
            String str2;
            String sendFilePath = null;
            // オープン
            try
            {
                br = new BinaryReader(File.Open(path, FileMode.Open));
                // The output sits next to the input. OpenOrCreate with read/write sharing lets it
                // be written while another process has it open.
                sendFilePath = Path.ChangeExtension(path, ".bpsf");
                Debug.WriteLine(sendFilePath);
                bw = new BinaryWriter(File.Open(sendFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite));
                while (true)
                {
                    int mGroupNo = br.ReadInt32();
                    Debug.WriteLine(mGroupNo.ToString());
                    bw.Write(mGroupNo);

                    int mType = br.ReadInt32();
                    Debug.WriteLine(mType.ToString());
                    bw.Write(mType);

                    int mElement = br.ReadInt32();
                    Debug.WriteLine(mElement.ToString());
                    bw.Write(mElement);

                    int mDiscernID = br.ReadInt32();
                    Debug.WriteLine(mDiscernID.ToString());
                    bw.Write(mDiscernID);

                    int mVisible = br.ReadInt32();
                    Debug.WriteLine(mVisible.ToString());

                    do
                    {
                        str = br.ReadString();
                        str2 = br.ReadString();
                        if (str == "terminator")
                        {
                            break;
                        }
                        // float.Parse uses the current culture. A value that does not parse
                        // throws, and the method returns false with the output only partly
                        // written.
                        bw.Write(float.Parse(str2));
                        Debug.WriteLine(str);
                        Debug.WriteLine(str2);
                    } while (str != "terminator");

                    // Each link section is skipped by reading LinkNo/number pairs until a LinkNo
                    // of -1; the pair holding the -1 is consumed too.
                    do
                    {
                        i = br.ReadInt32();
                        Debug.WriteLine(i.ToString());
                        j = br.ReadInt32();
                        Debug.WriteLine(j.ToString());
                    } while (i != -1);
                    do
                    {
                        i = br.ReadInt32();
                        Debug.WriteLine(i.ToString());
                        j = br.ReadInt32();
                        Debug.WriteLine(j.ToString());
                    } while (i != -1);
                    // The -1 record's four ints are written before the loop stops, and then one
                    // more -1 follows, so the output ends with two markers.
                    if (mGroupNo == -1)
                    {
                        break;
                    }
                }
                bw.Write(-1);

                // 閉じる
                br.Close();
                bw.Close();
            }
            catch (Exception) // 例外
            {
                return false;
            }
            finally
            {
                if (br != null)
                {
                    br.Close();
                }
                if (bw != null)
                {
                    bw.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Reads a layout without Rdt/Ldt names, icon size, visibility or link sections. The icon
        /// size is reset to the fixed size and every object is marked visible. The type list is not
        /// loaded here, so it must already hold the elements the objects refer to, or the icon
        /// lookup fails and the method returns false.
        /// </summary>
        public bool LoadOposFile(string path)
        {
            BinaryReader br = null;
            ObjectItem item = null;
            RegistValue param = null;
            int j = 0;

            // オープン
            try
            {
                br = new BinaryReader(File.Open(path, FileMode.Open));
                m_ObjectList.Clear();
                m_MapSizeX = br.ReadInt32();
                m_MapSizeY = br.ReadInt32();
                m_MapTopLeftPosX = br.ReadSingle();
                m_MapTopLeftPosZ = br.ReadSingle();
                m_MapBottomRightPosX = br.ReadSingle();
                m_MapBottomRightPosZ = br.ReadSingle();
                m_IconBaseSize = ObjectItem.FIXED_ICON_SIZE;
                // Unlike LoadPdtFile, an empty map string is kept as "" rather than turned into
                // null, so GetDisplayIconSize treats it as a loaded map.
                m_MapData = br.ReadString();
                m_MapType = br.ReadInt32();
                while (true)
                {

                    item = new ObjectItem();
                    item.No = br.ReadInt32();
                    item.TypeID = br.ReadInt32();
                    item.ElementID = br.ReadInt32();
                    item.DiscernID = br.ReadInt32();
                    item.IsVisible = true;
                    if (item.No != -1)  // 終端記号にアイコンは無い
                    {
                        item.IconImage = new Bitmap(GetElement(item.TypeID, item.ElementID).IconDataName);
                    }
                    j = 0;
                    while (true)
                    {
                        param = new RegistValue();
                        param.DataType = br.ReadString();
                        param.Value = br.ReadString();
                        // Parameters are stored without names here, since there is no lookup
                        // against the type's individuals as in LoadPdtFile.
                        if (param.DataType == "terminator")
                        {
                            break;
                        }
                        item.Params.Insert(j, param);
                        j++;
                    }
                    // As in LoadPdtFile, the -1 item is added before the loop ends, so the object
                    // list ends with it.
                    m_ObjectList.Add(item);
                    if (item.No == -1)
                    {
                        break;
                    }
                }
                br.Close();
            }
            catch (Exception) // 例外
            {
                return false;
            }
            finally
            {
                if (br != null)
                {
                    br.Close();
                }
            }
            return true;
        }
    }
}
