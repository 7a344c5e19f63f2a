using System;
using System.Xml;
using System.Text;
using System.IO;

namespace Docs.Excel
{
	/// <summary>
	/// Format record.
	/// </summary>
	internal struct Format
	{
		#region Fields
		/// <summary>
		/// Index of format.
		/// </summary>
		public readonly short FormatIndex;
		
		/// <summary>
		/// Length of format code.
		/// </summary>
		private short Length;
		
		/// <summary>
		/// Format code.
		/// </summary>
		public readonly string FormatString;
		#endregion Fields

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the Format struct.
		/// </summary>
		/// <param name='Biff'>
		/// Generic record.
		/// </param>
		/// <exception cref="ExcelDataFormatException">
		/// When the input data is incorrect.
		/// </exception>
		public Format(GenericBiff Biff) {
			// Any read failure, including short data, becomes an ExcelDataFormatException with the
			// cause kept as inner.
			try {
				BinaryReader readData = new BinaryReader(Biff.GetDataStream());
				FormatIndex = readData.ReadInt16();
				Length = readData.ReadInt16();
				FormatString = StringFactory.ReadComplexString(readData, Length);
			} catch (Exception excep) {
				throw new ExcelDataFormatException("Invalid data of Format record.", excep);
			}
		}

		/// <summary>
		/// Initializes a new instance of the Format struct.
		/// </summary>
		/// <param name='Node'>
		/// Xml node.
		/// </param>
		/// <exception cref="ExcelDataFormatException">
		/// When the input data is incorrect.
		/// </exception>
		public Format(XmlNode Node) {
			// Defaults apply when an attribute is absent: id 0 and the "@" code. Length stays 1
			// whatever formatCode holds.
			Length = 1;
			FormatIndex = 0;
			FormatString = "@";
			
			XmlAttributeCollection attrs = Node.Attributes;
			// Unknown attributes are rejected instead of ignored; a duplicate attribute simply
			// overwrites the earlier value.
			foreach (XmlAttribute attr in attrs) {
				switch(attr.Name) {
				case "numFmtId":
					if (!short.TryParse(attr.InnerText, out FormatIndex))
						throw new ExcelDataFormatException("Incorrect Id of numFmt tag. Id = " + attr.InnerText + ".");
					break;
				case "formatCode":
					FormatString = attr.InnerText;
					break;
				default:
					throw new ExcelDataFormatException("Unknown attribute " + attr.Name + " of numFmt tag.");
				}
			}
		}

		/// <summary>
		/// Index is cut to short with no check.
		/// </summary>
		public Format(string FormatStr, int Index) {
			FormatIndex = (short) Index;
			Length = (short) FormatStr.Length;
			FormatString = FormatStr;
		}
		#endregion Constructors
		
		#region Methods		
		/// <summary>
		/// Create Xml attributes for this format.
		/// </summary>
		/// <returns>Xml attributes.</returns>
		public string CreateTagNumFmt() {
			StringBuilder builder = new StringBuilder();

			// Only the format code is escaped; the numeric id needs none.
			builder.Append("<numFmt numFmtId=\"" + FormatIndex + "\" formatCode=\"" + XmlValidateString() + "\" />");
			
			return builder.ToString();
		}
		
		/// <summary>
		/// Changes symnbols that not valide to xml.
		/// </summary>
		/// <returns>The validate xml string.</returns>
		private string XmlValidateString() {
			string validstr;
			
			// Ampersand must be replaced first, or the entities added after it would be escaped
			// twice.
			validstr = FormatString.Replace("&", "&amp;");
			validstr = validstr.Replace("\"", "&quot;");
			validstr = validstr.Replace("<", "&lt;");
			validstr = validstr.Replace(">", "&gt;");
			
			return validstr;
		}
		
		public void WriteTo(WorkbookWriter writer) {
			// Header fields are written with NotCryptedWrite, the body with Write.
			writer.NotCryptedWrite((short) 0x041E);
			// Body size is 2 bytes of index, 2 of length, 1 flag byte and 2 per character; for
			// "0.00" that is 5 + 4*2 = 13.
			writer.NotCryptedWrite((short) (5 + Length * 2));
			writer.Write(FormatIndex);
			writer.Write(Length);
			// Flag 1 marks the code as two-byte characters.
			writer.Write((byte) 1);
			writer.Write(Encoding.Unicode.GetBytes(FormatString));
		}
		#endregion Methods
	}
}
