/*
 * Reads and writes an Open Packaging Conventions zip package. A package is a set of named
 * byte-array parts, with package-level and per-part relationship lists, and a content-type table
 * kept as defaults by extension and overrides by part name. To write, callers use CreatePart and
 * CreateRelationship, fill each part's PartData, then call Save, which streams every part and its
 * relationship entry, then [Content_Types].xml and _rels/.rels, to basePackageStream. Extract goes
 * the other way: it buffers every zip entry, loads the content types, and rebuilds the parts with
 * their relationships. Save and Extract both use CreateRelationshipEntryName to locate a part's
 * relationship entry.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace Docs.Excel
	{
	internal class Package
		{
		List<PackagePart> packagePartList;
		List<Relationship> relationshipList;

		/// <summary>
		/// Keys are file extensions without the dot, such as "png", and values are content types;
		/// SortedList keeps CreateContentTypeXml output ordered by key.
		/// </summary>
		SortedList<string, string> defaultContentTypes;
		/// <summary>
		/// Keys are part names with their leading slash, such as "/xl/workbook.xml", matching the
		/// parts' Uri.OriginalString.
		/// </summary>
		SortedList<string, string> overrideContentTypes;
		/// <summary>
		/// Zip target for Save and zip source for Extract; this class never closes it.
		/// </summary>
		Stream basePackageStream;
		// Set by the writer like PackagePart.compression; Save stores [Content_Types].xml and
		// _rels/.rels without compression when it is NotCompressed.
		internal CompressionOption compression;


		internal Package(Stream basePackageStream)
			{
			this.defaultContentTypes = new SortedList<string, string>();
			this.overrideContentTypes = new SortedList<string, string>();

			this.packagePartList = new List<PackagePart>();
			this.relationshipList = new List<Relationship>();

			this.basePackageStream = basePackageStream;
			}


		/// <summary>
		/// Registers the part and its content type in one step. A type ending in "+xml" becomes an
		/// override for this exact part name. Any other type becomes a default for the extension,
		/// so "/xl/media/image1.png" with "image/png" adds Default "png". The first type seen for a
		/// key wins and later ones are ignored. contentType needs at least four characters, and a
		/// non-"+xml" part needs an extension, or Substring throws.
		/// </summary>
		public PackagePart CreatePart(Uri partUri, string contentType)
			{
			PackagePart new_packagePart = new PackagePart(this, partUri, contentType);
			this.packagePartList.Add(new_packagePart);

			string contentTypeKey = partUri.OriginalString;
			if (contentType.Substring(contentType.Length - 4, 4) == "+xml")
				{
				if (overrideContentTypes.ContainsKey(contentTypeKey) == false)
					this.overrideContentTypes.Add(contentTypeKey, contentType);
				}
			else
				{
				contentTypeKey = System.IO.Path.GetExtension(contentTypeKey);
				contentTypeKey = contentTypeKey.Substring(1, contentTypeKey.Length - 1);

				if (defaultContentTypes.ContainsKey(contentTypeKey) == false)
					this.defaultContentTypes.Add(contentTypeKey, contentType);
				}
			
			return new_packagePart;
			}

		/// <summary>
		/// Matches on OriginalString, so "/xl/workbook.xml" and "xl/workbook.xml" are different
		/// parts; returns the first match, or null.
		/// </summary>
		public PackagePart GetPart(Uri partUri)
			{
			PackagePart result = null;
			foreach (PackagePart p in this.packagePartList)
				{
				if (p.Uri.OriginalString == partUri.OriginalString)
					{
					result = p;
					break;
					}
				}
			return result;
			}

		/// <summary>
		/// Package-level relationship with no source part, written to _rels/.rels by Save. Ids
		/// follow the list count, so the first is rId1; Extract does not read _rels/.rels back, so
		/// after reading this list starts empty.
		/// </summary>
		public Relationship CreateRelationship(Uri targetUri, TargetMode targetMode, string relationshipType)
			{
			string new_id = "rId" + (this.relationshipList.Count + 1).ToString();

			Relationship new_relationship = new Relationship(this, null,
				targetUri, targetMode, relationshipType, new_id);

			this.relationshipList.Add(new_relationship);

			return new_relationship;
			}

		public Relationship GetRelationship(string id)
			{
			Relationship result = null;
			foreach (Relationship r in this.relationshipList)
				{
				if (r.Id == id)
					{
					result = r;
					break;
					}
				}
			return result;
			}

		/// <summary>
		/// Compares with Uri equality, not OriginalString as GetPart does, and keeps scanning after
		/// a match.
		/// </summary>
		public bool HasPackagePart(Uri partUri)
			{
			bool found = false;

			foreach (PackagePart part in this.packagePartList)
				{
				if (part.Uri == partUri)
					{
					found = true;
					}
				}

			return found;
			}

		/// <summary>
		/// Every part's PartData must be set, since it is written as is. The content-type and
		/// package relationship entries are built from the tables as they stand when Save runs.
		/// </summary>
		public void Save()
			{
			ZipOutputStream zipStream = new ZipOutputStream(this.basePackageStream);
			// Without Zip64 extra fields, which other spreadsheet programs refuse in a package.
			zipStream.UseZip64 = ICSharpCode.SharpZipLib.Zip.UseZip64.Off;

			// 添加Part.
			foreach (PackagePart part in packagePartList)
				{
				// Zip entry names carry no leading slash, so "/xl/workbook.xml" is stored as
				// "xl/workbook.xml".
				ZipEntry partStreamEntry = new ZipEntry(part.Uri.OriginalString.Substring(1));
				if (part.compression == CompressionOption.NotCompressed) partStreamEntry.CompressionMethod = ICSharpCode.SharpZipLib.Zip.CompressionMethod.Stored;
				zipStream.PutNextEntry(partStreamEntry);
				zipStream.Write(part.PartData, 0, part.PartData.Length);
				zipStream.CloseEntry();

				if (part.HasRelationship == true)
					{
					byte[] partRelationshipData = CreateRelationshipXmlDocument(part.GetRelationshipList());
					ZipEntry relationshipEntry = new ZipEntry(CreateRelationshipEntryName(part.Uri.OriginalString));
					// The relationship entry follows its own part's compression choice.
					relationshipEntry.CompressionMethod = partStreamEntry.CompressionMethod;
					zipStream.PutNextEntry(relationshipEntry);
					zipStream.Write(partRelationshipData, 0, partRelationshipData.Length);
					zipStream.CloseEntry();
					}
				}

			// 添加主要的XML资料.

			byte[] data_ContentType = CreateContentTypeXml();
			ZipEntry data_ContentTypeEntry = new ZipEntry("[Content_Types].xml");
			if (this.compression == CompressionOption.NotCompressed) data_ContentTypeEntry.CompressionMethod = ICSharpCode.SharpZipLib.Zip.CompressionMethod.Stored;
			zipStream.PutNextEntry(data_ContentTypeEntry);
			zipStream.Write(data_ContentType, 0, data_ContentType.Length);
			zipStream.CloseEntry();

			byte[] data_Relationship = CreateRelationshipXmlDocument(this.relationshipList);
			ZipEntry data_RelationshipEntry = new ZipEntry("_rels/.rels");
			// _rels/.rels follows the package-level setting already applied to
			// [Content_Types].xml.
			data_RelationshipEntry.CompressionMethod = data_ContentTypeEntry.CompressionMethod;
			zipStream.PutNextEntry(data_RelationshipEntry);
			zipStream.Write(data_Relationship, 0, data_Relationship.Length);
			zipStream.CloseEntry();

			// Finish writes the zip central directory; zipStream is not closed, so
			// basePackageStream is left open for the caller.
			zipStream.Finish();
			}

		public void Extract()
			{
			// Keyed by entry name with no leading slash; Add throws if the zip holds the same name
			// twice.
			SortedList<string, byte[]> partList = new SortedList<string, byte[]>();

			#region List, read zip.
			ZipInputStream zip = new ZipInputStream(this.basePackageStream);

			byte[] data = null;
			byte[] buffer = new byte[4096];
			int count;
			ZipEntry entry = zip.GetNextEntry();

			do
				{
				MemoryStream entryStream = new MemoryStream();
				// Copies the current entry in 4096-byte chunks until Read returns 0 at the end of
				// that entry.
				while ((count = zip.Read(buffer, 0, buffer.Length)) > 0)
					{
					entryStream.Write(buffer, 0, count);
					}
				data = entryStream.ToArray();
				// Folder entries, which some zip tools add, are no parts.
				if (!entry.IsDirectory) partList.Add(entry.Name, data);

				entry = zip.GetNextEntry();
				} while (entry != null);

			#endregion

			#region Analize.

			// 读取content type.
			if (partList.ContainsKey("[Content_Types].xml") == false)
				{
				// Without [Content_Types].xml, no part can be given a type.
				throw new Exception("Not found [Content_Types].xml");
				}
			else
				{
				ReadContentTypeXml(partList["[Content_Types].xml"]);
				// These two entries are package metadata, not parts, and package-level
				// relationships are not loaded into relationshipList.
				partList.Remove("[Content_Types].xml");
				partList.Remove("_rels/.rels");
				}

			// 创建 Part
			IList<string> tempPartList = partList.Keys;
			PackagePart currentPackagePart = null;
			string currentEntryName = null;
			string currentExtension = null;

			foreach (string partName in tempPartList)
				{
				// The slash is restored so the name matches override keys; an override for the
				// exact name is used before any extension default.
				if (overrideContentTypes.ContainsKey("/" + partName) == true)
					{
					currentPackagePart = new PackagePart(this, new Uri("/" + partName, UriKind.Relative)
						, overrideContentTypes["/" + partName], partList[partName]);
					}
				else
					{
					currentExtension = Path.GetExtension(partName);

					// Relationship entries without an override are not parts; each is read below
					// through the part that owns it.
					if (currentExtension == ".rels")
						{ continue; }

					// Default keys have no dot, so ".png" looks up "png"; an extension missing
					// from the table makes the indexer throw KeyNotFoundException.
					currentPackagePart = new PackagePart(this, new Uri("/" + partName, UriKind.Relative)
						, defaultContentTypes[currentExtension.Substring(1)], partList[partName]);
					}

				// 读取关联.
				currentEntryName = CreateRelationshipEntryName(currentPackagePart.Uri.OriginalString);
				// For part "/xl/workbook.xml", this looks for the entry
				// "xl/_rels/workbook.xml.rels".
				if (partList.ContainsKey(currentEntryName))
					{
					ReadRelationship(currentPackagePart, partList[currentEntryName]);
					}

				// 添加.
				packagePartList.Add(currentPackagePart);
				}
			#endregion
			}

		#region 一堆关联的函数.
		/// <summary>
		/// Encoding.UTF8 makes the output start with a byte order mark. Defaults for xml and rels
		/// are always written first, then the stored defaults and overrides in key order.
		/// </summary>
		private byte[] CreateContentTypeXml()
			{
			MemoryStream resultStream = new MemoryStream();
			StreamWriter writer = new StreamWriter(resultStream, Encoding.UTF8);
			writer.Write(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes"" ?>");
			writer.Write(@"<Types xmlns=""http://schemas.openxmlformats.org/package/2006/content-types"">");

			// 預先存了xml 与 rels
			writer.Write("<Default Extension=\"xml\" ContentType=\"application/xml\" />" +
			"<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\" />");

			IList<string> keyList = this.defaultContentTypes.Keys;
			string targetKey;
			foreach (string s in keyList)
				{
				targetKey = s;
				writer.Write(@"<Default Extension=""" + targetKey + @""" ContentType=""" + this.defaultContentTypes[targetKey] + @""" />");
				}

			keyList = this.overrideContentTypes.Keys;
			foreach (string s in keyList)
				{
				targetKey = s;
				writer.Write(@"<Override PartName=""" + targetKey + @""" ContentType=""" + this.overrideContentTypes[targetKey] + @""" />");
				}

			writer.Write("</Types>");

			writer.Flush();

			return resultStream.ToArray();
			}

		private void ReadContentTypeXml(byte[] data_ContentType)
			{
			XmlDocument tempDocument = new XmlDocument();
			// A null resolver keeps Load from fetching external DTDs or entities.
			tempDocument.XmlResolver = null;
			tempDocument.Load(new MemoryStream(data_ContentType));

			if (tempDocument.HasChildNodes == false)
				{
				throw new Exception("Invalid data of [Content_Type].xml");
				}

			XmlNode rootNode = tempDocument.GetElementsByTagName("Types")[0];
			foreach (XmlNode child in rootNode.ChildNodes)
				{
				if (child.Name == "Default")
					{
					// Attributes are read by position: the first is taken as Extension or PartName
					// and the second as ContentType. A duplicate key throws from Add.
					defaultContentTypes.Add(child.Attributes[0].Value, child.Attributes[1].Value);
					}
				else if (child.Name == "Override")
					{
					overrideContentTypes.Add(child.Attributes[0].Value, child.Attributes[1].Value);
					}
				else
					{
					// Any other child element, or a comment, stops the read.
					throw new Exception("Unknown child tag of tag \"Types\". Name of child tag = " + child.Name + ".");
					}
				}
			}

		/// <summary>
		/// Each attribute's closing quote is written at the start of the next Write, giving
		/// &lt;Relationship Id="rId1" Type="..." Target="worksheets/sheet1.xml" /&gt;. Only Target
		/// is escaped, and TargetMode appears only for External.
		/// </summary>
		private byte[] CreateRelationshipXmlDocument(List<Relationship> relList)
			{
			MemoryStream resultStream = new MemoryStream();
			StreamWriter writer = new StreamWriter(resultStream, Encoding.UTF8);
			writer.Write(@"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes"" ?>");
			writer.Write(@"<Relationships xmlns=""http://schemas.openxmlformats.org/package/2006/relationships"">");

			foreach (Relationship rel in relList)
				{
				writer.Write(@"<Relationship Id=""" + rel.Id);
				writer.Write(@""" Type=""" + rel.RelationshipType);
				writer.Write(@""" Target=""" + XmlValidateString(rel.TargetUri.OriginalString));
				if (rel.TargetMode == TargetMode.External)
					writer.Write(@""" TargetMode=""" + rel.TargetMode.ToString());
				writer.Write(@""" />");
				}
			writer.Write("</Relationships>");

			writer.Flush();

			return resultStream.ToArray();
			}

		private void ReadRelationship(PackagePart part, byte[] relationshipData)
			{
			string tempId = string.Empty;
			string tempType = string.Empty;
			string tempTarget = string.Empty;
			TargetMode tempTargetMode = TargetMode.Internal;

			// 读取xml
			XmlDocument tempDocument = new XmlDocument();
			tempDocument.XmlResolver = null;
			tempDocument.Load(new MemoryStream(relationshipData));
			XmlNode rootNode = tempDocument.GetElementsByTagName("Relationships")[0];
			// 逐个读取relationship
			foreach (XmlNode child in rootNode.ChildNodes)
				{
				// Only the target mode is reset for each element; Id, Type and Target keep the
				// previous element's values when an attribute is absent.
				tempTargetMode = TargetMode.Internal;

				// 读取relationship的属性
				foreach (XmlAttribute at in child.Attributes)
					{
					if (at.Name == "Id")
						{
						tempId = at.Value;
						}
					else if (at.Name == "Type")
						{
						tempType = at.Value;
						}
					else if (at.Name == "Target")
						{
						tempTarget = at.Value;
						}
					else if (at.Name == "TargetMode")
						{
						if (at.Value == "External")
							tempTargetMode = TargetMode.External;
						else
							tempTargetMode = TargetMode.Internal;
						}
					}

				// 根据读到的数据创建Relationship
				part.AddRelationship(new Relationship(this, part.Uri, new Uri(tempTarget,
					UriKind.RelativeOrAbsolute), tempTargetMode, tempType, tempId));
				}
			}

		/// <summary>
		/// Inserts "_rels/" before the last path segment, appends ".rels" and drops the leading
		/// slash. For "/xl/workbook.xml", the last '/' is at index 3, giving
		/// "/xl/_rels/workbook.xml.rels" and then "xl/_rels/workbook.xml.rels". Expects a name
		/// starting with '/'.
		/// </summary>
		private string CreateRelationshipEntryName(string originalString)
			{
			int lastIndex = 0;
			for (int i = 0; i < originalString.Length; i++)
				{
				if (originalString[i] == '/')
					lastIndex = i;
				}
			originalString = originalString.Insert(lastIndex + 1, "_rels/");
			originalString += ".rels";
			return originalString.Substring(1);
			}

		#endregion

		/// <summary>
		/// Escapes text for a double-quoted attribute value. &amp; is replaced first so the
		/// entities added afterwards are not escaped again; "a&amp;b&lt;c" becomes
		/// "a&amp;amp;b&amp;lt;c".
		/// </summary>
		public string XmlValidateString(string inputString)
			{
			string r = inputString.Replace("&", "&amp;");
			r = r.Replace("\"", "&quot;");
			r = r.Replace("<", "&lt;");
			r = r.Replace(">", "&gt;");

			return r;
			}
		}
	}
