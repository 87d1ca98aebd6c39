/*
 * Defines a LEDES 1998BI variant of the Ledes1998BProcessor base by setting a version identifier
 * and appending this format's field definitions to the base's KeysAndDefaults collection. Each
 * definition pairs a field key with a display name, tooltip and optional flags for required
 * status, data type and billing object type. A few definitions also carry a delegate that works
 * out the field value from InvoiceData or a line item. Those delegates read InvoiceData only when
 * they are invoked, not while the constructor runs, so invoice data has to be in place before any
 * field value is produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using MesaUtilities.InvoiceModels;

namespace Domain.GalreTec
{
	/// <summary>
	///		Concrete implementation of the Ledes1998B abstract base.
	/// </summary>
	public class Ledes98BIProcessor : Ledes1998BProcessor
	{
		/// <summary>
		/// The base constructor runs before this body, so the collection and any state it prepares
		/// already exist when these definitions are appended.
		/// </summary>
		public Ledes98BIProcessor(ICBRequestManager requestManager) : base(requestManager)
		{
			// This assignment happens after the base constructor, so it replaces any version
			// identifier the base may have set.
			LedesVersionId = "LEDES98BI V2";

			
			
			// Definitions built with a delegate compute their value, and the rest carry only
			// metadata. Every delegate takes four arguments, of which the shown ones use only the
			// first (a line item exposing IsTaxable and Total) and the last (a base value). The
			// client name, address, city, state and postcode delegates return the base value
			// unless it is null or empty, and otherwise fall back to the matching
			// InvoiceData.BillToInfo member. A base value made only of spaces is still returned as
			// is. For the line item tax total, a taxable line with Total 500 and TaxRate 0.2
			// yields "100.0", while a non-taxable line yields "0".
			KeysAndDefaults.AddRange(
				new List<EBillSettingsValueView>
				{


					new EBillSettingsValueView
					{
						// Appears on the invoice with no required flag, unlike CLIENT_TAX_ID and
						// MATTER_NAME below, which set IsRequired. Each definition that leaves a
						// flag unset gets the default from the EBillSettingsValueView constructor
						// and initializers.
						Key = "PO_NUMBER",
						FriendlyName = "Purchase Order Number",
						ObjectType = BillingObjectType.Invoice,
						ToolTip =
							"The alphanumeric, client assigned purchase order number or code. Multiple Purchase Orders can be billed in the same file."
					},

					new EBillSettingsValueView
					{
						Key = "CLIENT_TAX_ID",
						FriendlyName = "Client Tax ID",
						IsRequired = true,
						ObjectType = BillingObjectType.Invoice,

						ToolTip =
							"The client’s identification for tax purposes. In the UK this would be the VAT number."
					},

					new EBillSettingsValueView
					{
						Key = "MATTER_NAME",
						FriendlyName = "Matter Name",
						IsRequired = true,
						ObjectType = BillingObjectType.Invoice,
						ToolTip = "The name of the matter to which this invoice relates."
					},
					new EBillSettingsValueView
					{
						Key = "INVOICE_TAX_TOTAL",
						FriendlyName = "Invoice Tax Total",
						DataType = "Decimal",
						ObjectType = BillingObjectType.Invoice,
						ToolTip =
							"The sum of all LINE_ITEM_TAX_TOTAL items in this invoice. A null value would denote a tax exempt invoice."
					},
					new EBillSettingsValueView
					(
					(a,b,c,d) => (InvoiceData.InvoiceTotal - InvoiceData.Tax).ToString()
					)
					{
						// The value is InvoiceData.InvoiceTotal minus InvoiceData.Tax, turned into
						// a string. For example, 1200.00 minus 200.00 gives "1000.00", because
						// decimal subtraction keeps the scale. ToString uses the current culture,
						// so the decimal separator follows that culture. Unlike the other
						// invoice-level totals, this definition sets no ObjectType.
						Key = "INVOICE_NET_TOTAL",
						FriendlyName = "Invoice Net Total",
						IsRequired = true,
						DataType = "Decimal",
						ToolTip = "The sum of all LINE_ITEM_TOTAL values in this invoice minus the INVOICE_TAX_TOTAL."

						

					},

					new EBillSettingsValueView
					{
						Key = "INVOICE_CURRENCY",
						FriendlyName = "Invoice Currency",
						IsRequired = true,
						ObjectType = BillingObjectType.Invoice,
						ToolTip =
							"The submission currency by the law firm or vendor denoted by the 3 character ISO currency code (ISO 4217)."
					},

					new EBillSettingsValueView
					{
						Key = "TIMEKEEPER_LAST_NAME",
						FriendlyName = "Timekeeper Last Name",
						ObjectType = BillingObjectType.TimeKeeper,
						ToolTip = "The last name of a timekeeper."
					},

					new EBillSettingsValueView
					{
						Key = "TIMEKEEPER_FIRST_NAME",
						FriendlyName = "Timekeeper First Name",
						ObjectType = BillingObjectType.TimeKeeper,
						ToolTip = "The first name of a timekeeper."
					},

					new EBillSettingsValueView
					{
						Key = "ACCOUNT_TYPE",
						FriendlyName = "Account Type",
						IsRequired = true,
						ObjectType = BillingObjectType.Invoice,
						ToolTip =
							"An identifier indicating whether an invoice is “own account” (“O”), or “third party” (“T”)."
					},


					new EBillSettingsValueView
					{
						Key = "LAW_FIRM_NAME",
						FriendlyName = "Law Firm Name",
						ToolTip = "Law firm name."
					},

					new EBillSettingsValueView
					{
						Key = "LAW_FIRM_ADDRESS_1",
						FriendlyName = "Law Firm Address 1",
						ToolTip = "The street address of the law firm."
					},

					new EBillSettingsValueView
					{
						Key = "LAW_FIRM_ADDRESS_2",
						FriendlyName = "Law Firm Address 2",
						ToolTip = "Optional second street address of the law firm."
					},

					new EBillSettingsValueView
					{
						Key = "LAW_FIRM_CITY",
						FriendlyName = "Law Firm City",
						ToolTip = "The city of the law firm."
					},

					new EBillSettingsValueView
					{
						Key = "LAW_FIRM_STATEorREGION",
						FriendlyName = "Law Firm State or Region",
						ToolTip = "The state or region of the law firm."
					},

					new EBillSettingsValueView
					{
						Key = "LAW_FIRM_POSTCODE",
						FriendlyName = "Law Firm Postal Code",
						ToolTip = "The postal code of the law firm."
					},

					new EBillSettingsValueView
					{
						Key = "LAW_FIRM_COUNTRY",
						FriendlyName = "Law Firm Country",
						ToolTip =
							"The country code of the law firm. This can be the 2- or 3-character ISO code or the full unabbreviated name of the country."
					},

					new EBillSettingsValueView((a, b, c, baseValue) =>
						!string.IsNullOrEmpty(baseValue) ? baseValue : InvoiceData.BillToInfo.BillToCompanyName)
					{
						Key = "CLIENT_NAME",
						FriendlyName = "Client Name",
						ToolTip = "Client name."
					},


					new EBillSettingsValueView((a, b, c, baseValue) =>
						!string.IsNullOrEmpty(baseValue) ? baseValue : InvoiceData.BillToInfo.Address1)
					{
						Key = "CLIENT_ADDRESS_1",
						FriendlyName = "Client Address 1",
						ToolTip = "The street address of the client."
					},

					new EBillSettingsValueView((a, b, c, baseValue) =>
						!string.IsNullOrEmpty(baseValue) ? baseValue : InvoiceData.BillToInfo.Address2)
					{
						Key = "CLIENT_ADDRESS_2",
						FriendlyName = "Client Address 2",
						ToolTip = "Optional second street address of the client."
					},

					new EBillSettingsValueView((a, b, c, baseValue) =>
						!string.IsNullOrEmpty(baseValue) ? baseValue : InvoiceData.BillToInfo.City)
					{
						Key = "CLIENT_CITY",
						FriendlyName = "Client City",
						ToolTip = "The city of the client."
					},

					new EBillSettingsValueView((a, b, c, baseValue) =>
						!string.IsNullOrEmpty(baseValue) ? baseValue : InvoiceData.BillToInfo.State)
					{
						Key = "CLIENT_STATEorREGION",
						FriendlyName = "Client State or Region",
						ToolTip = "The state or region of the client."
					},

					new EBillSettingsValueView((a, b, c, baseValue) =>
						!string.IsNullOrEmpty(baseValue) ? baseValue : InvoiceData.BillToInfo.Zip)
					{
						Key = "CLIENT_POSTCODE",
						FriendlyName = "Client Postal Code",
						ToolTip = "The postal code of the client."
					},

					new EBillSettingsValueView
					{
						Key = "CLIENT_COUNTRY",
						FriendlyName = "Client Country",
						ToolTip = "The country code of the client."
					},

					new EBillSettingsValueView
					{
						Key = "LINE_ITEM_TAX_RATE",
						FriendlyName = "Line Item Tax Rate",
						DataType = "Decimal",
						ObjectType = BillingObjectType.Invoice,
						ToolTip =
							"Percentage tax rate against charge. A decimal number between 0 and 1 indicating the rate of taxation on the line item.  A null (\"\") or 0 would indicate no taxes apply to the line item."
					},

					new EBillSettingsValueView((lineItemModel, a, b, c) =>
						(lineItemModel.IsTaxable ? lineItemModel.Total * InvoiceData.TaxRate : 0m).ToString())
					{
						Key = "LINE_ITEM_TAX_TOTAL",
						FriendlyName = "Line Item Tax Total",
						IsRequired = true,
						DataType = "Decimal",
						ToolTip =
							"Total amount of tax for the line item. This must be ((LINE_ITEM_UNIT_COST * LINE_ITEM_NUMBER_OF_UNITS) + LINE_ITEM_ADJUSTMENT_AMOUNT) * LINE_ITEM_TAX_RATE."
					},

					new EBillSettingsValueView
					{
						Key = "LINE_ITEM_TAX_TYPE",
						FriendlyName = "Line Item Tax Type",
						ToolTip = "Tax type indicator (e.g. VAT, GST, PST, Other)."
					},

					new EBillSettingsValueView
					{
						Key = "INVOICE_REPORTED_TAX_TOTAL",
						FriendlyName = "Invoice Reported Tax Total",
						DataType = "Decimal",
						ObjectType = BillingObjectType.Invoice,
						ToolTip = "The amount of tax in the national currency as reported to the tax authorities."
					},

					new EBillSettingsValueView
					{
						Key = "INVOICE_TAX_CURRENCY",
						FriendlyName = "Invoice Tax Currency",
						ObjectType = BillingObjectType.Invoice,
						ToolTip =
							"The currency of INVOICE_REPORTED_TAX_TOTAL denoted by the 3 character ISO currency code (ISO 4217). A null value (“”) would mean that the total tax on an invoice is in the same currency as the INVOICE_CURRENCY."
					}
				});

		}
		

	}

}
