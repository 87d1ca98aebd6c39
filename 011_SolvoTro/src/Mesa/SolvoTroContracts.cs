using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Data;
using Infralution.Controls.VirtualTree;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Defines the standard options for formatting pasted text
    /// </summary>
    internal enum EditorCommands
    {
        Font,
        FontSize,
        ForeColor,
        Bold,
        Italics,
        Underline
    }

    /// <summary>
    /// Defines the standard sizes for text in a rich text editor
    /// </summary>
	public enum FontSize
	{
		One,
		Two,
		Three,
		Four,
		Five,
		Six,
		Seven,
        /// <summary>
        /// NA sorts after the seven real sizes. Code that maps members to sizes by ordinal position
        /// must treat NA separately.
        /// </summary>
        NA
	}

    /// <summary>
    /// A formula editor field was selected
    /// </summary>
    public delegate void FormulaEditorFieldSelected(FindObject.Field field);

    /// <summary>
    /// A formula editor operator was selected
    /// </summary>
    public delegate void FormulaEditorOperatorsSelected(FormulaOperator op);

    /// <summary>
    /// Defines the contract for a form that holds charts
    /// </summary>
	public interface IChartPageView
	{
        //hook back to the presenter
        IChartPagePresenter  Presenter { get; set; }

        //Whether this view is a single chart view
        bool IsSingleChart { get; }

        /// <summary>
        /// Get the child chart controls on the chart page
        /// </summary>
        List<IChartView> GetCharts();

        /// <summary>
        /// Is the information to show the find results valid
        /// </summary>
        bool CanListFindResults();

        /// <summary>
        /// Show the find results
        /// </summary>
        void ListFindResults(int objectType, Guid resultSetId);

        bool AllowCustomize { get; }

    }
	
	/// <summary>
	/// Defines the standard chart actions
	/// </summary>
	public enum ChartActionType
	{
        /// <summary>
        /// Invalid is -1 so that it sits outside the 0-based range of real actions. Keep the
        /// explicit numbers stable if these values are stored or compared as integers.
        /// </summary>
        Invalid = -1,
		Customize = 0,
		Maximize = 1,
		Print = 2,
		ShowValueLabels = 3,
		RemoveFromPage = 4,
		Find = 5,
		HideGroup = 6,
		ShowHiddenGroups = 7,
        ListItems = 8
	}

    /// <summary>
    /// Defines the available PageAction items
    /// </summary>
    public enum PageActionType
    {
        /// <summary>
        /// Invalid is -1 and lies outside the real actions, which are numbered from 0. New members
        /// should take the next number so existing ones keep their values.
        /// </summary>
        Invalid = -1,
        NewPage = 0,
        System = 1,
        Hide = 2,
        ShowPages = 3,
        Rename = 4,
        Delete = 5
    }



    /// <summary>
    /// Contract for a single chart control hosted on a chart page view.
    /// </summary>
    public interface IChartView
    {
        //allow the chart view to hook back to the presenter
        IChartPageView ParentView { get;set;}
        //Show or hide the * symbol
        bool CanEdit { get; set; }
        //Show a copy off at the bottom
        bool MarkedAsCopy { get; set; }
        Guid ChartId { get; set; }
        MesaChartSettings ChartSettings { get; set; }
        string ChartXml { get; set; }
        string ChartName { get; set; }
        DataTable ChartDataTable { get; }
        int HighlightedRow { get; set; }
        int HighlightedColumn { get; set; }
        bool Selected { get; set; }
        bool ShowChartValues { get; set; }

        bool CanShowValues();

        bool NeedsSave { get; set; }

        void PrintChart(PrinterSettings printer);
        void SetLoading(bool loading);

        /// <summary>
        /// Reports a chart that can no longer be used, so callers can skip it.
        /// </summary>
        bool IsDead { get; }
    }

    /// <summary>
    /// Presenter for a chart page, linking the view to the chart and page models.
    /// </summary>
    public interface IChartPagePresenter
	{
        //hook back to the view
        IChartPageView View { get; set; }
        //hook back to the model
        IChartModel ChartModel { get; set; }
        //hook back to the page model
		IChartPagesModel PageModel { get; set; }
        //Use to pass down the page information to the view
        ChartPage PageInfo { get; set; }

        /// <summary>
        /// Reload all of the charts for a page
        /// </summary>
        void ReloadCharts();

        /// <summary>
        /// Get the chart actions
        /// </summary>
        /// <returns></returns>
        List<ChartAction> GetChartActions();

        /// <summary>
        /// Perform a chart command
        /// </summary>
        void DoAction(IChartView chart, ChartActionType action);
    }
    /// <summary>
    /// Flags enum: each member is a distinct power of two, so options combine with bitwise OR, e.g.
    /// Contact | Company | Subject gives 37. A value of 0 means no prefix, and there is no named
    /// member for it.
    /// </summary>
    [Flags]
    public enum CalendarPrefixOptions
    {
        Contact = 1,
        Type = 2,
        Company = 4,
        CompanyPhone = 8,
        Phone = 16,
        Subject = 32
    }

    public enum ActivityDialogResult
    {
        None,
        Updated,
        Deleted,
        Completed,
        NoUpdate
    }

    /// <summary>
    /// Delegate definition for the SaveTemplate event
    /// reflects the exact input arguments as the event
    /// for parameter reordering possiblities
    /// </summary>
    public delegate void SaveTemplateEventHandler(object sender, SaveTemplateEventArgs e);

    public interface IFormulaEditorFieldsView
    {
        void LoadFields(List<FindObject.Field> fields);
    }

    public interface IFormulaEditorOperatorsView
    {
        void LoadOperators(List<FormulaOperator> operators);
    }

    public interface IFormulaEditorView
    {
        List<FormulaField> Fields { get;}
        string Formula { get; }
        void LoadView();
        void DisplayError(Exception ex);
    }

    public interface IFormulaProcessorView
    {
        IFormulaProcessorPresenter Presenter { get; set; }
        int ObjectType { get; set; }
        int FieldType { get; set; }
        bool HasFormulaSelector { get;}
        void SetObjectList(List<SchemaObject> objectList);
        void SetFieldList(List<FormulaModel> fieldList);
        void EnableControls(bool enable);
        /// <summary>
        /// The second flag controls a secondary progress bar that UpdateSubProgress drives beside
        /// the main one.
        /// </summary>
        void ShowProgress(bool show, bool showSubProgress);
        /// <summary>
        /// percentComplete is an integer percentage.
        /// </summary>
        void UpdateProgress(string message, int percentComplete);
        void UpdateSubProgress(string message, int percentComplete);
        void ProcessingComplete(bool success);
        void ShowError(string errorMessage);
        void ClearError();
    }

    public interface IFormulaProcessorPresenter
    {
        IFormulaProcessorView View { get; set; }
        IFormulaProcessorModel Model { get; set; }
        void ObjectSelected(int objectType);
        void ProcessFormula(int objectType, int fieldType);
        /// <summary>
        /// The handle identifies the processing run whose progress is polled, which feeds
        /// UpdateProgress and UpdateSubProgress on the view.
        /// </summary>
        void BeginCheckingProgress(Guid handleId);
    }

    public interface IFormulaRollupView
    {
        void SetParentObjectType(string name, Image image);
        void SetLinkedObjectType(int objectType);
        void SetAggregate(int aggregate);
        void SetAggregateField( string fieldId);
        void SetStoredQuery(int storedQueryId);
        void LoadLinkedObjects(List<LinkedTypeInfo> objectTypes);
        void LoadFields(List<FindObject.Field> fields);
        void LoadStoredQueries(List<StoredQueryInfo> storedQueries);
        void EnableAggregateFields(bool enabled);
        void EnableAggregateType(FormulaAggregate aggregate, bool enable);
        StoredQueryInfo GetStoredQueryInfo();
    }


    public enum ReadyState
    {
        Uninitialized,
        Loading,
        Loaded,
        Interactive,
        Complete,
        Closed
    };

    public enum MessageTypes
    {
        New,
        Reply,
        ReplyAll,
        Forward
    }

    public enum MessageFormats
    {
        HTML,
        /// <summary>
        /// The Description attribute carries the display text for members whose names are not
        /// readable. HTML has none, so its name is used as it stands.
        /// </summary>
        [Description("Plain Text")]
        PlainText
    }

    /// <summary>
    /// Defines what type of selection is in place
    /// </summary>
    public enum SelectionType
    {
        Text,
        Control,
        None
    }



}

namespace ElneVik
{
    public interface IObjectTypePickerView
    {
        /// <summary>
        /// selObjType names the object type to preselect in the list.
        /// </summary>
        void LoadObjectTypes(List<CBMailMerge.ObjectTypeInfo> objTypes, int selObjType);
    }
}

namespace SolvoTro
{

    internal interface IAuditLogFilterView
    {
        void LoadUsersList(List<Mesa.Role> users);
        void LoadFilter(AuditLogFilter filter);
        /// <summary>
        /// Limits the filter to a single user id, for callers that may only see their own entries.
        /// </summary>
        void RestrictUserFilter(Guid userId);
        AuditLogFilter GetFilter();

    }

    public interface IAuditLogSettingsView
    {
        int Amount { get; set; }

        DateUnits Units { get; set; }

        bool UnlimitedTime { get; set; }

        void LoadDateUnits(List<AuditLogCustomUnits> units);

        bool ConfirmDeletion();
    }

    /// <summary>
    /// Defines the parts of a hierarchy element that a hit test can find
    /// </summary>
    public enum HierarchyHitResult
    {
        /// <summary>
        /// The numbering starts at 1, so a default of 0 matches no hit part.
        /// </summary>
        ExpandCollapse = 1,
        Box = 2
    }

    public interface ISolvoTroForm
    {
        NameGuidType ShowingNameType { get; }
    }

    /// <summary>
    /// Defines the policy to use when determining which elements to enumerate as 
    /// children of a node in the organization chart.
    /// </summary>
    public enum OrgChartChildPolicy
    {
        /// <summary>
        /// Just return all immediate children of the node. Don't load, expand or auto expand
        /// </summary>
        Normal,
        /// <summary>
        /// Return all immediate children of the node and call expand.
        /// </summary>
        AutoExpand,
        /// <summary>
        /// Don't bother to load immediate children. We'll do that in the expanded event
        /// </summary>
        LoadOnExpand
    }

    /// <summary>
    /// Delegate for the OpenObject event
    /// </summary>
    public delegate void OpenObjectHandler(Guid objectID);



    public interface IChooseColumnPresenter
    {
        void SelectedColumnChanged(string columnName);
        void Save();
        void SaveColumnWidth(VirtualGridColumn column, string value);
    }

    internal interface IContextMenuBuilder
    {
        ContextMenuStrip CreateContextMenu(Mesa.MesaApiUi mesaApi, int relatedToType, int objecttype, IContextMenuHandler handler);
    }

    internal interface IContextMenuHandler
    {
        MesaUtilities.TabularViewType ViewType { get; }
        void OnContextMenuOptionSelected(object sender, EventArgs e);
        void OnOpening(object sender, CancelEventArgs e);
    }

    internal interface IExportIterator
    {
        /// <summary>
        /// GetFirst starts an iteration and GetNext continues it. Count gives the total rows, so
        /// callers can size progress without walking the rows.
        /// </summary>
        DataRow GetFirst();
        DataRow GetNext();
        int Count { get; }
    }



    internal interface IHierarchyView
    {
        void LoadRootElement(HierarchyNode root);
    }





    internal interface IQuickColumnsView
    {
        void UpdateView();
    }

    public interface IRowPaintBackground
    {
        /// <summary>
        /// The printing flag lets an implementation draw differently for print output than for the
        /// screen.
        /// </summary>
        void PaintBackground(Graphics graphics, Rectangle rect, Row row, Infralution.Controls.Style style, bool printing);
    }

    public interface ITabularViewRowColorStyle
    {
        /// <summary>
        /// There are overloads for a single cell and for a whole row, both driven by the same
        /// source DataRow.
        /// </summary>
        void Apply(CellData cellData, DataRow dataRow);
        void Apply(RowData rowData, DataRow dataRow);
    }

    public interface ITabularViewRowIcon
    {
        Icon GetIcon(Mesa.MesaApiUi mesaApiUi, Row row);
    }

    internal interface IVirtualGridChooseColumnsView
    {
        void LoadColumns(List<VirtualGridColumn> columns);
        void SetColumnWidth(int columnWidth);

        List<VirtualGridColumn> GetSelectedColumns();
    }

    public interface IVirtualGridPageCache
    {
        int Count { get; }
        /// <summary>
        /// The try pattern reports through the bool whether the row at rowIndex was found. The out
        /// value is usable only when it returns true.
        /// </summary>
        bool RetrieveElement(int rowIndex, out DataRow dataRow);
    }

    public interface IVirtualGridPageRetriever
    {
        int Count { get; }
        Guid ResultsID { get; }
        /// <summary>
        /// Tells the retriever whether pages load on a background thread.
        /// </summary>
        bool LoadOnBackgnd { get; set; }
        /// <summary>
        /// Set while a Close is underway, so page requests can be refused.
        /// </summary>
        bool IsClosePending { get; }
        /// <summary>
        /// Takes a page's lower row boundary and its row count, e.g. (200, 100) asks for rows 200
        /// through 299.
        /// </summary>
        DataTable SupplyPageOfData(int lowerPageBoundary, int rowsPerPage);
        void Close();
    }

    public interface IVirtualGridPresenter
    {
        /// <summary>
        /// mesaApi is typed as object, so the implementation must cast it to the API type it
        /// expects.
        /// </summary>
        void Initialize(object mesaApi, string gridID);
        List<VirtualGridColumn> Columns { get; }
        List<Mesa.TorlaroSortCriteria> SortCriteria { get; }
        void CloseResults();
        /// <summary>
        /// altKeyPressed is passed on with the column and direction, so the presenter can decide
        /// how the new sort combines with the existing SortCriteria.
        /// </summary>
        void SortColumnChanged(bool altKeyPressed, string columnName, bool descending);
        void Reload();
        void ColumnDidMove();
    }

    internal interface IVirtualGridView
    {
        void CreateColumns(List<VirtualGridColumn> columns);
        void SetDataSource(System.Collections.IList dataSource);
        void SetSortColumn(List<Mesa.TorlaroSortCriteria> criteria);
        void Loading();
        void LoadingDidFinish();

        List<VirtualGridColumn> GetVisibleColumns();
    }
}
