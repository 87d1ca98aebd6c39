/*
 * Describes an object to print: its title, the chosen fields and groups of related items. Each
 * group holds further PrintObjectModel instances, so the structure nests. The field id list
 * decides which values get loaded. loadFields is the entry point that sets that list and triggers
 * loading.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using static MesaUtilities.MesaEnums;

namespace Models
{
    public partial class PrintObjectModel
    {
        public int objectType { get; set; }
        public Guid objectId { get; set; }
        public string title { get; set; }
        public string allFieldsMode { get; set; }
        public List<PrintField> fields { get; set; }
        public List<int> fieldIds { get; set; }
        public List<PrintObjectRelatedItemsGroup> relatedItems { get; set; }

        public PrintObjectModel() {
            title = "";
            fields = new List<PrintField>();
            fieldIds = new List<int>();
            relatedItems = new List<PrintObjectRelatedItemsGroup>();
        }

        /// <summary>
        /// Like the parameterless constructor, starts with an empty title and empty lists so later
        /// code can append without null checks. The parameterless constructor leaves objectType at
        /// 0 and objectId empty.
        /// </summary>
        public PrintObjectModel(int objectType, Guid objectId) {
            this.objectType = objectType;
            this.objectId = objectId;
            title = "";
            fields = new List<PrintField>();
            fieldIds = new List<int>();
            relatedItems = new List<PrintObjectRelatedItemsGroup>();
        }

        /// <summary>
        /// The parameter shadows the property, hence this. on the assignment. The list is stored
        /// first so loadFieldValues sees the new ids, and it is kept by reference rather than
        /// copied.
        /// </summary>
        public void loadFields(List<int> fieldIds) {
            this.fieldIds = fieldIds;
            loadFieldValues();
        }

    }

    public class PrintField {
        public string FieldId { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
        public string[] Lines { get; set; }
        public int ColSpan { get; set; }
        public bool IsHTMLEditor { get; set; }
        public string DataType { get; set; }
        public string DateFormat { get; set; }
        public string DateIsLocal { get; set; }
    }

    public class PrintObjectRelatedItemsGroup
    {
        public int objectType { get; set; }
        public string title { get; set; }
        public List<PrintObjectModel> items { get; set; }

        public PrintObjectRelatedItemsGroup() {
            items = new List<PrintObjectModel>();
        }
    }
}
