using System;
using System.Collections;

namespace Docs.Html
{
	/// <summary>
	/// A collection of attributes
	/// </summary>
	public class HtmlAttributeCollection : CollectionBase
	{
		public HtmlAttributeCollection()
		{

		}

        /// <summary>
        /// Add an item to the collection
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public int Add(HtmlAttribute attribute) 
		{
			// Returns the index of the new item, while Add(string, string) returns the attribute
			// itself.
			return List.Add(attribute);
		}
	
		/// <summary>
		/// Create a value and add it in one go
		/// </summary>
		/// <param name="name"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public HtmlAttribute Add(string name, string value)
		{
			HtmlAttribute attribute = new HtmlAttribute(name, value);
			List.Add(attribute);
			return attribute;
		}

		/// <summary>
		/// The item at a certain index
		/// </summary>
		public HtmlAttribute this[int index] 
		{
			get 
			{
				return (HtmlAttribute)List[index];
			}
			set 
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Get an item by name
		/// </summary>
		public HtmlAttribute this[string name]
		{
			get 
			{
				int i = IndexOf(name);
				if (i == -1) 
					return null;
				else 
					return this[IndexOf(name)];
			}
		}

		/// <summary>
		/// Get the index of an item in the collection by its name
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public int IndexOf(string name) 
		{
			for (int i = 0; i < List.Count; i++) 
			{
				// Names are compared after ToLower, so lookup ignores case, and with duplicate
				// names the first one wins. A null name, or a stored attribute whose Name is null,
				// throws NullReferenceException.
				if (this[i].Name.ToLower().Equals(name.ToLower())) 
					return i;
			}
			return -1;
		}
	}
}
