/*
 * Holds the state of one import mapping: the objects to import, a map from Guid ids to temporary
 * object numbers, links to make once both ends exist, class and user field maps, duplicate-check
 * settings and a path. Callers fill these collections through the properties. Lookups by number,
 * or by Guid through ImportIds, scan ImportObjects, and ObjectTypes is rebuilt from that list on
 * every read. Clear resets only the five mapping collections, and two static helpers derive a
 * table name and a database name from their inputs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using MesaUtilities;
using System.IO;

namespace Mesa
{
	[Serializable]
	public class MappingObject
	{
		#region Constructor
		public MappingObject()
		{
		}
		#endregion Constructor

		#region Properties
		public Guid FileGuid = Guid.Empty;

		private UploadFileType typeOfImport = UploadFileType.CSV;
		public UploadFileType TypeOfImport
		{
			get { return typeOfImport; }
			set { typeOfImport = value; }
		}

        /// <summary>
        /// List of ImportObjectNews to be imported.
        /// </summary>
		private List<ImportObjectNew> importObjects = new List<ImportObjectNew>();
		public List<ImportObjectNew> ImportObjects
		{
			get { return importObjects; }
			set { importObjects = value; }
		}

        /// <summary>
        /// ImportObjects that need to be handled before other objects
        /// because these objects are used on the others
        /// i.e. owners and users - dictionary is guid oldid, newid
        /// </summary>
		private Dictionary<Guid, int> importIds = new Dictionary<Guid, int>();
		public Dictionary<Guid, int> ImportIds
		{
			get { return importIds; }
			set { importIds = value; }
		}

        /// <summary>
        /// List of links that need to be made after insert
        /// because both objects do not exist at the time
        /// </summary>
		private List<ObjectLinkNew> objectLinks = new List<ObjectLinkNew>();
		public List<ObjectLinkNew> ObjectLinks
		{
			get { return objectLinks; }
			set { objectLinks = value; }
		}

        /// <summary>
        /// List of class field mappings
        /// </summary>
		private List<FieldMap> classFields = new List<FieldMap>();
		public List<FieldMap> ClassFields
		{
			get { return classFields; }
			set { classFields = value; }
		}

		private List<FieldMap> userFields = new List<FieldMap>();
		public List<FieldMap> UserFields
		{
			get { return userFields; }
			set { userFields = value; }
		}

        /// <summary>
        /// 用于保存数据库中的原始数据有误的数据
        /// </summary>
		[XmlIgnore]
		public List<ImportDataError> InvalidData { get; set; }

        /// <summary>
        /// Object types that can be imported into database
        /// </summary>
		public List<Int32> ObjectTypes
		{
			// Builds a new list on each read that holds each distinct ObjectType once, in the
			// order first met. A null import list gives an empty list, and changes made to the
			// result do not reach this object.
			get
			{
				List<Int32> newList = new List<Int32>();
				if (this.importObjects != null)
				{
					Int32 val = 0;
					foreach (ImportObjectNew obj in this.importObjects)
					{
						val = obj.ObjectType;
						if (!newList.Contains(val))
							newList.Add(val);
					}
				}
				return newList;
			}
		}
		#endregion Properties

		#region Methods
		/// <summary>
		/// Replaces the collections with new empty ones instead of emptying them, so a list or
		/// dictionary fetched earlier keeps its entries. FileGuid, TypeOfImport, Path,
		/// DuplicateCheckingSettings and InvalidData are left unchanged.
		/// </summary>
		public void Clear()
		{
			this.importObjects = new List<ImportObjectNew>();
			this.importIds = new Dictionary<Guid, Int32>();
			this.objectLinks = new List<ObjectLinkNew>();
			this.classFields = new List<FieldMap>();
			this.userFields = new List<FieldMap>();
		}

        /// <summary>
        /// Returns an ImportObjectNew using the temporary object number
        /// </summary>
        /// <param name="objectNumber"></param>
        /// <returns></returns>
		public ImportObjectNew GetImportObjectByNumber(Int32 objectNumber)
		{
			return this.GetImportObject(objectNumber);
		}
		#endregion Methods

        /// <summary>
        /// Resolves ID to an object number, then returns the first ImportObjects entry with that
        /// number, or null. When ParseInteger gives its -1 default, ID is read as a Guid and mapped
        /// through ImportIds. A Guid not in the map leaves the number at -1, so the scan then looks
        /// for an object numbered -1.
        /// </summary>
        private ImportObjectNew GetImportObject(Object ID)
        {
            ImportObjectNew returnImportObject = null;

            // first integer
            Int32 importObjectNumber = MesaUtilities.MesaUtilsBase.ParseInteger(ID, -1);
            if (importObjectNumber == -1)
            {
                // first guid
                Guid importObjectGuid = MesaUtilities.MesaUtilsBase.ParseGuid(ID);
                if (this.importIds.ContainsKey(importObjectGuid))
                    importObjectNumber = this.importIds[importObjectGuid];
            }

            foreach (ImportObjectNew importObject in this.importObjects)
            {
                if (importObject.ObjectNumber == importObjectNumber)
                {
                    returnImportObject = importObject;
                    break;
                }
            }
            return returnImportObject;
        }

        public const string DefaultDataTableName = "ImportTable";
        private string path = string.Empty;
        public string Path { get { return path; } set { path = value; } }

        private List<DuplicateChecking> duplicateCheckingSettings = new List<DuplicateChecking>();
        public List<DuplicateChecking> DuplicateCheckingSettings
        {
            get { return duplicateCheckingSettings; }
            set { duplicateCheckingSettings = value; }
        }


        /// <summary>
        /// Prefixes a non-empty table name, so "Contacts" gives "CBPrimaries_Contacts"; null or
        /// empty gives an empty string.
        /// </summary>
        public static string GetPrimaryTable(string tableName)
        {
            String primaryTable = string.Empty;
            if (!string.IsNullOrEmpty(tableName))
                primaryTable = String.Format("CBPrimaries_{0}", tableName);
            return primaryTable;
        }

        /// <summary>
        /// Takes the first hyphen-separated group of the Guid's default string form, its first
        /// eight hex digits, and puts "a" in front. For example,
        /// 1b4e28ba-2fa1-11d2-883f-0016d3cca427 gives "a1b4e28ba", so the name starts with a letter
        /// even when the hex starts with a digit. Guid.Empty gives an empty string.
        /// </summary>
        public static string GetRestoreDbName(Guid importFileId)
        {
            string restoreDbName = string.Empty;
            if (importFileId != Guid.Empty)
            {
                string[] importIds = importFileId.ToString().Split("-".ToCharArray());
                restoreDbName = "a" + importIds[0];
            }
            return restoreDbName;
        }
	}
}
