/*
 * Models for a call list dialog: the list's id and name, an optional job order, and included and
 * excluded counts, plus a ListManagerModel holding ids to add and ids to delete. Both constructors
 * create their collections, so a new instance never starts with a null ListManager or null id
 * lists.
 */
using System;
using System.Collections.Generic;

namespace Models
{
    public class CallListDialogViewModel
    {
        #region ****************** constructors *** ***********

        public CallListDialogViewModel()
        {
            ListManager = new ListManagerModel();
        }

        #endregion
        #region ****************** properties ****************

        public Guid CallListId { get; set; }
        public ListManagerModel ListManager { get; set; }
        public string CallListName { get; set; }
        public Guid? JobOrderId { get; set; }
        public int IncludedCount { get; set; }
        public int ExcludedCount { get; set; }

        #endregion
    }




    public class ListManagerModel
    {
        #region ****************** constructors *** ***********

        public ListManagerModel()
        {
            ItemsToAdd = new List<Guid>();
            ItemsToDelete = new List<Guid>();
        }

        #endregion
        #region ****************** properties ****************

        /// <summary>
        /// Plain id lists; nothing here stops a Guid from being repeated or from appearing in both
        /// lists.
        /// </summary>
        public List<Guid>          ItemsToAdd { get; set; }
        public List<Guid>          ItemsToDelete { get; set; }
       
        #endregion
    }
}
