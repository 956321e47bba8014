/*
 * Describes a four-level catalog: a TypeList of Types, each Type holding Elements, and each
 * Element holding Individuals that carry a data type and a default parameter. Every container's
 * constructor adds one default child. So a new TypeList already holds one Type, which contains one
 * Element, which contains one Individual, all named "none" with No -1. Each level offers the same
 * Clear, and the same Add, Insert and Remove by reference or by name.
 */
using System.Collections.Generic;


namespace LayoutObject
{
	class Individual
	{
		private int no;
		private string name;
		private string dataType;
		private string defaultParam;

		/// <summary>
		/// These defaults match RegistValue's: DataType "terminator" and the value "none".
		/// </summary>
		public Individual()
		{
			no = -1;
			name = "none";
			dataType = "terminator";
			defaultParam = "none";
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

		public string DataType
		{
			get { return dataType; }
			set { dataType = value; }
		}

		public string DefaultParam
		{
			get { return defaultParam; }
			set { defaultParam = value; }
		}
	}


	class Element
	{
		private int no;
		private string name;
		private string iconDataName;
		private List<Individual> individuals;

		/// <summary>
		/// Starts with one default Individual; Clear removes that one as well, leaving an empty
		/// list.
		/// </summary>
		public Element()
		{
			no = -1;
			name = "none";
			iconDataName = "none";

			individuals = new List<Individual>();

			individuals.Add(new Individual());
		}

		public void Clear()
		{
			individuals.Clear();
		}

		public void Add(Individual indiv)
		{
			individuals.Add(indiv);
		}

		/// <summary>
		/// Only the name differs from a default Individual; No stays -1 and DataType stays
		/// "terminator".
		/// </summary>
		public void Add(string name)
		{
			Individual indiv = new Individual();
			indiv.Name = name;
			Add(indiv);
		}

		/// <summary>
		/// List&lt;T&gt;.Insert accepts indexes 0..Count; any index outside that throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void Insert(int index, Individual indiv)
		{
			individuals.Insert(index, indiv);
		}

		public void Insert(int index, string name)
		{
			Individual indiv = new Individual();
			indiv.Name = name;
			Insert(index, indiv);
		}

		public void Remove(Individual indiv)
		{
			individuals.Remove(indiv);
		}

		/// <summary>
		/// Removes the first Individual with this name. The break is required because removing
		/// inside the foreach invalidates the enumerator.
		/// </summary>
		public void Remove(string name)
		{
			foreach (Individual indiv in Individuals)
			{
				if (indiv.Name == name)
				{
					Remove(indiv);
					break;
				}
			}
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

		public string IconDataName
		{
			get { return iconDataName; }
			set { iconDataName = value; }
		}

		public List<Individual> Individuals
		{
			get { return individuals; }
		}
	}


	class Type
	{
		private int no;
		private string name;
		private List<Element> elements;

		/// <summary>
		/// A new Type holds one default Element, which in turn holds one default Individual.
		/// </summary>
		public Type()
		{
			no = -1;
			name = "none";

			elements = new List<Element>();

			elements.Add(new Element());
		}

		public void Clear()
		{
			elements.Clear();
		}

		public void Add(Element element)
		{
			elements.Add(element);
		}

		public void Add(string name)
		{
			Element element = new Element();
			element.Name = name;
			Add(element);
		}

		public void Insert(int index, Element element)
		{
			elements.Insert(index, element);
		}

		public void Insert(int index, string name)
		{
			Element element = new Element();
			element.Name = name;
			Insert(index, element);
		}

		public void Remove(Element element)
		{
			elements.Remove(element);
		}

		/// <summary>
		/// Add allows duplicate names, so only the first matching Element is removed.
		/// </summary>
		public void Remove(string name)
		{
			foreach (Element element in Elements)
			{
				if (element.Name == name)
				{
					Remove(element);
					break;
				}
			}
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

		public List<Element> Elements
		{
			get { return elements; }
		}
	}


	class TypeList
	{
		private List<Type> types;

		public TypeList()
		{
			types = new List<Type>();

			types.Add(new Type());
		}

		public void Clear()
		{
			types.Clear();
		}

		public void Add(Type type)
		{
			types.Add(type);
		}

		public void Add(string name)
		{
			Type type = new Type();
			type.Name = name;
			Add(type);
		}

		public void Insert(int index, Type type)
		{
			types.Insert(index, type);
		}

		public void Insert(int index, string name)
		{
			Type type = new Type();
			type.Name = name;
			Insert(index, type);
		}

		public void Remove(Type type)
		{
			types.Remove(type);
		}

		/// <summary>
		/// Same first-match removal as the lower levels; a name with no match changes nothing.
		/// </summary>
		public void Remove(string name)
		{
			foreach (Type type in types)
			{
				if (type.Name == name)
				{
					Remove(type);
					break;
				}
			}
		}


		public List<Type> Types
		{
			get { return types; }
		}
	}
}
