/*
 * Read-only record of one relationship: id, type, target, target mode, owning package and source
 * part, created by Package and PackagePart and written out by Package.Save.
 */
using System;

namespace Docs.Excel
	{
	internal class Relationship
		{
		string id;
		Package parentPackage;
		string relationshipType;
		/// <summary>
		/// Null for package-level relationships; otherwise the Uri of the part that owns it.
		/// </summary>
		Uri sourceUri;
		TargetMode targetMode;
		Uri targetUri;

		public Relationship(Package package, Uri sourceUri, Uri targetUri, TargetMode targetMode, string relationshipType, string id)
			{
			this.parentPackage = package;
			this.sourceUri = sourceUri;
			this.targetUri = targetUri;
			this.targetMode = targetMode;
			this.relationshipType = relationshipType;
			this.id = id;
			}

		public Package Package
			{
			get { return this.parentPackage; }
			}

		public Uri SourceUri
			{
			get { return this.sourceUri; }
			}

		public Uri TargetUri
			{
			get { return this.targetUri; }
			}

		public TargetMode TargetMode
			{
			get { return this.targetMode; }
			}

		public string RelationshipType
			{
			get { return this.relationshipType; }
			}

		public string Id
			{
			get { return this.id; }
			}
		}
	}
