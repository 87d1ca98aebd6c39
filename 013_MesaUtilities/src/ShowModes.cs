/*
 * Flag bits choosing which creation and find options are shown.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Web;

namespace MesaUtilities
{
    [Flags]
    public enum ShowModes
    {
        #region All
        /// <summary>
        /// All is 0, so HasFlag(ShowModes.All) is true for every value; test the other bits
        /// instead.
        /// </summary>
        [Description("All")]
        All = 0x0000,
        #endregion

        #region Allow New
        [Description("New Menu")]
        AllowNew = 0x0010,
        #endregion

        #region NewRelated
        [Description("Copy To")]
        AllowNewRelated = 0x0080,
        #endregion

        #region FindMenu
        FindMenu = 0x0100,
        #endregion

        #region Creation
        /// <summary>
        /// Creation is 0x0090, the AllowNew and AllowNewRelated bits together.
        /// </summary>
        Creation = AllowNew | AllowNewRelated
        #endregion
    }
}
