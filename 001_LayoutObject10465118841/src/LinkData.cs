/*
 * Holds numbered, named, coloured link entries and an ordered list of them. A new LinkDataList
 * starts with one default entry (No -1, Name "none", black), so it is not empty until Clear is
 * called. The name-based Add and Insert build a default entry and set only its name.
 */
using System.Collections.Generic;


namespace LayoutObject
{
	class LinkData
	{
		private int no;
		private string name;
		private System.Drawing.Color color;

		public LinkData()
		{
			no = -1;
			name = "none";
			color = System.Drawing.Color.Black;
		}


		public int No
		{
			get { return no; }
			set { no = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public System.Drawing.Color Color
		{
			get { return color; }
			set { color = value; }
		}
	}


	class LinkDataList
	{
		private List<LinkData> linkDatas;

		public LinkDataList()
		{
			linkDatas = new List<LinkData>();

			linkDatas.Add(new LinkData());
		}

		public void Clear()
		{
			linkDatas.Clear();
		}

		public void Add(LinkData linkData)
		{
			linkDatas.Add(linkData);
		}

		public void Add(string name)
		{
			LinkData linkData = new LinkData();
			linkData.Name = name;
			Add(linkData);
		}

		public void Insert(int index, LinkData linkData)
		{
			linkDatas.Insert(index, linkData);
		}

		public void Insert(int index, string name)
		{
			LinkData linkData = new LinkData();
			linkData.Name = name;
			Insert(index, linkData);
		}

		public void Remove(LinkData linkData)
		{
			linkDatas.Remove(linkData);
		}

		/// <summary>
		/// Removes only the first entry whose name matches. The break leaves the loop right after
		/// the removal, because continuing a foreach over a list changed inside it throws
		/// InvalidOperationException. A name with no match leaves the list unchanged.
		/// </summary>
		public void Remove(string name)
		{
			foreach (LinkData linkData in linkDatas)
			{
				if (linkData.Name == name)
				{
					Remove(linkData);
					break;
				}
			}
		}

		public List<LinkData> LinkDatas
		{
			get { return linkDatas; }
		}
	}
}
