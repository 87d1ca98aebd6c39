/*
 * Creates a note object of type 14 related to a parent object, then stores its text. CreateNew
 * reads the type's schema to name the note "New " plus its singular name, inserts and relates it
 * in one API call, then writes the text to item 1211 on the new ID. An error string returned by
 * the insert is thrown as an exception, so the text is then not written.
 */
using System;
using Mesa;
using MesaUtilities;
using Domain;
using MesaApi;

namespace SolvoTro
{
    public class TorlaroNote
    {
        static CBRestRequestManager _requestManager = OutlookRequestManager.Instance;

        public TorlaroNote()
        {

        }

        public static void CreateNew(MesaApiUi mesaApiUi, int parentObjectType, Guid parentObjectID, string noteText)
        {
            Guid newObjectID = System.Guid.NewGuid();
            MesaUtilities.SchemaObject[] aNoteList = SchemaObjectList(true, 14);
            string noteName = "New " + aNoteList[0].SingularName;
            AddRelatedObject(mesaApiUi, parentObjectType, parentObjectID, 14, newObjectID, noteName);

            //Lets add the text
            mesaApiUi.ItemAddUpdate(1211, noteText, newObjectID, 14);

        }

        private static MesaUtilities.SchemaObject[] SchemaObjectList(bool pluralSort, int objectType)
        {
            // Both parameters are ignored; the request is always for type 14 with the flag true.
            return _requestManager.GetObjectTypeList(true, new int[] { 14 });
        }

        private static void AddRelatedObject(MesaApiUi mesaApiUi, int parentObjectType, Guid parentObjectID, int newObjectType, Guid newObjectID, string newName)
        {
            string sRetVal = string.Empty;

            sRetVal = mesaApiUi.MesaObjectInsertUpdateThenRelate(
                newObjectType,
                newName,
                ref newObjectID,
                parentObjectType,
                parentObjectID,
                0
                );

            // A non-empty return string counts as an error message and is thrown, ending CreateNew
            // before the text update.
            bool fHasError = sRetVal.Length > 0;
            if (fHasError)
            {
                throw new System.Exception(sRetVal);
            }
        }
    }
}
