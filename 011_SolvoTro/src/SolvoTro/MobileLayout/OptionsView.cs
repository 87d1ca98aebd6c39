/*
 * Hosts the mobile options dialog: a tree of menu options beside a panel holding one settings view
 * per option kind, each with its own presenter. The tree's rows come from OptionsPresenter, and
 * selection changes go to its OptionDidChange. DisplayView then switches the visible view by ID
 * for the presenter's current object type. Every view in _viewList takes part in hiding, dirty
 * checks and saving. OK saves all of them and closes, Apply saves and reloads the ones whose Save
 * reports a write, and ConfirmSaving asks before saving.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SolvoTro.MobileLayout;
using MesaUtilities;

namespace SolvoTro.MobileLayout
{
    public partial class OptionsView : System.Windows.Forms.Form, IOptionsView
    {
        #region fields
        OptionsPresenter _presenter;
        /// <summary>
        /// Starts empty so the first DisplayView call always switches; a repeated call with the
        /// same ID does nothing.
        /// </summary>
        private string _currentViewID = "";
        FormFieldsView _formView;
        FormFieldsView _descLineView;
        FormFieldsView _subtitleView;
        FormFieldsView _sortbyView;
        ObjectTypesView _typesView;
        /// <summary>
        /// Holds the settings views in creation order for hiding, dirty checks and saving.
        /// </summary>
        private List<ISettingsView> _viewList = new List<ISettingsView>();
        #endregion

        /// <summary>
        /// Builds the settings views of the menu's options in the view panel, each with its
        /// presenter and the API, and lists the options in the tree.
        /// </summary>
        public OptionsView(Mesa.MesaApiUi mesaApi)
        {
            _presenter = new OptionsPresenter(this);
            this.InitializeComponent();
            _typesView = new ObjectTypesView(typeof(ObjectTypesPresenter));
            // Passes the API and this dialog's presenter, which the types view hands on to its own
            // presenter.
            _typesView.Initialize(mesaApi, _presenter);
            AddView(_typesView);
            _formView = AddFieldsView(typeof(FormFieldsPresenter), mesaApi);
            _descLineView = AddFieldsView(typeof(DescriptionLinePresenter), mesaApi);
            _subtitleView = AddFieldsView(typeof(SubtitleLinePresenter), mesaApi);
            _sortbyView = AddFieldsView(typeof(SortOrderPresenter), mesaApi);
            virtualTree.GetChildren += virtualTree_GetChildren;
            // Each option shows its description.
            virtualTree.GetCellData += delegate (object sender, Infralution.Controls.VirtualTree.GetCellDataEventArgs e) { e.CellData.Value = e.Row.Item; };
            virtualTree.DataSource = _presenter.DataSource;
        }

        private FormFieldsView AddFieldsView(Type presenterType, Mesa.MesaApiUi mesaApi)
        {
            FormFieldsView view = new FormFieldsView(presenterType);
            view.Initialize(mesaApi, _presenter);
            AddView(view);
            return view;
        }

        private void AddView(UserControl view)
        {
            // Every view fills the whole panel. Which one is seen depends on Display and Dismiss,
            // and the cast below requires each view to implement ISettingsView.
            view.Dock = DockStyle.Fill;
            viewPanel.Controls.Add(view);
            _viewList.Add((ISettingsView)view);
        }

        #region events
        private void virtualTree_GetChildren(object sender, Infralution.Controls.VirtualTree.GetChildrenEventArgs e)
        {
            // The presenter receives the row index and item unchanged and returns that row's child
            // options.
            e.Children = _presenter.GetChildren(e.Row.RowIndex, e.Row.Item);
        }
        void OnMenuOptionChanged(object sender, EventArgs e)
        {
            _presenter.OptionDidChange();
        }
        #endregion
        #region IOptionsView interface
        public void ExpandSelectedOption()
        {
            // A row must be selected when this is called; a row that is already expanded is left
            // as is.
            if (!virtualTree.SelectedRow.Expanded)
                virtualTree.SelectedRow.Expand();
        }

        public MenuOption GetSelectedOption()
        {
            return virtualTree.SelectedItem as MenuOption;
        }

        private void HideAllSettingViews()
        {
            foreach (ISettingsView view in _viewList)
                view.Dismiss();
        }

        public void EnableApply(bool enabled)
        {
            btnApply.Enabled = enabled;
        }

        public bool IsDirty()
        {
            foreach (ISettingsView view in _viewList)
            {
                // Returns true as soon as any one view's presenter reports changes.
                if (view.Presenter.Dirty)
                    return true;
            }
            return false;
        }

        public void DisplayView(string viewID)
        {
            if (viewID == _currentViewID)
                return;
            HideAllSettingViews();
            _currentViewID = viewID;
            // An ID not listed here hides every view, shows none, and is still stored as current.
            switch (viewID)
            {
                case "Types":
                    _typesView.Display(_presenter.ObjectType);
                    break;
                case "Form":
                    _formView.Display(_presenter.ObjectType);
                    break;
                case "DescLine":
                    _descLineView.Display(_presenter.ObjectType);
                    break;
                case "SubTitle":
                    _subtitleView.Display(_presenter.ObjectType);
                    break;
                case "SORTBY":
                    _sortbyView.Display(_presenter.ObjectType);
                    break;
            }
        }

        public void ConfirmSaving()
        {
            bool bSave = MesaUtils.ShowMsgBoxQuestionYesNo("Do you want to save your changes?") == DialogResult.Yes;
            if (bSave)
                Save();
            // The dirty state is refreshed after either answer; on No nothing is written.
            _presenter.UpdateDirtyState();
        }
        #endregion
        #region private methods
        private void OnOK(object sender, EventArgs e)
        {
            // Save's return value is ignored here; unlike Apply, nothing is reloaded before the
            // dialog closes.
            foreach (ISettingsView view in _viewList)
                view.Presenter.Save();
            _presenter.UpdateDirtyState();
            Close();
        }

		private void Save()
		{
			foreach( ISettingsView view in _viewList )
				view.Presenter.Save();
			_presenter.UpdateDirtyState();
		}

        private void Apply()
        {
            foreach (ISettingsView view in _viewList)
            {
                // Only presenters whose Save returns true reload; the presenters shown here return
                // false when nothing changed.
                if (view.Presenter.Save())
                    view.Presenter.Reload();
            }
        }

        private void OnApply(object sender, EventArgs e)
        {
            Apply();
        }
        #endregion
    }
}
