using System.Collections.Generic;


namespace LayoutObject
{
	class Individual
	{
		private int no;
		private string name;
		private string dataType;
		private string defaultParam;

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

		public Element()
		{
			Individual individual = null;

			no = -1;
			name = "none";
			iconDataName = "none";

			individuals = new List<Individual>();

			individual = new Individual();
			individuals.Add(individual);
		}

		public void Clear()
		{
			individuals.Clear();
		}

		public void Add(Individual indiv)
		{
			individuals.Add(indiv);
		}

		public void Add(string name)
		{
			Individual indiv = null;
			indiv = new Individual();
			indiv.Name = name;
			Add(indiv);
		}

		public void Insert(int index, Individual indiv)
		{
			individuals.Insert(index, indiv);
		}

		public void Insert(int index, string name)
		{
			Individual indiv = null;
			indiv = new Individual();
			indiv.Name = name;
			Insert(index, indiv);
		}

		public void Remove(Individual indiv)
		{
			individuals.Remove(indiv);
		}

		public void Remove(string name)
		{
			Individual indiv;
			foreach (Individual indiv_nextIndiv in Individuals)
			{
				indiv = indiv_nextIndiv;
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

		public Type()
		{
			Element element = null;

			no = -1;
			name = "none";

			elements = new List<Element>();

			element = new Element();
			elements.Add(element);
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
			Element element = null;
			element = new Element();
			element.Name = name;
			Add(element);
		}

		public void Insert(int index, Element element)
		{
			elements.Insert(index, element);
		}

		public void Insert(int index, string name)
		{
			Element element = null;
			element = new Element();
			element.Name = name;
			Insert(index, element);
		}

		public void Remove(Element element)
		{
			elements.Remove(element);
		}

		public void Remove(string name)
		{
			Element element;
			foreach (Element element_nextElement in Elements)
			{
				element = element_nextElement;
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
			Type type = null;

			types = new List<Type>();

			type = new Type();
			types.Add(type);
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
			Type type = null;
			type = new Type();
			type.Name = name;
			Add(type);
		}

		public void Insert(int index, Type type)
		{
			types.Insert(index, type);
		}

		public void Insert(int index, string name)
		{
			Type type = null;
			type = new Type();
			type.Name = name;
			Insert(index, type);
		}

		public void Remove(Type type)
		{
			types.Remove(type);
		}

		public void Remove(string name)
		{
			Type type;
			foreach (Type type_nextType in types)
			{
				type = type_nextType;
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
