/*
 * Defines an attribute, usable only on classes, that tags a class with a name and a parent
 * container name.
 */
using System;

namespace GalneVan.Tools.AlvaVan
{
	[AttributeUsage(AttributeTargets.Class)]
	public class NavigationInfoAttribute : Attribute
	{
		string name, parentcontainer;

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string ParentContainer
		{
			get { return parentcontainer; }
			set { parentcontainer = value; }
		}

		/// <summary>
		/// Both values are stored without checks, so null or empty strings pass through unchanged.
		/// </summary>
		public NavigationInfoAttribute(string name, string parentcontainer)
		{
			Name = name;
			ParentContainer = parentcontainer;
		}
	}
}
