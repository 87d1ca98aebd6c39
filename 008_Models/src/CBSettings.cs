/*
 * Defines the settings tree that is read from and written to an XML settings file. CBInfo is the
 * root and holds one object per page or feature section, and each of those objects is created by
 * CBInfo's constructor. FromXmlFile opens the file and hands an XmlReader to FromXml, which
 * deserializes with one shared XmlSerializer and then calls SetMissingDefaultSettings. That call
 * walks every section. A section whose grid column list or tag list came back empty gets a
 * built-in default layout, and any non-empty list is kept as it was loaded. Failures during
 * deserialization or default filling make FromXml return null instead of throwing, and
 * SaveToXmlFile writes the tree back with the same serializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Mesa;
using MesaUtilities;

namespace Models
{
	/// <summary>
	/// Base entity to store all Center Base settings.
	/// </summary>
	public class CBInfo
	{
		#region Private Vars

		/// <summary>
		/// Built once and shared by FromXml and SaveToXmlFile. Creating an XmlSerializer for a type
		/// is costly, so every load and save reuses this instance.
		/// </summary>
		private static readonly XmlSerializer _cbSettingsSerializer = new XmlSerializer(typeof(CBInfo));

		#endregion

		#region Constructor

		/// <summary>
		/// Creates every section up front. XmlSerializer runs this parameterless constructor before
		/// it reads any elements. A section that is absent from the XML therefore keeps the empty
		/// instance made here, and SetMissingDefaultSettings can call into it without meeting null.
		/// </summary>
		public CBInfo()
		{
			Branding = new BrandingInfo();
			InvoiceSettings = new InvoiceSettings();
			InvoicesHomeSettings = new InvoicesHomeSettings();
			VendorBillSettings = new VendorBillSettings();
			ARReportHomeSettings = new ARReportHomeSettings();
			CandidateSearchPageSettings = new CandidateSearchPageSettings();
			StatusReportPageSettings = new StatusReportPageSettings();
			JobOrderPageSettings = new JobOrderPageSettings();
			JobOrderSearchSettings = new JobOrderSearchSettings();
			DocumentsPageSettings = new DocumentsPageSettings();
            BillingSettings = new BillingSettings();
            CallListSettings = new CallListSettings();
		}

		#endregion
		/// <summary>
		/// Each section is a public read/write property, so XmlSerializer reads and writes it as a
		/// child element named after the property.
		/// </summary>
		public BrandingInfo Branding { get; set; }
		public InvoiceSettings InvoiceSettings { get; set; }
		public InvoicesHomeSettings InvoicesHomeSettings { get; set; }
		public VendorBillSettings VendorBillSettings { get; set; }
		public ARReportHomeSettings ARReportHomeSettings { get; set; }
		public CandidateSearchPageSettings CandidateSearchPageSettings { get; set; }
		public StatusReportPageSettings StatusReportPageSettings { get; set; }
		public JobOrderPageSettings JobOrderPageSettings { get; set; }
		public JobOrderSearchSettings JobOrderSearchSettings { get; set; }
		public DocumentsPageSettings DocumentsPageSettings { get; set; }
		public BillingSettings BillingSettings { get; set; }
		public CallListSettings CallListSettings { get; set; }

		/// <summary>
		/// Initialize all settings that the Hydration misses.
		/// </summary>
		public void SetMissingDefaultSettings()
		{
			// Each section decides for itself what counts as missing. The grid sections test
			// whether a column or tag list is empty, and five of the section classes defined here
			// have empty bodies. A section property that was set to null would throw a
			// NullReferenceException at its call. Inside FromXml, that exception turns the whole
			// result into null.
			Branding.SetDefaultSettings();
			InvoiceSettings.SetDefaultSettings();
			InvoicesHomeSettings.SetDefaultSettings();
			VendorBillSettings.SetDefaultSettings();
			ARReportHomeSettings.SetDefaultSettings();
			CandidateSearchPageSettings.SetDefaultSettings();
			StatusReportPageSettings.SetDefaultSettings();
			JobOrderPageSettings.SetDefaultSettings();
			JobOrderSearchSettings.SetDefaultSettings();
			DocumentsPageSettings.SetDefaultSettings();
			BillingSettings.SetDefaultSettings();
			CallListSettings.SetDefaultSettings();
		}

		/// <summary>
		/// Serialize this object into the given file path. This will overwrite any existing file with this file path
		/// </summary>
		public void SaveToXmlFile(string filePath)
		{
			// The file path is passed straight to MesaUtilsBase.SerializeToFile, which gets
			// the shared serializer and this instance.
			MesaUtilsBase.SerializeToFile(_cbSettingsSerializer, filePath, this);
		}

		/// <summary>
		/// Create the CBInfo object from the given file.
		/// </summary>
		public static CBInfo FromXmlFile(string filePath)
		{
			// File.Exists returns false for a null, empty or malformed path as well as for a
			// missing file, so all of those inputs end in this FileNotFoundException.
			if (!File.Exists(filePath))
			{
				throw new FileNotFoundException("Unable to find the CBSettings file.", filePath);
			}

			CBInfo cbInfo;
			// The file is opened read-only. Errors raised while opening it, such as access being
			// denied, are not caught here and reach the caller. Parse errors behave differently,
			// because FromXml turns them into null.
			using (Stream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
			{
				using (XmlReader reader = XmlReader.Create(fs))
				{
					// FromXml may return null. The using blocks close the reader and then the
					// stream in either case, and the null is passed on unchanged.
					cbInfo = FromXml(reader);
				}
			}

			return cbInfo;
		}

		/// <summary>
		/// Returns null instead of throwing. A malformed document, an unexpected root element, or
		/// an exception raised while filling defaults all end with cbInfo set to null.
		/// </summary>
		public static CBInfo FromXml(XmlReader xmlReader)
		{
			CBInfo cbInfo = null;
			try
			{
				cbInfo = _cbSettingsSerializer.Deserialize(xmlReader) as CBInfo;
				// Defaults are applied only after every XML value is in place, so lists read from
				// the file are kept and only empty ones are replaced. The null-conditional call
				// skips this step when Deserialize returns null.
				cbInfo?.SetMissingDefaultSettings();
			}
			catch (Exception)
			{
				// Drops any partly filled object, so callers get either a CBInfo with defaults
				// applied or null.
				cbInfo = null;
			}

			return cbInfo;
		}
	}


	/// <summary>
	/// This is where you can customize the TorlaRo Web Client
	/// </summary>
	public class BrandingInfo
	{
		public string CompanyName { get; set; }
		public bool HasFavIcon { get; set; }
		public string LogoFileName { get; set; }

		public string LogoBackground { get; set; }

		/// <summary>
		/// The values set here are the branding defaults. SetDefaultSettings is empty, and
		/// XmlSerializer calls this constructor first, so any branding element missing from the XML
		/// keeps the value assigned here: CompanyName "Partner Template", logo.png, an empty
		/// LogoBackground and no favicon.
		/// </summary>
		public BrandingInfo()
		{
			HasFavIcon = false;
			CompanyName = "Partner Template";
			LogoFileName = @"logo.png";
			LogoBackground = "";
		}

		internal void SetDefaultSettings()
		{
		}
	}

	/// <summary>
	/// Holds all relevant invoice settings
	/// </summary>
	public class InvoiceSettings
	{
		public CbGridSettings InvoiceGridSettings { get; set; }
		public CbGridSettings TransactionHistoryGridSettings { get; set; }
		public CbGridSettings OpenItemsGridSettings { get; set; }
		public CbGridSettings StatementOfAccountGridSettings { get; set; }
		/// <summary>
		/// The three grids below start with an empty, non-null Columns list, which lets
		/// SetDefaultSettings read Columns.Count. After loading, an empty list is the signal to
		/// install the defaults.
		/// </summary>
		public InvoiceSettings()
		{
			// SetDefaultSettings gives this grid no defaults.
			InvoiceGridSettings = new CbGridSettings();

			TransactionHistoryGridSettings = new CbGridSettings
			{
				Columns = new List<GridColumn>()
			};

			OpenItemsGridSettings = new CbGridSettings
			{
				Columns = new List<GridColumn>()
			};

			StatementOfAccountGridSettings = new CbGridSettings
			{
				Columns = new List<GridColumn>()
			};
		}

		/// <summary>
		/// Each check replaces the whole CbGridSettings object, not only its Columns. Any other
		/// values loaded into a grid whose column list is empty are therefore dropped. A grid with
		/// even one column is left exactly as loaded.
		/// </summary>
		internal void SetDefaultSettings()
		{
			if (TransactionHistoryGridSettings.Columns.Count == 0)
			{
				TransactionHistoryGridSettings = new CbGridSettings()
				{
					Columns = new List<GridColumn>()
					{
						new GridColumn()
						{
							// Four columns of 25% each fill 100% of the width. RunningTotal is
							// shown under the label Ledger Balance, and the two money columns
							// align their values to the right.
							DataField = "IssueDate",
							Label = "IssueDate",
							Hide = "false",
							LabelAlign = "left",
							ValueAlign = "left",
							Printable = "true",
							Width = "25%"
						},
						new GridColumn()
						{
							DataField = "Type",
							Label = "Type",
							Hide = "false",
							LabelAlign = "left",
							ValueAlign = "left",
							Printable = "true",
							Width = "25%"
						},
						new GridColumn()
						{
							DataField = "Amount",
							Label = "Amount",
							Hide = "false",
							LabelAlign = "left",
							ValueAlign = "right",
							Printable = "true",
							Width = "25%"
						},
						new GridColumn()
						{
							DataField = "RunningTotal",
							Label = "Ledger Balance",
							Hide = "false",
							LabelAlign = "left",
							ValueAlign = "right",
							Printable = "true",
							Width = "25%"
						}
					}
				};
			}

			// Uses the same four data fields and labels as the transaction history grid, but no
			// column sets a Width.
			if (OpenItemsGridSettings.Columns.Count == 0)
			{
				OpenItemsGridSettings = new CbGridSettings()
				{
					Columns = new List<GridColumn>()
					{
						new GridColumn()
						{

							DataField = "IssueDate",
							Label = "IssueDate",
							Hide = "false",
							LabelAlign = "left",
							ValueAlign = "left",
							Printable = "true",

						},
						new GridColumn()
						{
							DataField = "Type",
							Label = "Type",
							Hide = "false",
							LabelAlign = "left",
							ValueAlign = "left",
							Printable = "true",
						},
						new GridColumn()
						{

							DataField = "Amount",
							Label = "Amount",
							Hide = "false",
							LabelAlign = "left",
							ValueAlign = "right",
							Printable = "true",
						},
						new GridColumn()
						{

							DataField = "RunningTotal",
							Label = "Ledger Balance",
							Hide = "false",
							LabelAlign = "left",
							ValueAlign = "right",
							Printable = "true",
						}
					}
				};
			}

			// Five columns with no widths. The Type field is labelled Item here, and Paid and
			// Balance take the place of RunningTotal.
			if (StatementOfAccountGridSettings.Columns.Count == 0)
			{
				StatementOfAccountGridSettings = new CbGridSettings()
				{
					Columns = new List<GridColumn>()
					{
						new GridColumn()
						{

							DataField = "IssueDate",
							Label = "IssueDate",
							Hide = "false",
							LabelAlign = "left",
							ValueAlign = "left",
							Printable = "true",
						},
						new GridColumn()
						{
							DataField = "Type",
							Label = "Item",
							Hide = "false",
							LabelAlign = "left",
							ValueAlign = "left",
							Printable = "true",
						},
						new GridColumn()
						{

							DataField = "Amount",
							Label = "Amount",
							Hide = "false",
							LabelAlign = "left",
							ValueAlign = "right",
							Printable = "true",
						},
						new GridColumn()
						{

							DataField = "Paid",
							Label = "Paid",
							Hide = "false",
							LabelAlign = "left",
							ValueAlign = "right",
							Printable = "true",
						},
						new GridColumn()
						{

							DataField = "Balance",
							Label = "Balance",
							Hide = "false",
							LabelAlign = "left",
							ValueAlign = "right",
							Printable = "true",
						},
					}
				};
			}
		}
	}
    /// <summary>
    /// Holds all relevant vendor bill items settings
    /// </summary>
    public class VendorBillSettings
    {
        public CbGridSettings VendorBillGridSettings { get; set; }

        /// <summary>
        /// Starts with an empty column list, which SetDefaultSettings treats as the cue to install
        /// the twelve default columns.
        /// </summary>
        public VendorBillSettings() 
        {
            VendorBillGridSettings = new CbGridSettings
            {
                Columns = new List<GridColumn>()
            };
        }

        internal void SetDefaultSettings()
        {
            // Twelve default columns. Every column except the LinkedObjectName (Matter) column
            // carries a FieldId together with an ItemType equal to the number after the colon, and
            // the two values match in every entry.
            if (VendorBillGridSettings.Columns.Count == 0)
            {
                VendorBillGridSettings = new CbGridSettings()
                {
                    Columns = new List<GridColumn>()
                    {
                        new GridColumn()
                        {
                            // Widths total 120%. The Taxable, Flat Rate and Hidden columns have
                            // Hide "true" and take 24% between them, which leaves 96% across the
                            // other nine. Only Description, Qty and Rate set Required to true.
                            // NonBillable is shown on screen but has Printable "false".
                            FieldId = "32:3252",
                            Hide = "false",
                            ItemType = 3252,
                            DataField = "Date",
                            Label = "Date",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Width = "8%",
                            Printable = "true"
                        },
                        new GridColumn()
                        {
                            FieldId = "32:3280",
                            Hide = "false",
                            ItemType = 3280,
                            DataField = "AccountName",
                            Label = "Account",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Width = "17%",
                            Printable = "true"
                        },
                        new GridColumn()
                        {
                            Hide = "false",
                            DataField = "LinkedObjectName",
                            Label = "Matter",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Width = "17%",
                            Printable = "true"
                        },
                        new GridColumn()
                        {
                            FieldId = "32:3231",
                            Hide = "false",
                            ItemType = 3231,
                            DataField = "ProductName",
                            Label = "Product",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Width = "17%",
                            Printable = "true"
                        },
                        new GridColumn()
                        {
                            FieldId = "32:1211",
                            Hide = "false",
                            ItemType = 1211,
                            DataField = "Description",
                            Label = "Description",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Width = "10%",
                            Printable = "true",
                            Required = true
                        },
                        new GridColumn()
                        {
                            FieldId = "32:3203",
                            Hide = "true",
                            ItemType = 3203,
                            DataField = "IsTaxable",
                            Label = "Taxable",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Width = "8%",
                            Printable = "false"
                        },
                        new GridColumn()
                        {
                            FieldId = "32:3257",
                            Hide = "true",
                            ItemType = 3257,
                            DataField = "IsFlatRate",
                            Label = "Flat Rate",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Width = "8%",
                            Printable = "false"
                        },
                        new GridColumn()
                        {
                            FieldId = "32:3256",
                            Hide = "true",
                            ItemType = 3256,
                            DataField = "HideFromInvoice",
                            Label = "Hidden",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Width = "8%",
                            Printable = "false"
                        },
                        new GridColumn()
                        {
                            FieldId = "32:3255",
                            Hide = "false",
                            ItemType = 3255,
                            DataField = "IsNonBillable",
                            Label = "NonBillable",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Width = "8%",
                            Printable = "false"
                        },
                        new GridColumn()
                        {
                            FieldId = "32:3269",
                            Hide = "false",
                            ItemType = 3269,
                            DataField = "Quantity",
                            Label = "Qty",
                            LabelAlign = "center",
                            ValueAlign = "center",
                            Width = "3%",
                            Printable = "true",
                            Required = true
                        },
                        new GridColumn()
                        {
                            FieldId = "32:3270",
                            Hide = "false",
                            ItemType = 3270,
                            DataField = "Price",
                            Label = "Rate",
                            LabelAlign = "right",
                            ValueAlign = "right",
                            Width = "8%",
                            Printable = "true",
                            Required = true
                        },
                        new GridColumn()
                        {
                            FieldId = "32:3251",
                            Hide = "false",
                            ItemType = 3251,
                            DataField = "Total",
                            Label = "Amount",
                            LabelAlign = "right",
                            ValueAlign = "right",
                            Width = "8%",
                            Printable = "true"
                        }
                    }
                };
            }
        }
	}

    /// <summary>
    /// Holds all relevant invoices home settings
    /// </summary>
    public class InvoicesHomeSettings
    {
        public CbGridSettings InvoicesHomeGridSettings { get; set; }

        /// <summary>
        /// Starts with an empty column list so that SetDefaultSettings can detect a grid with
        /// nothing loaded.
        /// </summary>
        public InvoicesHomeSettings()
        {
            InvoicesHomeGridSettings = new CbGridSettings
            {
                Columns = new List<GridColumn>()
            };
        }

        internal void SetDefaultSettings()
        {
            // When the loaded list is empty, the whole CbGridSettings object is replaced with
            // twelve columns, and each column sets every flag explicitly. The Matter #, Email,
            // Approval Status and Attorney columns name their source by a FieldId and set no
            // DataField. The other eight use a DataField.
            if (InvoicesHomeGridSettings.Columns.Count == 0)
            {
                InvoicesHomeGridSettings = new CbGridSettings()
                {
                    Columns = new List<GridColumn>
                    {
                        new GridColumn
                        {
                            // Widths sum to 88%. Posted and Status are the only columns with
                            // Printable "false", Status is the only column that sets GroupLevel
                            // ("2"), and the BillableObjectName column has an empty Label.
                            Linkable = false,
                            Filterable = false,
                            DataField = "InvoiceNumber",
                            ItemType = 0,
                            Label = "Bill #",
                            Hide = "false",
                            Width = "6%",
                            Printable = "true",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Clickable = false,
                            Required = false,
                            IsDetail = null,
                            HideFromGroupRow = false
                        },
                        new GridColumn
                        {
                            Linkable = false,
                            Filterable = false,
                            DataField = "IssueDate",
                            ItemType = 0,
                            Label = "Date",
                            Hide = "false",
                            Width = "6%",
                            Printable = "true",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Clickable = false,
                            Required = false,
                            IsDetail = null,
                            HideFromGroupRow = false
                        },
                        new GridColumn
                        {
                            Linkable = false,
                            Filterable = false,
                            DataField = "BillableObjectName",
                            ItemType = 0,
                            Label = "",
                            Hide = "false",
                            Width = "18%",
                            Printable = "true",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Clickable = false,
                            Required = false,
                            IsDetail = null,
                            HideFromGroupRow = false
                        },
                        new GridColumn
                        {
                            Linkable = false,
                            Filterable = false,
                            FieldId = "1001:1083,30:1000151",
                            ItemType = 0,
                            Label = "Matter #",
                            Hide = "false",
                            Width = "6%",
                            Printable = "true",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Clickable = false,
                            Required = false,
                            IsDetail = null,
                            HideFromGroupRow = false
                        },
                        new GridColumn
                        {
                            Linkable = false,
                            Filterable = false,
                            DataField = "IsPosted",
                            ItemType = 0,
                            Label = "Posted",
                            Hide = "false",
                            Width = "5%",
                            Printable = "false",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Clickable = false,
                            Required = false,
                            IsDetail = null,
                            HideFromGroupRow = false

                        },
                        new GridColumn
                        {
                            Linkable = false,
                            Filterable = false,
                            FieldId = "1001:1048,30:1000151",
                            ItemType = 0,
                            Label = "Email",
                            Hide = "false",
                            Width = "4%",
                            Printable = "true",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Clickable = false,
                            Required = false,
                            IsDetail = null,
                            HideFromGroupRow = false
                        },
                        new GridColumn
                        {
                            Linkable = false,
                            Filterable = false,
                            DataField = "Status",
                            ItemType = 0,
                            Label = "Status",
                            Hide = "false",
                            Width = "5%",
                            Printable = "false",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            GroupLevel = "2",
                            Clickable = false,
                            Required = false,
                            IsDetail = null,
                            HideFromGroupRow = false
                        },
                        new GridColumn
                        {
                            Linkable = false,
                            Filterable = false,
                            FieldId = "30:1001019",
                            ItemType = 0,
                            Label = "Approval Status",
                            Hide = "false",
                            Width = "10%",
                            Printable = "true",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Clickable = false,
                            Required = false,
                            IsDetail = null,
                            HideFromGroupRow = false

                        },
                        new GridColumn
                        {
                            Linkable = false,
                            Filterable = false,
                            FieldId = "1001:1055,30:1000151",
                            ItemType = 0,
                            Label = "Attorney",
                            Hide = "false",
                            Width = "7%",
                            Printable = "true",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Clickable = false,
                            Required = false,
                            IsDetail = null,
                            HideFromGroupRow = false
                        },
                        new GridColumn
                        {
                            Linkable = false,
                            Filterable = false,
                            DataField = "TotalAmount",
                            ItemType = 0,
                            Label = "Total",
                            Hide = "false",
                            Width = "7%",
                            Printable = "true",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Clickable = false,
                            Required = false,
                            IsDetail = null,
                            HideFromGroupRow = false
                        },
                        new GridColumn
                        {
                            Linkable = false,
                            Filterable = false,
                            DataField = "PaymentsAmount",
                            ItemType = 0,
                            Label = "Payments",
                            Hide = "false",
                            Width = "7%",
                            Printable = "true",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Clickable = false,
                            Required = false,
                            IsDetail = null,
                            HideFromGroupRow = false
                        },
                        new GridColumn
                        {
                            Linkable = false,
                            Filterable = false,
                            DataField = "Balance",
                            ItemType = 0,
                            Label = "Balance",
                            Hide = "false",
                            Width = "7%",
                            Printable = "true",
                            LabelAlign = "left",
                            ValueAlign = "left",
                            Clickable = false,
                            Required = false,
                            IsDetail = null,
                            HideFromGroupRow = false
                        },

                    }
                };
            }

        }
    }

    /// <summary>
    /// Holds all relevant AR report settings
    /// </summary>
    public class ARReportHomeSettings
    {
        /// <summary>
        /// The three grids share one type but receive different default layouts in
        /// SetDefaultSettings. ARReportGridSettings gets the Matter layout, and the other two get
        /// the Client and Timekeeper layouts.
        /// </summary>
        public ARReportGridSettings ARReportGridSettings { get; set; }
        public ARReportGridSettings ARReportClientGridSettings { get; set; }
        public ARReportGridSettings ARReportTimekeeperGridSettings { get; set; }
        public ARReportsConfig ARReportsConfig { get; set; }

        /// <summary>
        /// All four members start non-null, with empty lists, so SetDefaultSettings and Copy can
        /// dereference them directly.
        /// </summary>
        public ARReportHomeSettings()
        {
            ARReportGridSettings = new ARReportGridSettings();
            ARReportsConfig = new ARReportsConfig();
            ARReportClientGridSettings = new ARReportGridSettings();
            ARReportTimekeeperGridSettings = new ARReportGridSettings();
        }

        /// <summary>
        /// Builds a new instance and replaces each of its four members with a copy taken from this
        /// one, discarding the objects made by the new instance's constructor. Column and tag lists
        /// are rebuilt item by item, so adding or removing entries in the copy leaves this
        /// instance's lists unchanged.
        /// </summary>
        public ARReportHomeSettings Copy()
        {
            var sourceSettings = new ARReportHomeSettings();
            sourceSettings.ARReportGridSettings = ARReportGridSettings.Copy();
            sourceSettings.ARReportClientGridSettings = ARReportClientGridSettings.Copy();
            sourceSettings.ARReportTimekeeperGridSettings = ARReportTimekeeperGridSettings.Copy();
            sourceSettings.ARReportsConfig = ARReportsConfig.Copy();
            return sourceSettings;
        }

        /// <summary>
        /// Each grid gets its default layout only when its column list is empty. SetColumns appends
        /// rather than replaces, so running it on a grid that already has columns would add a
        /// second set, and these checks prevent that.
        /// </summary>
        internal void SetDefaultSettings()
        {
            if (ARReportGridSettings.Columns.Count == 0)//if no columns in the grid, show defaults
            {
                ARReportGridSettings.SetColumns();
            }
            if (ARReportClientGridSettings.Columns.Count == 0)//if no columns in the grid, show defaults
            {
                ARReportClientGridSettings.SetColumns("Client");
            }
            if (ARReportTimekeeperGridSettings.Columns.Count == 0)//if no columns in the grid, show defaults
            {
                ARReportTimekeeperGridSettings.SetColumns("Timekeeper");
            }
            // The tag defaults are added only to an empty list, because
            // ARReportsConfig.SetDefaultSettings appends without checking.
            if (ARReportsConfig.ListOfTags.Count == 0)
            {
                ARReportsConfig.SetDefaultSettings();
            }

        }
    }
    /// <summary>
    /// Column and group lists for one AR report grid, with methods to add default columns, copy the
    /// grid and look up a column by data field.
    /// </summary>
    public class ARReportGridSettings
    {
        public List<GridColumn> Columns { get; set; }
        public List<string> Groups { get; set; }
        public ARReportGridSettings()
        {
            this.Columns = new List<GridColumn>();
            Groups = new List<string>();
        }
        /// <summary>
        /// Appends columns and never clears the list first. gridType is compared case-sensitively:
        /// "Client" and "Timekeeper" get two columns each, and any other string, including the
        /// default "", gets the three-column Matter layout. A null gridType throws a
        /// NullReferenceException at the first Equals call.
        /// </summary>
        public void SetColumns(string gridType = "")
        {
            // Shared starting point for the columns below. Every CopyWithAdditions call is made on
            // this one object, and the object itself is never added to Columns.
            var newColumn = new GridColumn
            {
                Hide = "false",
                Printable = "true",
                LabelAlign = "left",
                ValueAlign = "left",
                DataType = "string"
            };
            if (gridType.Equals("Client"))
            {
                // Two columns at 37% each, 74% in all.
                Columns.Add(newColumn.CopyWithAdditions(null, true, null, "UniqueId", null, null, null, null, "Client",
                                                        null, "37%", null, null, null, null, null, null, null, "Name",
                                                        "UniqueType", "Name", false));
                Columns.Add(newColumn.CopyWithAdditions(null, true, null, "InvoicePaymentId", null, null, null,
                                                        null, "Name", null, "37%", null, null, null, null, null, null,
                                                        null, "InvoicePaymentName", "InvoicePaymentType", null, true));
            }
            else if (gridType.Equals("Timekeeper"))
            {
                // Same as the Client layout except for the labels passed: Timekeeper instead of
                // Client, and Invoice Name instead of Name.
                Columns.Add(newColumn.CopyWithAdditions(null, true, null, "UniqueId", null, null, null, null, "Timekeeper",
                                                        null, "37%", null, null, null, null, null, null, null, "Name",
                                                        "UniqueType", "Name", false));
                Columns.Add(newColumn.CopyWithAdditions(null, true, null, "InvoicePaymentId", null, null, null,
                                                        null, "Invoice Name", null, "37%", null, null, null, null, null, null,
                                                        null, "InvoicePaymentName", "InvoicePaymentType", null, true));
            }
            else
            {
                // The first column takes 25% instead of 37%, and a third Originators column at 12%
                // is added. That gives 25 + 37 + 12 = 74%, the same total as the two-column
                // layouts.
                Columns.Add(newColumn.CopyWithAdditions(null, true, null, "UniqueId", null, null, null, null, "Matter", null, "25%",
                                                    null, null, null, null, null, null, null, "Name", "UniqueType"
                                                    , "Name", false));
                Columns.Add(newColumn.CopyWithAdditions(null, true, null, "InvoicePaymentId", null, null, null,
                                                    null, "Name", null, "37%", null, null, null, null, null, null,
                                                    null, "InvoicePaymentName", "InvoicePaymentType", null, true));
                Columns.Add(newColumn.CopyWithAdditions(null, null, null, "Originators", null, null, null, null,
                                                        "Originator(s)", null, "12%", null, null, null, null, null, null,
                                                        null, null, null, null, false));
            }
        }

        /// <summary>
        /// Each column is copied through GridColumn.Copy. Groups gets a new list holding the same
        /// strings, and because strings are immutable the two lists can then change independently.
        /// </summary>
        public ARReportGridSettings Copy()
        {
            var sourceSettings = new ARReportGridSettings();
            foreach (var gridColumn in Columns)
            {
                sourceSettings.Columns.Add(gridColumn.Copy());
            }
            sourceSettings.Groups.AddRange(Groups);
            return sourceSettings;
        }

        /// <summary>
        /// Returns the first matching column, or null when nothing matches or dataField is null or
        /// empty. A column whose DataField is "NumberField" is matched on its Label instead. For
        /// example, FindColumn("Total") matches a column with DataField "NumberField" and Label
        /// "Total", and also a column whose DataField is "Total", whichever comes first. All
        /// comparisons are case-sensitive.
        /// </summary>
        public GridColumn FindColumn(string dataField)
        {
            if (string.IsNullOrEmpty(dataField))
            {
                return null;
            }

            return
                Columns.Find(
                    col =>
                    ("NumberField".Equals(col.DataField) ? dataField.Equals(col.Label) :
                     dataField.Equals(col.DataField)));
        }
    }


    /// <summary>
    /// Holds the tag entries, each a label with a minimum, an optional maximum, a width and
    /// alignments.
    /// </summary>
    public class ARReportsConfig
    {
        public List<ConfigValue> ListOfTags { get; set; }

        public ARReportsConfig()
        {
            ListOfTags = new List<ConfigValue>();
        }

        public ARReportsConfig Copy()
        {
            var sourceSettings = new ARReportsConfig();
            // The new instance always starts with an empty list, so this check passes and every
            // tag is copied with ConfigValue.Copy.
            if (sourceSettings.ListOfTags.Count == 0)
            {
                foreach (var configValue in ListOfTags)
                {
                    sourceSettings.ListOfTags.Add(configValue.Copy());
                }
            }

            return sourceSettings;
        }

        /// <summary>
        /// Appends five entries without clearing the list first, so callers add them only to an
        /// empty list.
        /// </summary>
        internal void SetDefaultSettings()
        {
            // The first three bounds meet end to end (29/30, 59/60, 89/90). The fourth entry
            // starts at 90 with a null maximum. The Total entry has a minimum of -1, a null
            // maximum and a 15% width instead of 12%.
            ListOfTags.Add(new ConfigValue("Current", 0, 29, "12%"));
            ListOfTags.Add(new ConfigValue("30-59", 30, 59, "12%"));
            ListOfTags.Add(new ConfigValue("60-89", 60, 89, "12%"));
            ListOfTags.Add(new ConfigValue("90+", 90, null, "12%"));
            ListOfTags.Add(new ConfigValue("Total", -1, null, "15%"));
        }

        public class ConfigValue
        {
            /// <summary>
            /// Every constructor chains to this one, so each ConfigValue starts with labels centred
            /// and values right-aligned.
            /// </summary>
            public ConfigValue()
            {
                LabelAlign = "center";
                ValueAlign = "right";
            }

            /// <summary>
            /// Width stays null when this constructor is used directly; only the four-argument
            /// overload sets it.
            /// </summary>
            public ConfigValue(string Label, int min, int? max) : this()
            {
                this.Label = Label;
                this.MinValue = min;
                this.MaxValue = max;
            }
            public ConfigValue(string Label, int min, int? max, string width) : this(Label, min, max)
            {
                this.Width = width;
            }

            public int MinValue { get; set; }
            public int? MaxValue { get; set; }
            public string Label { get; set; }
            public string Width { get; set; }
            public string LabelAlign { get; set; }
            public string ValueAlign { get; set; }
            /// <summary>
            /// MemberwiseClone is enough here. All members are ints, a nullable int and strings, so
            /// the copy shares nothing that could be changed through the original.
            /// </summary>
            public ConfigValue Copy()
            {
                return (ConfigValue)this.MemberwiseClone();
            }
        }
    }

    /// <summary>
    /// Controls the grid options for the custom candidate search page.
    /// </summary>
    public class CandidateSearchPageSettings
    {

        public CbGridSettings CandidateSearchGridSettings { get; set; }

        /// <summary>
        /// No default columns are ever added, because SetDefaultSettings below is empty. After
        /// loading, this grid holds only what the XML or CbGridSettings' own constructor gave it.
        /// </summary>
        public CandidateSearchPageSettings()
        {
            CandidateSearchGridSettings = new CbGridSettings();
        }

        internal void SetDefaultSettings()
        {

        }
    }

    /// <summary>
    /// Controls the grid options for the custom status report page.
    /// </summary>
    public class StatusReportPageSettings
    {

        public CbGridSettings StatusReportGridSettings { get; set; }

        /// <summary>
        /// Like the candidate search grid, this grid receives no defaults, because
        /// SetDefaultSettings is empty.
        /// </summary>
        public StatusReportPageSettings()
        {
            StatusReportGridSettings = new CbGridSettings();
        }

        internal void SetDefaultSettings()
        {

        }
    }

    
    
    /// <summary>
    /// Controls the grid options for the custom JobOrderSearch page.
    /// </summary>
    public class JobOrderSearchSettings
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public JobOrderSettings Settings { get; set; }
        public List<AllowedDomain> AllowedDomains { get; set; }
        public List<DisplayField> DisplayFields { get; set; }
        

        /// <summary>
        /// Settings and both lists start non-null and empty. SetDefaultSettings adds nothing, so
        /// after loading they hold only the entries read from the XML.
        /// </summary>
        public JobOrderSearchSettings()
        {
            Settings = new JobOrderSettings();
            DisplayFields = new List<DisplayField>();
            AllowedDomains = new List<AllowedDomain>();

        }

        internal void SetDefaultSettings()
        {

        }
    }

    public class DisplayField
    {
        public string Key { get; set; }
        public int ItemType { get; set; }
        public string Label { get; set; }
        public string LabelStyle { get; set; }
        public string ValueStyle { get; set; }
        public bool ShowInFind { get; set; }
        public bool ShowInDetail { get; set; }

        /// <summary>
        /// Every string starts empty rather than null and both flags start false. An entry whose
        /// XML lacks these elements therefore still reads as blank, not null.
        /// </summary>
        public DisplayField()
        {
            Key = "";
            ItemType = 0;
            Label = "";
            LabelStyle = "";
            ValueStyle = "";
            ShowInDetail = false;
            ShowInFind = false;
        }
    }

    public class AllowedDomain
    {
        /// <summary>
        /// Wrapping the string in a class makes each entry serialize as its own AllowedDomain
        /// element holding a Domain child.
        /// </summary>
        public string Domain { get; set; }
    }

    /// <summary>
    /// Controls the grid options for the custom JobOrder page.
    /// </summary>
    public class JobOrderPageSettings
    {

        public CbGridSettings JobOrderMatchedCandidatesGridSettings { get; set; }

        public JobOrderPageSettings()
        {
            // Like the other page grids, this grid receives no defaults; SetDefaultSettings below
            // does nothing.
            JobOrderMatchedCandidatesGridSettings = new CbGridSettings();
        }

        internal void SetDefaultSettings() { }
    }
}
