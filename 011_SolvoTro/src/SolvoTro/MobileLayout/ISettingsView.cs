/*
 * Base contract for every settings view: a presenter link, a title, display for an object type,
 * and dismissal.
 */
namespace SolvoTro.MobileLayout;

public interface ISettingsView {
  ISettingsPresenter Presenter { get; set; }
  string Title {get; set; }

  void Display(int objectType);
  void Dismiss();
}
