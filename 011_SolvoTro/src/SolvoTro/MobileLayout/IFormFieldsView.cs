/*
 * Declares a settings view for picking an item type and its fields, with sort-direction and
 * button-visibility controls, backed by an ISettingsPresenter.
 */
using FindObject;
using MesaUtilities;
using System.Collections.Generic;

namespace SolvoTro.MobileLayout;

public interface IFormFieldsView: ISettingsView {
  int SortAscDesc { get; set; }
  void LoadItemTypes(List<SchemaObject> objectList);
  void SelectItemType(int objectType);
  void LoadFields(List<Field> fields);
  void ShowButtons(bool onOff);
  void ShowHideShowButtons(bool onOff);
  void ShowAscDesc(bool onOff);
}
