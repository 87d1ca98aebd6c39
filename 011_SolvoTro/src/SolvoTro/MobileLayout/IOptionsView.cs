/*
 * Options screen contract: reading the selected menu option, switching views by ID, and tracking
 * apply and save state.
 */
namespace SolvoTro.MobileLayout;

public interface IOptionsView {
    MenuOption GetSelectedOption();
    void DisplayView(string viewID);
    void EnableApply(bool enabled);
    void ConfirmSaving();
    bool IsDirty();
    void ExpandSelectedOption();
  }
