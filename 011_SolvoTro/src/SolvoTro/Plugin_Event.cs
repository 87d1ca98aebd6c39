/*
 * Event view whose name, date, location and description fields are disabled. PickObject opens a
 * find-and-link dialog with this event as its only parent object and reports whether the dialog
 * made changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinCalendarCombo;
using MesaUtilities;
using Mesa;
using ElneVik;

namespace SolvoTro
{
    public partial class Plugin_Event : Mesa.WinViewBase
    {
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public Plugin_Event()
        {
            InitializeComponent();
        }

        public bool PickObject()
        {
            using (Mesa.FindAndLink frmFindAndLink = new Mesa.FindAndLink(MesaApiUi, 4))
            {
                List<Guid> oIdList = new List<Guid>(1);
                oIdList.Add(Controller.ObjectId);
                frmFindAndLink.ParentObjectList = oIdList;
                frmFindAndLink.ShowDialog(this);

                // ChangesMade is read before the using block disposes the dialog.
                return frmFindAndLink.ChangesMade;
            }

        }
    }
}
