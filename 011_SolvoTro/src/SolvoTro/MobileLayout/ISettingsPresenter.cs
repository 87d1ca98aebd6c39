/*
 * Presenter contract behind the settings views: it initializes for an object type, reloads and
 * saves, and takes updates from the view about type, field and sort-order changes.
 */
using FindObject;
using System.Collections.Generic;

namespace SolvoTro.MobileLayout;

public interface ISettingsPresenter {
  OptionsPresenter OptionsPresenter { get; set; }
  bool Dirty { get; }

  /// <summary>
  /// The API handle is typed as object, so an implementation has to cast it to use it.
  /// </summary>
  void Initialize(object mesaApi, int objectType);
  void Reload();
  bool Save();

  bool SingleAddressField { get; }
  bool SingleSelection { get; }
  bool SelectAtLeastOne { get; }

  void ObjectTypeDidChange(int objectType);
  List<Field> GetObjectFields(Field field);
  void UpdateField(string fieldID, bool selected, int position);
  void SortOrderDidChange();
}
