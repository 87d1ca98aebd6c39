using System.Collections.Generic;
using CBMailMerge;

namespace ElneVik
{
    /// <summary>
    /// The window that edits a copy map: CopyMapPresenter hands it the object types to choose the
    /// source and target from, and the field map of the chosen pair.
    /// </summary>
    public interface ICopyMapView
    {
        void LoadObjectTypes(List<ObjectTypeInfo> objectTypes, int sourceObjectType, int targetObjectType);
        void LoadFieldMap(List<FieldMapItem> fieldMap);
    }
}
