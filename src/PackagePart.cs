using System;
using System.Collections.Generic;

namespace Docs.Excel
	{
	/// <summary>
	/// One part of a package: its name, raw bytes, content type and its own outgoing relationships.
	/// </summary>
	internal class PackagePart
		{
		Package parentPackage;
		Uri partUri;
		List<Relationship> relationshipList;
		byte[] partData;
		string contentType;
		// Set by the writers that are given a compression option; Package.Save stores the entry
		// without compression when it is NotCompressed.
		internal CompressionOption compression;


		internal PackagePart(Package package, Uri partUri, string contentType)
			{
			this.relationshipList = new List<Relationship>();

			this.parentPackage = package;
			this.partUri = partUri;
			this.contentType = contentType;
			}

		/// <summary>
		/// Used when reading, where the bytes are already known; parts made through CreatePart get
		/// their data assigned later.
		/// </summary>
		internal PackagePart(Package package, Uri partUri, string contentType, byte[] partData)
			: this(package, partUri, contentType)
			{
			this.partData = partData;
			}


		public void AddRelationship(Relationship relationship)
			{
			this.relationshipList.Add(relationship);
			}

		public Relationship CreateRelationship(Uri targetUri, TargetMode targetMode, string relationshipType)
			{
			// Ids are numbered per part, so different parts may each have an "rId1". An id
			// already in use, as after reading or after a removal through the live list, is skipped.
			string new_id = "rId" + (this.relationshipList.Count + 1).ToString();
			for (int n = this.relationshipList.Count + 2; GetRelationship(new_id) != null; n++)
				new_id = "rId" + n.ToString();

			Relationship new_relationship = new Relationship(this.parentPackage, this.partUri,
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
		/// Returns the live list, so callers can change the part's relationships through it.
		/// </summary>
		public List<Relationship> GetRelationshipList()
			{
			return this.relationshipList;
			}

		public Package Package
			{
			get { return this.parentPackage; }
			}

		public byte[] PartData
			{
			get { return this.partData; }
			set { this.partData = value; }
			}

		public Uri Uri
			{
			get { return this.partUri; }
			}

		public bool HasRelationship
			{
			get
				{
				if (this.relationshipList.Count > 0)
					return true;
				else
					return false;
				}
			}


		}
	}
