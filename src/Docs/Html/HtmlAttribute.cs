using System;
using System.ComponentModel;

namespace Docs.Html
{
	/// <summary>
	/// An HTML Attribute
	/// </summary>
	public class HtmlAttribute
	{
		protected string mName;
		protected string mValue;

		public HtmlAttribute() 
		{
			mName = "Unnamed";
			mValue = "";
		}

		public HtmlAttribute(string name, string value) 
		{
			mName = name;
			mValue = value;
		}
		/// <summary>
		/// The name of the attribute
		/// </summary>
		[Description("The name of the attribute")]
		[Category("General")]
		public string Name 
		{
			get 
			{
				return mName;
			}
			set
			{
			    mName = value;
			}
		}

        /// <summary>
        /// The value of the attribute
        /// </summary>
		[Description("The value of the attribute")]
		[Category("General")]
		public string Value 
		{
			get 
			{
				return mValue;
			}
			set
			{
				mValue = value;
			}
		}

		/// <summary>
		/// A string representation of this attribute
		/// </summary>
		/// <returns></returns>
		public override string ToString() 
		{
			// A null value gives the bare name, as for a boolean attribute. The empty string from
			// the default constructor gives name="". The value is not encoded here.
			if (mValue == null) 
				return mName;
			else
				return mName + "=\"" + mValue + "\"";
		}

		[Category("Output")]
		[Description("The HTML to represent this attribute")]
		public string HTML 
		{
			get 
			{
				if (mValue == null)
					return mName;
				else
					return mName + "=\"" + HtmlEncoder.EncodeValue(mValue) + "\"";
			}
		}
		[Description("The XHTML to represent this attribute")]
		[Category("Output")]
		public string XHTML 
		{
			get 
			{
				// The name is lowercased, as XHTML requires; a null value gives the name alone.
				// The value is kept as given and encoded. Example: name "ID", value "Main" gives
				// id="Main".
				if (mValue == null)
					return mName.ToLower();
				else
					return mName.ToLower() + "=\"" + HtmlEncoder.EncodeValue(mValue) + "\"";
			}
		}

	}
}
