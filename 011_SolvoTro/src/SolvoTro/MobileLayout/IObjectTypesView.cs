/*
 * A settings view that loads mobile schema objects and reports which schema types are selected.
 */
using System.Collections.Generic;

namespace SolvoTro.MobileLayout;

public interface IObjectTypesView: ISettingsView {
  void LoadTypeList(List<MobileSchemaObject> list);
  List<MesaUtilities.SchemaObject> GetSelectedTypes();
}
