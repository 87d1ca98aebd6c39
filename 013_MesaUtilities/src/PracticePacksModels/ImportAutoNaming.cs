using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities.PracticePacksModels
{
    /// <summary>
    /// Model that represents the auto naming "Format" that is created for the object during export preventing legacy AutoNaming from being required to import the object that contains this defintiion.
    /// </summary>
    public class ImportAutoNaming
    {
        /// <summary>
        /// RequiredFields starts empty so that fields can be added without a null check.
        /// </summary>
        public ImportAutoNaming()
        {
            RequiredFields = new HashSet<ImportFieldIds>();
        }

        //This is not a definition of the actual Object that has the AutoNaming, but rather a marker for what object the "format"
        // belongs to.
        public int ObjectType { get; set; }
        /// <summary>
        /// NamingText is the format text. The fields it uses are listed in RequiredFields so they
        /// can be exported along with it.
        /// </summary>
        public string NamingText { get; set;}
        public bool Active { get; set; }
        public HashSet<ImportFieldIds> RequiredFields { get; set; }
    }
}
