/*
 * Holds a saved import configuration: the import objects, the numbers of top-level objects, links
 * stored as pairs of object numbers, added fields and duplicate-checking settings. Properties
 * marked XmlIgnore are computed from the stored lists rather than stored themselves. The legacy
 * constructor converts an older settings object into this shape. ConvertToMappingObject then turns
 * the saved settings into a MappingObject for an import. It splits field maps into generated child
 * objects, rebuilds links by object number and derives duplicate-checking settings. SettingsLink
 * keeps each link as two object numbers, with -1 standing for no object.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using MesaUtilities;

namespace Mesa
{
	[Serializable()]
	public class ImportSettingsFile
	{
		private Guid _id = Guid.Empty;

		private UploadFileType _typeOfImport = UploadFileType.Invalid;

		private string _name = string.Empty;
		private string _description = string.Empty;
		private bool _isPublic = true;

		private DateTime _createDate = DateTime.MinValue;

		/// <summary>
		/// Every import object in the settings, including ones with no mapped fields;
		/// ConvertToMappingObject filters them later.
		/// </summary>
		private List<ImportObjectNew> _fullObjectList = null;

		/// <summary>
		/// Object numbers of objects that sit at the top level and are not stored as a link between
		/// two real objects.
		/// </summary>
		private List<int> _topLevelObjects = null;
		/// <summary>
		/// Links whose two ends both have non-negative object numbers.
		/// </summary>
		private List<SettingsLink> _linkList = null;

		private List<FieldMap> _addedFields = null;

		/// <summary>
		/// Starts as an empty list rather than null, because ProcessDuplicateChecking reads its
		/// Count without a null check.
		/// </summary>
		private List<DuplicateChecking> _duplicateCheckingSettings = new List<DuplicateChecking>();

		public ImportSettingsFile()
		{ }

		/// <summary>
		/// A null legacy file leaves every field at its default.
		/// </summary>
		public ImportSettingsFile(ImportWizard_Settings legacyFile)
		{
			if (legacyFile != null)
			{
				this._id = legacyFile.Guid;
				this._name = legacyFile.Name;
				this._description = legacyFile.Description;
				this._createDate = legacyFile.Created;
				this._isPublic = legacyFile.Is_Public;

				this._typeOfImport = UploadFileType.Attachment;


				if (legacyFile.List_ImportObjects != null)
				{
					this._fullObjectList = new List<ImportObjectNew>(legacyFile.List_ImportObjects.Count);


					ImportObject currImportObject = null;
					ImportObjectNew newImportObject = null;
					FieldMap fieldMap = null;
					ImportObjectNew parentObject = null;
					ObjectLinkNew newLink = null;

					int highestObjectNumber = 0;

					// The bound is re-read on each pass, so folder objects appended to the legacy
					// list inside this loop are visited later in the same loop.
					for (int i = 0; i < legacyFile.List_ImportObjects.Count; ++i)
					{
						parentObject = null;

						currImportObject = legacyFile.List_ImportObjects[i];

						newImportObject = new ImportObjectNew(currImportObject);

						// Tracks the highest number seen so far. An object with a negative number,
						// such as a folder object created below with -1, gets the next number.
						// That number is also written back onto the legacy object, so the links
						// that hold it report the new number when they are converted further down.
						if (newImportObject.ObjectNumber > highestObjectNumber)
						{
							highestObjectNumber = newImportObject.ObjectNumber;
						}
						else if (newImportObject.ObjectNumber < 0)
						{
							highestObjectNumber++;

							newImportObject.ObjectNumber = highestObjectNumber;
							currImportObject.ObjectNumber = highestObjectNumber;
						}

						// Runs backwards because maps are removed by index as it goes; null and
						// unmapped maps are dropped.
						for (int j = (newImportObject.FieldMappings.Count - 1); j >= 0; j--)
						{
							fieldMap = newImportObject.FieldMappings[j];

							if (fieldMap != null && fieldMap.IsMapped)
							{
								// For a File object, maps that belong to a Folder are moved onto
								// one Folder object per file. That object is made the first time
								// such a map is found; parentObject is reset for each file.
								if (newImportObject.ObjectType == (int)ObjectType.File)
								{
									if (fieldMap.ParentObjectType == (int)ObjectType.Folder ||
										fieldMap.ObjectType == (int)ObjectType.Folder)
									{
										if (parentObject == null)
										{
											parentObject = new ImportObjectNew();
											parentObject.ObjectNumber = -1;
											parentObject.ObjectType = (int)ObjectType.Folder;

											// The new folder and its link go into the legacy
											// lists, so this loop and the link conversion below
											// both pick them up.
											legacyFile.List_ImportObjects.Add(parentObject);

											newLink = new ObjectLinkNew(newImportObject, parentObject);
											legacyFile.List_ObjectLinks.Add(newLink);
										}

										fieldMap.ParentObjectType = (int)ObjectType.Folder;

										parentObject.FieldMappings.Add(fieldMap);

										newImportObject.FieldMappings.RemoveAt(j);
									}
								}
							}
							else
							{
								newImportObject.FieldMappings.RemoveAt(j);
							}
						}

						this._fullObjectList.Add(newImportObject);
					}
				}

				if (this._fullObjectList != null &&
					this._fullObjectList.Count > 0 &&
					legacyFile.List_ObjectLinks != null)
				{
					this._topLevelObjects = new List<int>();
					this._linkList = new List<SettingsLink>();

					SettingsLink newLink = null;
					ObjectLink currLink = null;
					for (int i = 0; i < legacyFile.List_ObjectLinks.Count; ++i)
					{
						currLink = legacyFile.List_ObjectLinks[i];

						// ObjectLinkNew hides Object1 and Object2 with its own fields, so it must
						// be converted through its own overload. Read as a plain ObjectLink, its
						// ends would be null and the link would come out as -1, -1.
						if (currLink is ObjectLinkNew)
							newLink = new SettingsLink((ObjectLinkNew)currLink);
						else
							newLink = new SettingsLink(currLink);

						// A link with no real end is dropped. If one end is negative, the other
						// end becomes top level: Object1 -1 and Object2 3 adds 3. If both ends are
						// real, the link is kept.
						if (newLink.Object1 >= 0 ||
							newLink.Object2 >= 0)
						{
							if (newLink.Object1 < 0)
								this._topLevelObjects.Add(newLink.Object2);
							else if (newLink.Object2 < 0)
								this._topLevelObjects.Add(newLink.Object1);
							else
								this._linkList.Add(newLink);
						}
					}
				}
			}
		}

		#region Properties

		public Guid Id
		{
			get { return this._id; }
			set { this._id = value; }
		}

		public UploadFileType TypeOfImport
		{
			get { return this._typeOfImport; }
			set { this._typeOfImport = value; }
		}

		public string Name
		{
			get { return this._name; }
			set { this._name = value; }
		}

		public string Description
		{
			get { return this._description; }
			set { this._description = value; }
		}

		public bool IsPublic
		{
			get { return this._isPublic; }
			set { this._isPublic = value; }
		}

		public DateTime CreateDate
		{
			get { return this._createDate; }
			set { this._createDate = value; }
		}

		public List<ImportObjectNew> FullObjectList
		{
			get { return this._fullObjectList; }
			set { this._fullObjectList = value; }
		}

		public List<int> TopLevelObjects
		{
			get { return this._topLevelObjects; }
			set { this._topLevelObjects = value; }
		}

		[XmlIgnore()]
		public int HighestObjectNumber
		{
			get { return this.GetHighestObjectNumber(); }
		}

		/// <summary>
		/// Returns the largest ObjectNumber among non-null objects, or -1 when the list is null,
		/// empty or all null.
		/// </summary>
		public int GetHighestObjectNumber()
		{
			int retVal = -1;

			if (this._fullObjectList != null)
			{
				ImportObjectNew importObject = null;

				for (int i = 0; i < this._fullObjectList.Count; ++i)
				{
					importObject = this._fullObjectList[i];

					if (importObject != null &&
						importObject.ObjectNumber > retVal)
					{
						retVal = importObject.ObjectNumber;
					}
				}
			}

			return retVal;
		}


		public List<SettingsLink> LinkList
		{
			get { return this._linkList; }
			set { this._linkList = value; }
		}


		public List<FieldMap> AddedFields
		{
			get { return this._addedFields; }
			set { this._addedFields = value; }
		}

		public List<DuplicateChecking> DuplicateCheckingSettings
		{
			get { return this._duplicateCheckingSettings; }
			set { this._duplicateCheckingSettings = value; }
		}



		/// <summary>
		/// Computed on each read from AddedFields, so edits to the returned dictionary or its lists
		/// do not reach AddedFields unless it is assigned back.
		/// </summary>
		[XmlIgnore()]
		public Dictionary<int, List_FieldMaps> AddedFieldsDictionary
		{
			get { return this.GetFieldsDictionary(); }
			set { this.SetFieldsDictionary(value); }
		}
		/// <summary>
		/// Groups the added fields by ParentObjectType, keeping list order within each group;
		/// returns null when there are no added fields.
		/// </summary>
		private Dictionary<int, List_FieldMaps> GetFieldsDictionary()
		{
			Dictionary<int, List_FieldMaps> retVal = null;

			if (this._addedFields != null &&
				this._addedFields.Count > 0)
			{
				retVal = new Dictionary<int, List_FieldMaps>();

				List_FieldMaps list = null;
				FieldMap fieldMap = null;

				for (int i = 0; i < _addedFields.Count; ++i)
				{
					fieldMap = this._addedFields[i];

					if (!retVal.ContainsKey(fieldMap.ParentObjectType))
					{
						list = new List_FieldMaps();
						retVal.Add(fieldMap.ParentObjectType, list);
					}
					else
					{
						list = retVal[fieldMap.ParentObjectType];
					}

					list.Add(fieldMap);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Flattens every non-null list back into AddedFields in the dictionary's enumeration
		/// order. A null or empty dictionary leaves AddedFields null.
		/// </summary>
		private void SetFieldsDictionary(Dictionary<int, List_FieldMaps> fieldDictionary)
		{
			this._addedFields = null;

			if (fieldDictionary != null &&
				fieldDictionary.Count > 0)
			{
				this._addedFields = new List<FieldMap>();

				foreach (List_FieldMaps currList in fieldDictionary.Values)
				{
					if (currList != null)
					{
						for (int i = 0; i < currList.Count; ++i)
							this._addedFields.Add(currList[i]);
					}
				}
			}
		}


		#endregion


		#region Match ImportWizard/Process Methods

		/// <summary>
		/// Makes every object with a non-negative number top level when it is neither already top
		/// level nor an end of any stored link. Objects with negative numbers and null entries are
		/// skipped.
		/// </summary>
		public void VerifyLinks()
		{
			if (this._fullObjectList != null)
			{
				bool hasLinks = false;

				ImportObjectNew importObject = null;
				for (int i = 0; i < this._fullObjectList.Count; ++i)
				{
					importObject = this._fullObjectList[i];

					if (importObject != null &&
						importObject.ObjectNumber >= 0)
					{
						if (this._topLevelObjects == null ||
							!this._topLevelObjects.Contains(importObject.ObjectNumber))
						{
							hasLinks = true;

							if (this._linkList != null)
							{
								for (int j = 0; j < this._linkList.Count; ++j)
								{
									// IsPartOfLink returns the other end's number, or -1 when the
									// object is not in the link.
									if (this._linkList[j].IsPartOfLink(importObject) >= 0)
									{
										hasLinks = false;
										break;
									}
								}
							}

							if (hasLinks)
							{
								if (this._topLevelObjects == null)
									this._topLevelObjects = new List<int>();

								this._topLevelObjects.Add(importObject.ObjectNumber);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns null when there are no objects. Otherwise it copies each object that has field
		/// mappings and splits off maps for other object types into new objects. It then re-creates
		/// the stored links between objects that made it into the result and applies
		/// duplicate-checking settings.
		/// </summary>
		public MappingObject ConvertToMappingObject(ImportTables tableList)
		{
			MappingObject retVal = null;

			if (this._fullObjectList != null &&
				this._fullObjectList.Count > 0)
			{
				retVal = new MappingObject();
				retVal.TypeOfImport = this._typeOfImport;

				// Passed by reference into ProcessImportObject so generated objects take numbers
				// above every saved one and keep rising across all objects. If the highest is 4,
				// the first generated object gets 5 and the next gets 6.
				int highestObjectNumber = this.GetHighestObjectNumber();


				ImportObjectNew fullObject = null,
					newObject = null;
				for (int i = 0; i < this._fullObjectList.Count; ++i)
				{
					fullObject = this._fullObjectList[i];

					if (fullObject != null && !retVal.ImportObjects.Contains(fullObject) && fullObject.HasFieldMappings())
					{
						newObject = new ImportObjectNew(fullObject);
						retVal.ImportObjects.Add(newObject);

						this.ProcessImportObject(newObject, tableList, ref retVal, ref highestObjectNumber);
					}
				}

				SettingsLink currLink = null;
				ImportObjectNew importObject1 = null,
					importObject2 = null;
				ObjectLinkNew newLink = null;
				// Ends are looked up by number in the result, so a link to an object skipped for
				// having no mappings is dropped.
				for (int i = 0; this._linkList != null && i < this._linkList.Count; ++i)
				{
					currLink = this._linkList[i];

					importObject1 = retVal.GetImportObjectByNumber(currLink.Object1);
					importObject2 = retVal.GetImportObjectByNumber(currLink.Object2);

					if (importObject1 != null && importObject2 != null)
					{
						newLink = new ObjectLinkNew(importObject1, importObject2);

						if (!retVal.ObjectLinks.Contains(newLink))
						{
							retVal.ObjectLinks.Add(newLink);
						}
					}
				}

				this.ProcessDuplicateChecking(ref retVal);
			}

			return retVal;
		}

		/// <summary>
		/// Runs backwards because maps are removed by index. Maps of the object's own type stay on
		/// it. Maps for another type move to a child object that is created once per key and linked
		/// to this object; unmapped maps are dropped.
		/// </summary>
		private void ProcessImportObject(ImportObjectNew importObject, ImportTables tableList,
			ref MappingObject mappingObject, ref int highestObjectNumber)
		{
			// Local to one call, so child objects are shared between maps of the same object only,
			// never across objects.
			Dictionary<string, ImportObjectNew> parentObjectList = new Dictionary<string, ImportObjectNew>();

			ImportObjectNew targetObject = null;
			FieldMap fieldMap = null;

			string mapKey = string.Empty;
			for (int i = (importObject.FieldMappings.Count - 1); i >= 0; i--)
			{
				fieldMap = importObject.FieldMappings[i];

				if (fieldMap != null && fieldMap.IsMapped)
				{
					if (fieldMap.ObjectType == importObject.ObjectType)
					{
						targetObject = importObject;
					}
					else
					{
						importObject.FieldMappings.RemoveAt(i);

						// The key separates children of the same type by parent field. ObjectType
						// 7 with ParentFieldType 12 gives "7_12"; with only ParentFieldName "Home"
						// it gives "7_Home"; with neither it gives "7".
						if (fieldMap.ParentFieldType > 0)
							mapKey = string.Format("{0}_{1}", fieldMap.ObjectType, fieldMap.ParentFieldType);
						else if (!string.IsNullOrEmpty(fieldMap.ParentFieldName))
							mapKey = string.Format("{0}_{1}", fieldMap.ObjectType, fieldMap.ParentFieldName);
						else
							mapKey = fieldMap.ObjectType.ToString();

						if (parentObjectList.ContainsKey(mapKey))
						{
							targetObject = parentObjectList[mapKey];
						}
						else
						{
							highestObjectNumber = highestObjectNumber + 1;

							targetObject = this.CreateParentObject(importObject, highestObjectNumber, fieldMap, tableList);
							mappingObject.ImportObjects.Add(targetObject);
							mappingObject.ObjectLinks.Add(new ObjectLinkNew(importObject, targetObject));

							parentObjectList.Add(mapKey, targetObject);
						}

						targetObject.FieldMappings.Add(fieldMap);
					}

					// Rewrites the map to point at the object that now owns it, with this object's
					// type as its parent type.
					fieldMap.ObjectNumber = targetObject.ObjectNumber;
					fieldMap.ObjectType = targetObject.ObjectType;
					fieldMap.ParentObjectType = importObject.ObjectType;
					fieldMap.ParentFieldType = targetObject.ParentFieldType;
				}
				else
				{
					importObject.FieldMappings.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Builds a generated child object from the map's type and parent field. It sets up
		/// grouping from the import table that matches the map's source table.
		/// </summary>
		private ImportObjectNew CreateParentObject(ImportObjectNew parentObject, int objectNumber,
			FieldMap childMap, ImportTables tableList)
		{
			ImportObjectNew retVal = new ImportObjectNew();
			retVal.ObjectNumber = objectNumber;
			retVal.ObjectType = childMap.ObjectType;
			retVal.ParentFieldType = childMap.ParentFieldType;
			retVal.ParentFieldName = childMap.ParentFieldName;

			ImportDataTable dataTable = null;
			if (tableList != null)
				dataTable = tableList.FindByTableName(childMap.SourceField.TableName);

			if (dataTable != null)
			{
				retVal.GroupByField = new FieldExpression();
				retVal.GroupByField.TableName = dataTable.TableName;
				retVal.GroupByField.ParentTable = childMap.SourceField.ParentTable;

				// The group-by column and value are set only when the table defines a group-by
				// column and the source field carries a value to group on.
				if (!string.IsNullOrEmpty(dataTable.GroupByColumn) &&
					!string.IsNullOrEmpty(childMap.SourceField.GroupByValue))
				{
					retVal.GroupByField.Field = dataTable.GroupByColumn;
					retVal.GroupByField.GroupByValue = childMap.SourceField.GroupByValue;
				}
			}

			if (retVal.GroupByField != null)
				retVal.TableName = retVal.GroupByField.TableName;

			return retVal;
		}

		/// <summary>
		/// Runs only when duplicate settings exist. For each object type, one new setting is made
		/// from the saved one for that type, keeping its blank-field and merge options. Objects of
		/// the same type add into that one setting.
		/// </summary>
		private void ProcessDuplicateChecking(ref MappingObject mappingObject)
		{
			if (mappingObject != null &&
				this._duplicateCheckingSettings.Count > 0)
			{
				mappingObject.DuplicateCheckingSettings = new List<DuplicateChecking>();


				DuplicateChecking oldSetting = null;
				DuplicateChecking newSetting = null;

				ImportObjectNew importObject = null;

				FieldMap field = null;
				string tempString = string.Empty;

				// Walks the saved objects, not the copies in the mapping object.
				for (int i = 0; i < this._fullObjectList.Count; i++)
				{
					importObject = this._fullObjectList[i];

					if (importObject.HasFieldMappings(true))
					{
						oldSetting = this.GetDupeSettings(this._duplicateCheckingSettings, importObject.ObjectType);
						if (oldSetting != null)
						{
							newSetting = this.GetDupeSettings(mappingObject.DuplicateCheckingSettings, importObject.ObjectType);
							if (newSetting == null)
							{
								newSetting = new DuplicateChecking();
								newSetting.ObjectType = importObject.ObjectType;
								newSetting.AllowBlankFields = oldSetting.AllowBlankFields;
								newSetting.ImportMergeSettings = oldSetting.ImportMergeSettings;
								newSetting.MergeExistingSettings = oldSetting.MergeExistingSettings;

								mappingObject.DuplicateCheckingSettings.Add(newSetting);
							}

							for (int j = 0; j < importObject.FieldMappings.Count; j++)
							{
								field = importObject.FieldMappings[j];
								if (field.IsMapped)
								{
									// Every mapped field's argument string goes into FieldList.
									// Strings go into DuplicateFields only if the saved setting
									// already listed them. FieldType goes into ImportFields only
									// for maps of the object's own type. Each list skips
									// duplicates.
									tempString = field.ToDupeCheckingArgs();

									if (oldSetting.DuplicateFields.Contains(tempString) &&
										!newSetting.DuplicateFields.Contains(tempString))
									{
										newSetting.DuplicateFields.Add(tempString);
									}

									if (!newSetting.FieldList.Contains(tempString))
									{
										newSetting.FieldList.Add(tempString);
									}

									if (field.ObjectType == importObject.ObjectType &&
										!newSetting.ImportFields.Contains(field.FieldType))
									{
										newSetting.ImportFields.Add(field.FieldType);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the first setting with the given object type. It returns null when there is no
		/// match, when the list is null, or when the type is zero or negative.
		/// </summary>
		private DuplicateChecking GetDupeSettings(List<DuplicateChecking> settingsList, int objectType)
		{
			if (settingsList != null && objectType > 0)
			{
				DuplicateChecking retVal = null;
				for (int i = 0; i < settingsList.Count; i++)
				{
					retVal = settingsList[i];
					if (retVal.ObjectType == objectType)
						return retVal;
				}
			}

			return null;
		}

		#endregion
	}


	/// <summary>
	/// Link stored as two object numbers. -1 marks an end that is not set, which is what every
	/// constructor except the int one leaves when given a null end.
	/// </summary>
	[Serializable()]
	public class SettingsLink : IEquatable<SettingsLink>
	{
		public int Object1 = -1;
		public int Object2 = -1;

		public SettingsLink()
		{ }

		public SettingsLink(ObjectLink link)
		{
			if (link != null && link.Object1 != null && link.Object2 != null)
			{
				this.Object1 = link.Object1.ObjectNumber;
				this.Object2 = link.Object2.ObjectNumber;
			}
		}

		public SettingsLink(ObjectLinkNew link)
		{
			if (link != null && link.Object1 != null && link.Object2 != null)
			{
				this.Object1 = link.Object1.ObjectNumber;
				this.Object2 = link.Object2.ObjectNumber;
			}
		}

		public SettingsLink(ImportObjectNew object1, ImportObjectNew object2)
		{
			if (object1 != null &&
				object2 != null)
			{
				this.Object1 = object1.ObjectNumber;
				this.Object2 = object2.ObjectNumber;
			}
		}

		public SettingsLink(int object1, int object2)
		{
			this.Object1 = object1;
			this.Object2 = object2;
		}

		public bool Equals(SettingsLink link)
		{
			bool retVal = false;

			if (link != null)
				retVal = this.Equals(link.Object1, link.Object2);

			return retVal;
		}

		public bool Equals(ImportObjectNew object1, ImportObjectNew object2)
		{
			bool retVal = false;

			if (object1 != null &&
				object2 != null)
				retVal = this.Equals(object1.ObjectNumber, object2.ObjectNumber);

			return retVal;
		}

		/// <summary>
		/// Order does not matter: a link of 2 and 5 equals both (2, 5) and (5, 2).
		/// </summary>
		public bool Equals(int object1, int object2)
		{
			if (this.Object1 == object1 && this.Object2 == object2)
			{
				return true;
			}
			else if (this.Object1 == object2 && this.Object2 == object1)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// True when the object is an end of this link. If the other end is -1, the result is false
		/// even though the object matched.
		/// </summary>
		public bool IsPartOfLink(ImportObjectNew importObject, out int linkedObject)
		{
			linkedObject = this.IsPartOfLink(importObject);

			return linkedObject >= 0;
		}

		/// <summary>
		/// Returns the number at the other end: for a link of 2 and 5, object 5 gives 2. A null
		/// object or no match gives -1.
		/// </summary>
		public int IsPartOfLink(ImportObjectNew importObject)
		{
			if (importObject != null)
			{
				if (this.Object1 == importObject.ObjectNumber)
					return this.Object2;
				else if (this.Object2 == importObject.ObjectNumber)
					return this.Object1;
			}

			return -1;
		}
	}
}
