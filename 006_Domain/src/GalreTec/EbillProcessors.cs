/*
 * Generates an electronic bill for one invoice in the format named by a stored EBillSetting.
 * GetProcessor loads the setting and picks a subclass by format. InitializeSettings then builds an
 * EBillSettingsModel from the subclass's keys and default formats, merges in the stored values and
 * collects the invoice and billing entry field ids to fetch. The instance GenerateEBill loads the
 * invoice with those extra columns, drops hidden line items, has the subclass produce its output
 * and names the file. Subclasses read setting values through GetInvoiceValueBySettingKey.
 */
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using Syncfusion.XlsIO;

namespace Domain.GalreTec
{
    public class EBillSettingsModel
    {
        public string Extension { get; set; }
        public Dictionary<string, EBillSettingsValueView> SettingsValues { get; set; }
        public List<string> TorlaroSettingKeys { get; set; }
        public HashSet<string> InvoiceFields { get; set; }
        public HashSet<string> BillingEntryFields { get; set; }

        /// <summary>
        /// Returns null, not an empty array, when there are no fields. Otherwise it makes one
        /// column per collected field id, to request as extra billing entry columns when the
        /// invoice loads.
        /// </summary>
        public GridColumn[] BillingEntryFieldColumns
        {
            get
            {
                if (BillingEntryFields.CollectionIsNullOrEmpty())
                {
                    return null;
                }
                return BillingEntryFields.Select(f => new GridColumn { FieldId = f }).ToArray();
            }
        }
        public GridColumn[] InvoiceFieldColumns
        {
            get
            {
                if (InvoiceFields.CollectionIsNullOrEmpty())
                {
                    return null;
                }
                return InvoiceFields.Select(f => new GridColumn { FieldId = f }).ToArray();
            }
        }

        /// <summary>
        /// Extension and TorlaroSettingKeys stay null until they are assigned.
        /// </summary>
        public EBillSettingsModel()
        {
            SettingsValues = new Dictionary<string, EBillSettingsValueView>();
            InvoiceFields = new HashSet<string>();
            BillingEntryFields = new HashSet<string>();
        }
    }

    /// <summary>
    /// Each subclass supplies the template keys, a default format per data type, and an output
    /// built from InvoiceData and SettingsModel.
    /// </summary>
    public abstract class EbillProcessor
    {
        protected abstract IEnumerable<EBillSettingsValueView> AllKeys { get; }
        protected abstract string GetDefaultFormat(string dataType);
        protected abstract EBillResult GenerateEBill();

        protected bool SkipValidation { get; set; }
        protected EBillSettingsModel SettingsModel { get; set; }
        protected InvoiceModel InvoiceData { get; set; }
        protected ICBRequestManager RequestManager { get; }

        protected EbillProcessor(ICBRequestManager requestManager)
        {
            RequestManager = requestManager;
        }

        private string GetFileName()
        {
            // Leading dots are trimmed, so ".xml" and "xml" both give "xml".
            string ext = "txt";
            if (SettingsModel != null && !string.IsNullOrEmpty(SettingsModel.Extension))
            {
                ext = SettingsModel.Extension.TrimStart('.');
            }

            // InvoiceName is used unless the EBilling_OldStyleName server setting is true.
            // Otherwise "Invoice" plus the invoice number is used, and failing both,
            // "InvoiceExport".
            bool oldStyleNameIsSet = RequestManager.GetServerSettingBool("EBilling_OldStyleName", false);

            string invoiceNumber = "InvoiceExport";
            if (!String.IsNullOrEmpty(InvoiceData.InvoiceName) && !oldStyleNameIsSet)
            {
                invoiceNumber = InvoiceData.InvoiceName;
            }
            else if (InvoiceData != null && !String.IsNullOrEmpty(InvoiceData.InvoiceNumber))
            {
                invoiceNumber = $"Invoice{InvoiceData.InvoiceNumber}";
            }

            // Each invalid file name character becomes '_', so an invoice named "INV/42" gives
            // "INV_42.txt".
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            for (int i = 0; i < invalidChars.Length; i++)
            {
                invoiceNumber = invoiceNumber.Replace(invalidChars[i].ToString(), "_");
            }

            return $"{invoiceNumber}.{ext}";
        }

        public static EBillResult GenerateEBill(ICBRequestManager requestManager, int eBillSettingsId, System.Guid invoiceId, bool skipValidation = false)
        {
            EbillProcessor processor = GetProcessor(requestManager, eBillSettingsId);
            if (processor == null)
            {
                return new EBillResult
                {
                    GeneralErrorMessage = "No eBill processor was found for the specified settings",
                    IsValid = false
                };
            }
            return processor.GenerateEBill(invoiceId, skipValidation);
        }

        public static EbillProcessor GetProcessor(ICBRequestManager requestManager, int eBillSettingsId)
        {
            var ebillSetting = requestManager.GetEntityById<EBillSetting>(eBillSettingsId);
            // Null comes back for a missing setting or a format with no processor, so
            // GenerateEBill's static overload then returns an invalid result instead of using the
            // returned processor.
            if (ebillSetting == null) return null;

            EbillProcessor newProcessor;
            switch (ebillSetting.Format)
            {
                case EBillFormats.LEDES1998B: newProcessor = new Ledes1998BProcessor(requestManager); break;
                case EBillFormats.LEDES1998BI: newProcessor = new Ledes98BIProcessor(requestManager); break;
                case EBillFormats.LSS: newProcessor = new LssProcessor(requestManager); break;
                default: return null;
            }
            // Runs on the constructed subclass, so AllKeys and GetDefaultFormat resolve to that
            // subclass's overrides.
            newProcessor.InitializeSettings(ebillSetting);
            return newProcessor;
        }

        /// <summary>
        /// Requires SettingsModel from InitializeSettings. Any exception, including the one for an
        /// empty id, comes back as an invalid result whose GeneralErrorMessage is the exception's
        /// full text.
        /// </summary>
        public EBillResult GenerateEBill(System.Guid invoiceId, bool skipValidation = false)
        {
            try
            {
                if (invoiceId == System.Guid.Empty)
                {
                    throw new Exception("No Invoice ID was specified");
                }
                SkipValidation = skipValidation;

                InvoiceData = RequestManager.GetModelDetails(invoiceId, null, SettingsModel.BillingEntryFieldColumns, SettingsModel.InvoiceFieldColumns, false);
                // Hidden line items are removed before the subclass runs, so none of its output
                // includes them.
                InvoiceData.LineItems = InvoiceData.LineItems.Where(a => !a.HideFromInvoice).ToList();
                EBillResult result = GenerateEBill();
                if (result != null)
                {
                    // A null result from the subclass is passed through without a file name.
                    result.FileName = GetFileName();
                }

                return result;

            }
            catch (Exception ex)
            {
                return new EBillResult
                {
                    GeneralErrorMessage = ex.ToString(),
                    IsValid = false
                };
            }
        }

        protected void InitializeSettings(EBillSetting settings)
        {
            // Resetting first means every template key exists with its default format, even when
            // settings is null.
            ResetSettingsModel();
            if (settings == null) return;

            SettingsModel.Extension = settings.Extension;
            MergeSettings(settings.Settings);
        }

        private void ResetSettingsModel()
        {
            SettingsModel = new EBillSettingsModel();
            foreach (EBillSettingsValueView key in AllKeys)
            {
                EBillSettingsValueView newValueModel = key.Clone();
                newValueModel.FormatString = GetDefaultFormat(key.DataType);
                // Add throws if AllKeys holds the same key twice.
                SettingsModel.SettingsValues.Add(newValueModel.Key, newValueModel);
            }
        }

        private void MergeSettings(List<EbillSettingsValue> settings)
        {
            // Stored values that are null or whose key is not in the template are skipped.
            if (settings.CollectionIsNullOrEmpty()) return;
            foreach (EbillSettingsValue setting in settings)
            {
                if (setting == null) continue;
                if (!SettingsModel.SettingsValues.ContainsKey(setting.Key)) continue;

                EBillSettingsValueView settingsValue = SettingsModel.SettingsValues[setting.Key];
                settingsValue.Merge(setting);

                // A server-setting key takes precedence: its value replaces TextValue, and the
                // field id is not collected. Otherwise a field id with a positive ObjectType is
                // recorded for invoices or billing entries, and other object types are ignored.
                // The hash sets keep each id once.
                if (!String.IsNullOrEmpty(setting.TorlaroSettingKey))
                {
                    settingsValue.TextValue = RequestManager.GetServerSetting(setting.TorlaroSettingKey);
                }
                else if (settingsValue.ObjectType > 0 && !String.IsNullOrEmpty(settingsValue.FieldId))
                {
                    switch (settingsValue.ObjectType)
                    {
                        case BasicObjectTypes.INVOICE:
                            SettingsModel.InvoiceFields.Add(settingsValue.FieldId);
                            break;
                        case BasicObjectTypes.BILLING_ENTRY:
                            SettingsModel.BillingEntryFields.Add(settingsValue.FieldId);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A TextValue wins over a field lookup. An unknown key, a missing field or an empty list
        /// gives "". The field lookup reads InvoiceData, which GenerateEBill loads.
        /// </summary>
        protected string GetInvoiceValueBySettingKey(string settingKey)
        {
            if (SettingsModel == null) return "";
            if (!SettingsModel.SettingsValues.TryGetValue(settingKey, out EBillSettingsValueView settingsValue)) { return ""; }

            string returnValue = "";
            if (!String.IsNullOrEmpty(settingsValue.TextValue))
            {
                returnValue = settingsValue.TextValue;
            }
            else if (!String.IsNullOrEmpty(settingsValue.FieldId) && !InvoiceData.AdditionalFields.CollectionIsNullOrEmpty())
            {
                var returnField = InvoiceData.AdditionalFields.Find(f => f.FieldId == settingsValue.FieldId);
                if (returnField != null)
                {
                    returnValue = returnField.DisplayValue;
                }
            }
            return returnValue;
        }
    }
}
