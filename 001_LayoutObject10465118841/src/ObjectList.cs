/*
 * Models placed layout objects and the links between them. An ObjectItem carries three IDs, a
 * position, an icon and display flags, plus its own lists of parameters (RegistValue), outgoing
 * links (LinkSend) and incoming links (LinkReceive). Each of these lists, and ObjectList itself,
 * starts with one default entry rather than empty. Link records name both ends twice, once by
 * number and once by ObjectItem reference, and both are unset (-1, null) at construction.
 * ObjectList adds, inserts and removes items by reference or by ID triple.
 */
using System.Collections.Generic;


namespace LayoutObject
{
	class ObjectItem
	{
		public static int FIXED_ICON_SIZE = 24;

		private int m_No;
		private int m_TypeID;
		private int m_ElementID;
		private int m_DiscernID;
		private System.Drawing.Bitmap m_IconImage;
		private List<RegistValue> m_Params;
		private float m_PosX;
		private float m_PosY;
		private bool m_IsSelected;
		private bool m_IsMove;
		private bool m_IsRelease;
		private bool m_IsVisible;

		private List<LinkSend> m_LinkSendList;
		private List<LinkReceive> m_LinkReceiveList;

		/// <summary>
		/// Takes byte IDs and widens them to int, so each stored ID lies in 0..255. No starts at
		/// -1, and the position stays at 0,0 from field defaults. The item starts visible but not
		/// selected, moving or released.
		/// </summary>
		public ObjectItem(byte type, byte element, byte discern)
		{
			m_No = -1;
			m_TypeID = type;
			m_ElementID = element;
			m_DiscernID = discern;
			m_IconImage = null;
			m_IsSelected = false;
			m_IsMove = false;
			m_IsRelease = false;
			m_IsVisible = true;

			m_Params = new List<RegistValue>();
			m_LinkSendList = new List<LinkSend>();
			m_LinkReceiveList = new List<LinkReceive>();

			// Each list starts with one default entry: a RegistValue with DataType "terminator",
			// an unset LinkSend and an unset LinkReceive. So Count is 1, not 0, on a new item.
			m_Params.Add(new RegistValue());
			m_LinkSendList.Add(new LinkSend());
			m_LinkReceiveList.Add(new LinkReceive());
		}

		/// <summary>
		/// Same state as the byte constructor, with all three IDs 0.
		/// </summary>
		public ObjectItem()
		{
			m_No = -1;
			m_TypeID = 0;
			m_ElementID = 0;
			m_DiscernID = 0;
			m_IconImage = null;
			m_IsSelected = false;
			m_IsMove = false;
			m_IsRelease = false;
			m_IsVisible = true;

			m_Params = new List<RegistValue>();
			m_LinkSendList = new List<LinkSend>();
			m_LinkReceiveList = new List<LinkReceive>();

			m_Params.Add(new RegistValue());
			m_LinkSendList.Add(new LinkSend());
			m_LinkReceiveList.Add(new LinkReceive());
		}


		public int No
		{
			get { return m_No; }
			set { m_No = value; }
		}

		public int TypeID
		{
			get { return m_TypeID; }
			set { m_TypeID = value; }
		}

		public int ElementID
		{
			get { return m_ElementID; }
			set { m_ElementID = value; }
		}

		public int DiscernID
		{
			get { return m_DiscernID; }
			set { m_DiscernID = value; }
		}

		/// <summary>
		/// Getter only: callers change the contents of this list but cannot replace it.
		/// </summary>
		public List<RegistValue> Params
		{
			get { return m_Params; }
		}

		public float PosX
		{
			get { return m_PosX; }
			set { m_PosX = value; }
		}

		public float PosY
		{
			get { return m_PosY; }
			set { m_PosY = value; }
		}

		public System.Drawing.Bitmap IconImage
		{
			get { return m_IconImage; }
			set { m_IconImage = value; }
		}

		public bool IsSelected
		{
			get { return m_IsSelected; }
			set { m_IsSelected = value; }
		}

		public bool IsMove
		{
			get { return m_IsMove; }
			set { m_IsMove = value; }
		}

		public bool IsRelease
		{
			get { return m_IsRelease; }
			set { m_IsRelease = value; }
		}

		public bool IsVisible
		{
			get { return m_IsVisible; }
			set { m_IsVisible = value; }
		}

		public List<LinkSend> LinkSends
		{
			get { return m_LinkSendList; }
		}

		public List<LinkReceive> LinkReceives
		{
			get { return m_LinkReceiveList; }
		}

	}


	class RegistValue
	{
		/// <summary>
		/// The field initializers give these defaults. The parameterless constructor keeps them,
		/// while the three-argument one overwrites all three.
		/// </summary>
		private string m_DataType = "terminator";
		private string m_Value = "none";
		private string m_Name = "none";

		public RegistValue(string type, string value, string name)
		{
			m_DataType = type;
			m_Value = value;
			m_Name = name;
		}

		public RegistValue()
		{

		}

		public string DataType
		{
			get { return m_DataType; }
			set { m_DataType = value; }
		}

		public string Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}
	}


	class ObjectList
	{
		private List<ObjectItem> m_ObjectItems;

		/// <summary>
		/// Starts with one default ObjectItem (IDs 0,0,0 and No -1), which Clear also removes.
		/// </summary>
		public ObjectList()
		{
			m_ObjectItems = new List<ObjectItem>();

			m_ObjectItems.Add(new ObjectItem());
		}

		public void Clear()
		{
			m_ObjectItems.Clear();
		}

		public void Add(ObjectItem item)
		{
			m_ObjectItems.Add(item);
		}

		/// <summary>
		/// The IDs are cast to byte. In an unchecked context out-of-range values wrap, so 300
		/// becomes 44 and -1 becomes 255, and the item stores the wrapped value.
		/// </summary>
		public void Add(int type, int element, int discern)
		{
			ObjectItem item = new ObjectItem((byte)type, (byte)element, (byte)discern);
			Add(item);
		}

		public void Insert(int idx, ObjectItem item)
		{
			m_ObjectItems.Insert(idx, item);
		}

		public void Insert(int idx, int type, int element, int discern)
		{
			ObjectItem item = new ObjectItem((byte)type, (byte)element, (byte)discern);
			Insert(idx, item);
		}

		public void Remove(ObjectItem item)
		{
			m_ObjectItems.Remove(item);
		}

		/// <summary>
		/// Compares the given ints with the stored IDs and removes only the first item matching all
		/// three. The break leaves the foreach at once, because continuing over the changed list
		/// would throw InvalidOperationException. No match changes nothing.
		/// </summary>
		public void Remove(int type, int element, int discern)
		{
			foreach (ObjectItem item in m_ObjectItems)
			{
				if ((item.TypeID == type) && (item.ElementID == element) && (item.DiscernID == discern))
				{
					Remove(item);
					break;
				}
			}
		}

		public List<ObjectItem> ObjectItems
		{
			get { return m_ObjectItems; }
		}
	}


	class LinkSend
	{
		private int m_LinkNo;
		private int m_TargetNo;
		/// <summary>
		/// Set separately from TargetNo; neither setter updates the other.
		/// </summary>
		private ObjectItem m_TargetItem;
		private int m_SenderNo;
		private ObjectItem m_SenderItem;
		private bool m_IsSelected;
		private bool m_IsVisible;

		/// <summary>
		/// All numbers start at -1 and the item references at null. A new link is visible and not
		/// selected.
		/// </summary>
		public LinkSend()
		{
			m_LinkNo = -1;
			m_TargetNo = -1;
			m_TargetItem = null;
			m_SenderNo = -1;
			m_SenderItem = null;
			m_IsSelected = false;
			m_IsVisible = true;
		}


		public int LinkNo
		{
			get { return m_LinkNo; }
			set { m_LinkNo = value; }
		}

		public int TargetNo
		{
			get { return m_TargetNo; }
			set { m_TargetNo = value; }
		}

		public ObjectItem TargetItem
		{
			get { return m_TargetItem; }
			set { m_TargetItem = value; }
		}

		public int SenderNo
		{
			get { return m_SenderNo; }
			set { m_SenderNo = value; }
		}

		public ObjectItem SenderItem
		{
			get { return m_SenderItem; }
			set { m_SenderItem = value; }
		}

		public bool IsSelected
		{
			get { return m_IsSelected; }
			set { m_IsSelected = value; }
		}

		public bool IsVisible
		{
			get { return m_IsVisible; }
			set { m_IsVisible = value; }
		}
	}


	class LinkReceive
	{
		private int m_LinkNo;
		private int m_SenderNo;
		private ObjectItem m_SenderItem;
		private int m_TargetNo;
		private ObjectItem m_TargetItem;

		/// <summary>
		/// Same unset defaults as LinkSend, but without selection or visibility state.
		/// </summary>
		public LinkReceive()
		{
			m_LinkNo = -1;
			m_SenderNo = -1;
			m_SenderItem = null;
			m_TargetNo = -1;
			m_TargetItem = null;
		}


		public int LinkNo
		{
			get { return m_LinkNo; }
			set { m_LinkNo = value; }
		}

		public int SenderNo
		{
			get { return m_SenderNo; }
			set { m_SenderNo = value; }
		}

		public ObjectItem SenderItem
		{
			get { return m_SenderItem; }
			set { m_SenderItem = value; }
		}

		public int TargetNo
		{
			get { return m_TargetNo; }
			set { m_TargetNo = value; }
		}

		public ObjectItem TargetItem
		{
			get { return m_TargetItem; }
			set { m_TargetItem = value; }
		}
	}
}
