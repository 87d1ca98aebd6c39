/*
 * Builds and saves time and expense entries through a shared request manager, and works out the
 * billing rate a new entry should start with. The constructor loads the billing settings from the
 * server once and caches them, and SaveTimeExpenseToDb2 both reads and can change that cache. Each
 * save turns an entry into a collection of key/value pairs and sends it to the server in one call;
 * each key comes from GetFieldId on the time-entry object type. GetTimeExpenseAdditionalInfo tries
 * the GetBillingRate overloads from most to least specific, reading registry values and server
 * settings, and stops at the first usable rate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreZo
{
    class BillingHelper
    {
        /// <summary>
        /// Every server call in this class goes through this one instance from
        /// OutlookRequestManager.Instance, so any other code using that instance shares it.
        /// </summary>
        private Domain.CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;
        /// <summary>
        /// Within this class it is used only by the object-level rate lookup, to ask which object
        /// is currently billable.
        /// </summary>
        public DormeNo.AddinWorker _worker;
        /// <summary>
        /// Settings are read from the server here, once. CanShowRate is the exception: it reads
        /// HideRates afresh on each call.
        /// </summary>
        public BillingHelper(DormeNo.AddinWorker worker)
        {
            _worker = worker;
            InitBillingHelper();
        }
        /// <summary>
        /// Cached billing settings. SaveTimeExpenseToDb2 may turn HideRates off in this object, and
        /// the change stays for later calls on this instance.
        /// </summary>
        private BillingHelperSettings _settings;
        public BillingHelperSettings Settings
        {
            get { return _settings; }
        }

        public class BillingHelperSettings
        {            
            public MesaUtilities.AllBillingSettings MainSettings { get; set; }
            /// <summary>
            /// This fills MainSettings with an empty object. When InitBillingHelper uses its object
            /// initializer, that empty object is then replaced by the server's copy.
            /// </summary>
            public BillingHelperSettings()
            {
                MainSettings = new MesaUtilities.AllBillingSettings();
            }
        }
        /// <summary>
        /// Saves the entry's fields with SaveObject, parented to LinkedObject, and then links the
        /// saved object to that same object in a second call. Unlike SaveTimeExpenseToDb2, it
        /// leaves the entry unchanged and sends the rate unconditionally.
        /// </summary>
        public MesaUtilities.CBObjectData SaveTimeExpenseToDb(MesaUtilities.InvoiceModels.TimeExpense TimeExpenseEntry)
        {

            decimal realQuantity = TimeExpenseEntry.Quantity;
            bool realQuantityFlat = TimeExpenseEntry.IsFlatRate;
            
            //price entry set
            var keyvaluepairs = new List<MesaUtilities.CBKeyValuePair>();

            var fieldCollection = new MesaUtilities.CBKeyValuePairCollection();
            // Every key pairs the time-entry object type with a Fields value through GetFieldId,
            // and every value is sent as a string.
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseType), Value = TimeExpenseEntry.TimeExpenseType.ToString() });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseEntryDate), Value = TimeExpenseEntry.EntryDate.ToString() });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseUser), Value = TimeExpenseEntry.User.ToString() });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseProductId), Value = TimeExpenseEntry.SelectedProduct.ObjectId.ToString() });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseProductName), Value = TimeExpenseEntry.SelectedProduct.Name });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseDescription), Value = TimeExpenseEntry.Description });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseNonBillable), Value = TimeExpenseEntry.NonBillable.ToString() });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseHideFromInvoice), Value = TimeExpenseEntry.HideFromInvoice.ToString() });
            // The rate is sent with two decimals, e.g. 150.456 becomes "150.46";
            // SaveTimeExpenseToDb2 sends eight.
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseRate), Value = TimeExpenseEntry.Rate.ToString("F2") });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseFlatRate), Value = TimeExpenseEntry.IsFlatRate.ToString() });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseQuantity), Value= TimeExpenseEntry.Quantity.ToString() });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseComments), Value = TimeExpenseEntry.Notes });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseTaxable), Value= TimeExpenseEntry.Taxable.ToString() });

            //add staff field
            string _staffCategoryFieldId = _requestManager.GetServerSetting("StaffCategoryFieldID");
            // The staff category is written only when the server setting StaffCategoryFieldID
            // parses to a positive number. That number, not a Fields value, is then used as the
            // field id.
            if (!string.IsNullOrEmpty(_staffCategoryFieldId) && MesaUtilities.MesaUtilsBase.ParseInteger(_staffCategoryFieldId) > 0)
                fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, MesaUtilities.MesaUtilsBase.ParseInteger(_staffCategoryFieldId)), Value= TimeExpenseEntry.StaffCategory });

            //prepare object to save
            global::Models.CBObjectInfo objinfo = new global::Models.CBObjectInfo
            {
                ObjectId = MesaUtilities.MesaUtilsBase.ParseString(TimeExpenseEntry.ID),
                ObjectType = (int)MesaUtilities.ObjectTypes.TimeEntry,
                ParentId = MesaUtilities.MesaUtilsBase.ParseString(TimeExpenseEntry.LinkedObject)
            };            

            // The link step below parses result.ID as a Guid, so the link is attached to the
            // object this call saved.
            var result = _requestManager.SaveObject(objinfo, fieldCollection);

            //set time entry as linked to this object
            if (TimeExpenseEntry.LinkedObject != Guid.Empty)
            {
                // Linking happens only when LinkedObject is set. The saved entry is linked to that
                // one object, which is passed as a single-element array.
                var linkedObjects = new List<Guid> { TimeExpenseEntry.LinkedObject };
                var Id = MesaUtilities.MesaUtilsBase.ParseGuid(result.ID);

                _requestManager.LinkObjects(Id, true, linkedObjects.ToArray());
            }                        

            return result;
        }
        /// <summary>
        /// Normalises the entry in place, then builds its fields according to vendor-bill status,
        /// rate visibility and the configured line-item fields. Everything goes to SaveTimeExpense,
        /// which also takes the link target, timer flag and rate source. The caller's object keeps
        /// the changes made in the first steps.
        /// </summary>
        public MesaUtilities.CBObjectData SaveTimeExpenseToDb2(MesaUtilities.InvoiceModels.TimeExpense timeExpenseEntry)
        {            
            // Flat-rate entries always save a quantity of 1, and the passed entry keeps that value
            // afterwards.
            if (timeExpenseEntry.IsFlatRate)
            {
                timeExpenseEntry.Quantity = 1;
            }

            string s_VendorBillGuid = string.Empty;
            // An entry on a vendor bill cannot also carry a credit-card account or payee, and an
            // entry without a vendor bill cannot be a vendor expense. Whichever side does not
            // apply is cleared on the entry itself.
            if(timeExpenseEntry.VendorBillGuid != Guid.Empty)
            {
                timeExpenseEntry.CreditCardAccountId = 0;
                timeExpenseEntry.Payee = string.Empty;
                s_VendorBillGuid = timeExpenseEntry.VendorBillGuid.ToString();
            }
            else
            {
                timeExpenseEntry.VendorId = Guid.Empty;
                timeExpenseEntry.IsVendorExpense = false;
            }

            //price entry set
            var fieldCollection = new MesaUtilities.CBKeyValuePairCollection();

            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseType), Value = timeExpenseEntry.TimeExpenseType.ToString() });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseEntryDate), Value = timeExpenseEntry.EntryDate });

            string s_user = string.Empty;
            string s_vendor = string.Empty;

            // Exactly one of user and vendor gets a value, but both fields are still added, the
            // other as an empty string. E.g. a vendor expense sends User as "" and Vendor as the
            // vendor's Guid.
            if (!timeExpenseEntry.IsVendorExpense)
                s_user = timeExpenseEntry.User.ToString();
            else
                s_vendor = timeExpenseEntry.VendorId.ToString();

            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseUser), Value = s_user });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseVendor), Value = s_vendor });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseProductId), Value = timeExpenseEntry.SelectedProduct.ObjectId.ToString() });

            string ss = "";
            // A missing secondary product, or one whose ObjectId is empty, is sent as an empty
            // string rather than as the text of Guid.Empty.
            if (timeExpenseEntry.SelectedSecondaryProduct != null && timeExpenseEntry.SelectedSecondaryProduct.ObjectId != Guid.Empty)
            {
                ss = timeExpenseEntry.SelectedSecondaryProduct.ObjectId.ToString();
            }
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseSecondaryProductId), Value = ss });

            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseProductName), Value = timeExpenseEntry.SelectedProduct.Name });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseDescription), Value = timeExpenseEntry.Description });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseNonBillable), Value = timeExpenseEntry.NonBillable.ToString() });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseHideFromInvoice), Value = timeExpenseEntry.HideFromInvoice.ToString() });

            // A user with the Billing/CanManageBilling permission turns HideRates off in the
            // cached settings, not just for this call. Later saves on this helper therefore send
            // rates too.
            if (_requestManager.GetPerUserPermission("Billing", "CanManageBilling") && _settings.MainSettings.HideRates)
                _settings.MainSettings.HideRates = false;

            // Rate and actual rate are left out only for time entries while rates are hidden;
            // other entry types always carry them. E.g. a time entry with HideRates true and no
            // billing permission sends neither field.
            if (timeExpenseEntry.TimeExpenseType != (int)MesaUtilities.TimeExpenseTypes.TimeEntry || (_settings.MainSettings.HideRates == false))
            {
                // Rates are sent with eight decimal places, so 150.5 becomes "150.50000000".
                fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseRate), Value = timeExpenseEntry.Rate.ToString("F8") });
                fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseActualRate), Value = timeExpenseEntry.ActualRate.ToString("F8") });
            }
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseFlatRate), Value = timeExpenseEntry.IsFlatRate.ToString() });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseQuantity), Value= timeExpenseEntry.Quantity.ToString() });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.CreditQuantity), Value = timeExpenseEntry.CreditQuantity.ToString() });
            // Actual quantity is added only for new entries (empty ID) or when the entry marks it
            // as changed. An unchanged existing entry does not resend it.
            if (timeExpenseEntry.ActualQuantityChanged || timeExpenseEntry.ID == Guid.Empty)
            {
                // The custom format keeps up to five decimals and drops a leading zero: 0.25
                // becomes ".25", 2 becomes "2", and 0 becomes an empty string.
                fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseActualQuantity), Value = timeExpenseEntry.ActualQuantity.ToString("#.#####") });
            }
            // This companion field always carries the default ToString text, e.g. "0.25", whatever
            // the branch above did.
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseActualQuantityString), Value = timeExpenseEntry.ActualQuantity.ToString() });
            
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseComments), Value = timeExpenseEntry.Notes });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseTaxable), Value= timeExpenseEntry.Taxable.ToString() });            
            string s_CreditCardAccountId = string.Empty;

            // An account id of 0 is sent as an empty string. This includes every vendor-bill
            // entry, because the step above cleared its account id.
            if(timeExpenseEntry.CreditCardAccountId != 0)
                s_CreditCardAccountId = timeExpenseEntry.CreditCardAccountId.ToString();

            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseAccountId), Value= s_CreditCardAccountId });
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpenseVendorBill), Value = s_VendorBillGuid });
            // Payee is empty for vendor-bill entries because it was cleared above. Each of the
            // three line-item fields that follow is added only when its configured field number is
            // 0 or more; -1 or below switches it off, and the number itself becomes the field id.
            fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, (int)MesaUtilities.Fields.TimeExpensePayee), Value = timeExpenseEntry.Payee });
            //mandatory option - staff category
            if (_settings.MainSettings.LineItemFields.StaffCategory > -1)
                fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, _settings.MainSettings.LineItemFields.StaffCategory), Value= timeExpenseEntry.StaffCategory });
            //mandatory option - client
            if (_settings.MainSettings.LineItemFields.Client > -1)
                fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, _settings.MainSettings.LineItemFields.Client), Value= timeExpenseEntry.Client.ToString() });
            //mandatory option - company
            if (_settings.MainSettings.LineItemFields.Company > -1)
                fieldCollection.Add(new MesaUtilities.CBKeyValuePair { Key = MesaUtilities.MesaUtilsBase.GetFieldId((int)MesaUtilities.ObjectTypes.TimeEntry, _settings.MainSettings.LineItemFields.Company), Value= timeExpenseEntry.Company.ToString() });

            // No separate LinkObjects call follows here. Instead, LinkedObject is passed to
            // SaveTimeExpense along with the timer flag, rate type, source rate table and Plaid
            // transaction id.
            return _requestManager.SaveTimeExpense(timeExpenseEntry.ID, fieldCollection, timeExpenseEntry.LinkedObject,
                timeExpenseEntry.StartTimer, timeExpenseEntry.RateType, timeExpenseEntry.SourceRateTableId, 
                timeExpenseEntry.PlaidTransactionId);
        }
        private void InitBillingHelper()
        {
            // Replaces the whole settings object with the server's AllBillingSettings, so anything
            // cached earlier is dropped.
            _settings = new BillingHelperSettings { MainSettings = this._requestManager.GetServerSettings<MesaUtilities.AllBillingSettings>() };
        }
        /// <summary>
        /// Reads HideRates from the server on every call rather than from the cached settings. It
        /// checks the Administrator permission, not CanManageBilling.
        /// </summary>
        public bool CanShowRate()
        {
            bool bHideRates = MesaUtilities.MesaUtilsBase.ParseBoolean(_requestManager.GetServerSetting("HideRates"));
            bool bHasPermissions = _requestManager.HasPermissions(MesaUtilities.UserPermissions.Administrator);
            // This reduces to "administrator, or rates not hidden": a non-administrator sees rates
            // only when HideRates parses to false.
            return bHasPermissions || (!bHasPermissions && !bHideRates);
        }
        /// <summary>
        /// Rate and staff category for a new entry by this user on this billable object: the
        /// object's own rate first, then the user's, then the firm's; RateType tells which one
        /// applied, NONE with a rate of 0 when none is set.
        /// </summary>
        public MesaUtilities.InvoiceModels.TimeExpenseAdditionalInfo GetTimeExpenseAdditionalInfo(string UserId, string ObjectId, string ObjectType)
        {
            // Staff category comes from the user's settings whichever rate source wins. Client and
            // Company are not set here and stay Guid.Empty.
            var info = new MesaUtilities.InvoiceModels.TimeExpenseAdditionalInfo { StaffCategory = GetStaffCategory(UserId), RateType = MesaUtilities.InvoiceModels.BillingRateTypes.MatterTimekeeper };
            // The object rate is 0 when no rate record is found and -1 when the record has no
            // stored value, so both cases fall through.
            decimal rate = GetBillingRate(UserId, ObjectId, ObjectType);
            // This test is <= 0 but the next two are < 0, so a user rate of exactly 0 stops the
            // chain with DefaultTimekeeperRate. E.g. object 0 and user "0" give rate 0 from the
            // user. Object 0, user unset (-1) and firm "200" give 200 with SystemTimekeeper.
            if (rate <= 0)
            {
                rate = GetBillingRate(UserId);
                info.RateType = MesaUtilities.InvoiceModels.BillingRateTypes.DefaultTimekeeperRate;
            }
            if (rate < 0)
            {
                rate = GetBillingRate();
                info.RateType = MesaUtilities.InvoiceModels.BillingRateTypes.SystemTimekeeper;
            }
            // The rate becomes 0 with type None only when the firm-wide value is also missing or
            // negative.
            if (rate < 0)
            {
                rate = decimal.Zero;
                info.RateType = MesaUtilities.InvoiceModels.BillingRateTypes.None;
            }
            info.BillingRate = rate;
            return info;
        }
        /// <summary>
        /// Looks up a rate only when ObjectType matches the type of the first billable object the
        /// worker's UI reports. The object's BillingRate field holds a Guid, and that Guid is the
        /// key the two-argument overload reads under DefaultBillingRate.
        /// </summary>
        private decimal GetBillingRate(string UserId, string ObjectId, string ObjectType)
        {
            var objects = _worker.MesaApiUi.GetBillableObject();

            // Both numbers must parse to the same positive value. A null or empty billable list,
            // or a different type, returns 0.
            if (objects != null && objects.Length > 0)
                if (MesaUtilities.MesaUtilsBase.ParseInteger(objects[0].Key) > 0 && MesaUtilities.MesaUtilsBase.ParseInteger(objects[0].Key) == MesaUtilities.MesaUtilsBase.ParseInteger(ObjectType))
                {
                    var fieldRate = (int)MesaUtilities.Fields.BillingRate;
                    // Asked over REST: the remoting transport cannot carry an ObjectListRequest (not serializable).
                    var objectList =  _requestManager.ObjectListRequest(new MesaUtilities.ObjectListRequest
                    {
                        ObjectIds = new List<Guid>
                        {
                            MesaUtilities.MesaUtilsBase.ParseGuid(ObjectId)
                        },
                        ObjectType = MesaUtilities.MesaUtilsBase.ParseInteger(ObjectType),
                        Fields = new List<int>
                        {
                            fieldRate
                        }
                    });

                    // A null result, an empty object list, or a BillingRate field that parses to
                    // Guid.Empty all end in the 0 returned below.
                    if (objectList != null &&
                        (!MesaUtilities.MesaUtilsBase.CollectionIsNullOrEmpty(objectList.Objects)))
                    {
                        Guid objectId = MesaUtilities.MesaUtilsBase.ParseGuid(objectList.Objects[0].GetDataValue(fieldRate));
                        if (objectId != Guid.Empty)
                            return GetBillingRate(MesaUtilities.MesaUtilsBase.ParseString(UserId), MesaUtilities.MesaUtilsBase.ParseString(objectId));
                    }
                }

            return decimal.Zero;
        }
        /// <summary>
        /// Reads the DefaultBillingRate registry value stored under the given object id for this
        /// user. It returns -1 when nothing is stored, and -1 is also the second argument handed to
        /// ParseDecimal.
        /// </summary>
        private decimal GetBillingRate(string UserId, string ObjectId)
        {
            string sRate = _requestManager.GetServerRegistryValue("DefaultBillingRate", ObjectId, UserId);
            if (!string.IsNullOrEmpty(sRate))
                return MesaUtilities.MesaUtilsBase.ParseDecimal(sRate, -1);
            else
                return -1;
        }
        /// <summary>
        /// Reads the user's own rate from UserSettings/BillingRate. An empty user id or an empty
        /// value gives -1, which moves the caller on to the firm-wide rate.
        /// </summary>
        private decimal GetBillingRate(string UserId)
        {
            if (!string.IsNullOrEmpty(UserId))
            {
                string sRate = _requestManager.GetServerRegistryValue("UserSettings", "BillingRate", UserId);

                if (!string.IsNullOrEmpty(sRate))
                    return MesaUtilities.MesaUtilsBase.ParseDecimal(sRate, -1);
            }
            return -1;
        }
        /// <summary>
        /// Reads the firm-wide rate from the DefaultBillingRate server setting, the last source
        /// tried, and returns -1 when it is empty.
        /// </summary>
        private decimal GetBillingRate()
        {
            string sRate = _requestManager.GetServerSetting("DefaultBillingRate");
            if (!string.IsNullOrEmpty(sRate))
                return MesaUtilities.MesaUtilsBase.ParseDecimal(sRate, -1);
            else
                return -1;
        }
        /// <summary>
        /// Reads the staff category from UserSettings/StaffCategory for this user. An empty user id
        /// or a missing value gives an empty string.
        /// </summary>
        private string GetStaffCategory(string UserId)
        {
            if (!string.IsNullOrEmpty(UserId))
            {
                string sRate = _requestManager.GetServerRegistryValue("UserSettings", "StaffCategory", UserId);

                if (!string.IsNullOrEmpty(sRate))
                    return MesaUtilities.MesaUtilsBase.ParseString(sRate);
            }
            return string.Empty;
        }

    }
}
