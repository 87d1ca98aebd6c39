/*
 * Saves scraped contact, company or candidate data to the server through ICBRequestManager, can
 * log a call against it, and then searches for existing records that match the same data.
 * AddToTorlaro is the only public method. It normalises the AddToPrivaNo model and splits its
 * phone and email strings. It then runs the create or update step, then the match search, and
 * writes ids, match lists and a title back into the same model. Every save and search uses field
 * ids from two settings objects that the constructor loads once and all methods share. Name
 * lookups for employers, skill tags and the locality go through FindAndAddObject, which creates
 * the object when no exact name match exists.
 */
using MesaUtilities;
using Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.GalreTec {

	public class IntegrationHelper {

		/// <summary>
		/// Server gateway for every settings read, registry value, save, search, link and
		/// result-set call below.
		/// </summary>
		private ICBRequestManager _requestManager;

		/// <summary>
		/// Configurable field ids for phones, addresses, URLs and company details on contacts,
		/// companies, candidates and call records. It is used as the server returns it. FillDetails
		/// writes a default into ContactCompanyLookup, and that value stays for the life of this
		/// helper.
		/// </summary>
		private WebPhoneSettings _phoneSettings;

		/// <summary>
		/// Candidate object type and its field ids. After the constructor it is never null and
		/// AutoParseTagType is positive. ObjectType decides whether candidates are stored as
		/// contacts, and which type candidate saves and searches use.
		/// </summary>
		private CandidateFields _candidateFields;

		/// <summary>
		/// Both settings objects are loaded here, so every later call on this instance shares one
		/// snapshot of the server settings.
		/// </summary>
		public IntegrationHelper(ICBRequestManager requestManager) {
			this._requestManager = requestManager;

			_candidateFields = this._requestManager.GetServerSettings<CandidateFields>();
			if (_candidateFields == null) {
				_candidateFields = new CandidateFields();
			}

			// A missing, zero or negative tag type falls back to the candidate tag entity type, so
			// skill tags are found or created under a real object type rather than 0.
			if (_candidateFields.AutoParseTagType <= 0) {
				_candidateFields.AutoParseTagType = (int)EntityType.CandidateTag;
			}

			_phoneSettings = this._requestManager.GetServerSettings<WebPhoneSettings>();
		}

		/// <summary>
		/// info is passed by ref because it may be replaced with a sample model. A null model
		/// becomes the contact sample. A model with Test set becomes the sample for its DataType,
		/// and everything else it carried is discarded.
		/// </summary>
		public void AddToTorlaro(ref AddToPrivaNo info) {
			if (info != null) {
				if (info.Test) {
					info = GetTestModel(info.DataType);
				}
			} else {
				info = GetTestModel(CB_datacom_dataType.CONTACT);
			}

			// With SearchCandidate false, the candidate search in FindItem never runs on this
			// path. With ShowAddAsCandidate false, CreateContact leaves the candidate flag alone.
			info.SearchCandidate = false;
			// True when the candidate object type is the contacts entity type, meaning candidates
			// live as contacts. FindItem checks this before any separate candidate search.
			info.CandidateIsContact = (int)EntityType.Contacts == _candidateFields.ObjectType;
			info.ShowAddAsCandidate = false;

			// The saved default is keyed by scrapper type, so each source keeps its own choice.
			// CreateContact writes the same key when the option was shown.
			info.AddAsCandidateDefault = MesaUtilsBase.ParseBoolean(this._requestManager.GetServerRegistryValue("AddAsCandidateDefault", info.ScrapperType.ToString(), ""));

			extractAdditionalData(ref info);

			// Saving runs before the search, so FindItem queries the server after any create or
			// update made here. Ids set on info by the save stay on the returned model.
			AddUpdateItem(ref info);

			FindItem(ref info);

			// Pass back main data type
			info.DataTypeTitle = GetTitle(info.DataType);
		}

		/// <summary>
		/// Any type other than COMPANY, CANDIDATE included, gets the contact sample, whose DataType
		/// is CONTACT. Both samples set CreateCallRecord to false, so AddUpdateItem logs no call
		/// for them. Neither sample fills Phones, Emails or PhoneString, so the single Phone and
		/// Email values drive saving and searching.
		/// </summary>
		private AddToPrivaNo GetTestModel(CB_datacom_dataType dataType) {
			if (dataType == CB_datacom_dataType.COMPANY) {
				return new AddToPrivaNo() {
					DataType = CB_datacom_dataType.COMPANY,
					CompanyName = "My Company",
					Email = "jane.sample@mail.example",
					Phone = "+44 123-456-7890",
					Url = "http://www.sample-site.example/",
					Employees = "100",
					Industry = "My Industry",
					Ownership = "I own it all",
					Revenue = "1000000",
					Accountsite = "My Account Site",
					Address = "My Address",
					City = "My City",
					State = "Tejas",
					Zip = "75225",
					Country = "America Bioches",
					CallRecord = new CallRecord() {
						CreateCallRecord = false,
					},
                };
			}

			return new AddToPrivaNo() {
				DataType = CB_datacom_dataType.CONTACT,
				CompanyName = "My Company",
				ContactName = "Jane Sample",
				ContactTitle = "Solutions Architect",
				Email = "jane.sample@mail.example",
				Phone = "+44 123-456-7890",
				Url = "http://www.sample-site.example/",
				Employees = "100",
				Industry = "My Industry",
				Ownership = "I own it all",
				Revenue = "1000000",
				Accountsite = "My Account Site",
				Address = "My Address",
				City = "My City",
				State = "Tejas",
				Zip = "75225",
				Country = "America Bioches",
				CallRecord = new CallRecord() {
					CreateCallRecord = false,
				},
            };
		}

		/// <summary>
		/// Runs up to three steps in a fixed order: the linked object, then the main object, then
		/// the call record. The linked object comes first because a newly created main contact or
		/// company is parented to LinkedObjectId. The call record comes last because it is parented
		/// to MainObjectId and linked to LinkedObjectId. Each id on info is replaced only when its
		/// step returns a non-empty id.
		/// </summary>
		private void AddUpdateItem(ref AddToPrivaNo info) {
			if (info != null) {

				// For contact or candidate data, the linked object is a company parented to
				// MainObjectId. For company data, it is a contact parented to MainObjectId, even
				// though the local is named companyId. If MainObjectId is still empty here, the
				// linked object is saved without a parent.
				if (info.CreateLinkedObject) {
					Guid companyId = Guid.Empty;
					if (info.DataType == CB_datacom_dataType.CONTACT || info.DataType == CB_datacom_dataType.CANDIDATE) {
						companyId = CreateCompany(info, info.MainObjectId);
					} else if (info.DataType == CB_datacom_dataType.COMPANY) {
						companyId = CreateContact(info, info.MainObjectId);
					}

					if (companyId != Guid.Empty) {
						info.LinkedObjectId = companyId;
					}
				}

				// Creation dispatches on MainObjectType, not DataType. A new contact or company is
				// parented to the linked object; a new candidate ignores it.
				if (info.CreateMainObject) {
					Guid contactId = Guid.Empty;
					if (info.MainObjectType == CB_datacom_dataType.CONTACT) {
						contactId = CreateContact(info, info.LinkedObjectId);
					} else if (info.MainObjectType == CB_datacom_dataType.COMPANY) {
						contactId = CreateCompany(info, info.LinkedObjectId);
					} else if (info.MainObjectType == CB_datacom_dataType.CANDIDATE) {
						contactId = CreateCandidate(info);
					}

					if (contactId != Guid.Empty) {
						info.MainObjectId = contactId;
					}
				} else {
					// Without CreateMainObject, an existing contact or candidate is updated only
					// when MainObjectId is set. Company main objects are never updated here, and
					// the update's return value is discarded.
					if (info.MainObjectId != Guid.Empty) {
						if (info.MainObjectType == CB_datacom_dataType.CONTACT) {
							UpdateContact(info, info.LinkedObjectId);
						} else if (info.MainObjectType == CB_datacom_dataType.CANDIDATE) {
							UpdateCandidate(info);
						}
					}
				}

				// CallRecord
				if (info.CallRecord != null && info.CallRecord.CreateCallRecord) {
					// Only the returned id is stored. A save that returns Guid.Empty leaves
					// CallRecordId as it was.
					bool preserveFollowup = false;
					Guid callRecord = AddCallRecord(info, out preserveFollowup);
					if (callRecord != Guid.Empty) {
						info.CallRecord.CallRecordId = callRecord;
					}
				}
			}
		}

		/// <summary>
		/// Strips a leading international prefix, but only when a character that is neither a
		/// letter nor a digit appears at positions 1 to 4. For "+44 123-456-7890" the space at
		/// position 3 is found and four characters are removed, giving "123-456-7890".
		/// "+4412345678" has no separator in that range and comes back unchanged. Null, empty and
		/// numbers without "+" also come back unchanged.
		/// </summary>
		private string RemoveCountryCode(string phoneNumber) {
			if (!string.IsNullOrEmpty(phoneNumber) && phoneNumber.StartsWith("+")) {
				int index = -1;
				for(int i = 1; i < phoneNumber.Length && i < 5; i ++) {
					if (!char.IsLetterOrDigit(phoneNumber[i])) {
						index = i;
						break;
					}
				}
				if (index > 0) {
					return phoneNumber.Remove(0, index + 1);
				}
			}
			return phoneNumber;
		}

		/// <summary>
		/// Removes the tags "(Home)", "(Work)", "(Mobile)" and "(Fax)" in that exact letter case,
		/// and only when the trimmed text ends with ")". "555-1234 (Home)" becomes "555-1234 " with
		/// the space kept, while "555-1234 (home)" is left as is. A null input throws on TrimEnd.
		/// </summary>
		private string RemovePhoneType(string phoneNumber) {
			if(phoneNumber.TrimEnd(null).EndsWith(")")) { // remove phone type from string
				phoneNumber = phoneNumber.Replace("(Home)", "");
				phoneNumber = phoneNumber.Replace("(Work)", "");
				phoneNumber = phoneNumber.Replace("(Mobile)", "");
				phoneNumber = phoneNumber.Replace("(Fax)", "");
			}
			return phoneNumber;
		}

		/// <summary>
		/// Saves a new company when CompanyName is set and returns its id. Returns Guid.Empty when
		/// the name is empty or the save returns nothing. A non-empty contactId makes that contact
		/// the parent.
		/// </summary>
		private Guid CreateCompany(AddToPrivaNo info, Guid contactId) {

			CBObjectInfo objInfo = new CBObjectInfo { ObjectType = (int)EntityType.Companies };

			List<string> extraPhones = new List<string>();

			if (!string.IsNullOrEmpty(info.CompanyName)) {

				CBKeyValuePairCollection fieldList = new CBKeyValuePairCollection();

				if (contactId != Guid.Empty) {
					objInfo.ParentId = contactId.ToString();
					objInfo.ParentType = (int)EntityType.Contacts;
				}

				//Company - Account_Name - (1026)
				AddField((int)EntityType.Companies, CompanyFields.AccountName, info.CompanyName, ref fieldList);

				//Company - Account_URL - (1094)
				AddField((int)EntityType.Companies, CompanyFields.AccountUrl, info.Url, ref fieldList);

				AddField((int)EntityType.Companies, _phoneSettings.CompanyIndustryField, info.Industry, ref fieldList);
				AddField((int)EntityType.Companies, _phoneSettings.CompanyEmployeesField, info.Employees, ref fieldList);
				AddField((int)EntityType.Companies, _phoneSettings.CompanyRevenueField, info.Revenue, ref fieldList);
				AddField((int)EntityType.Companies, _phoneSettings.CompanyOwnershipField, info.Ownership, ref fieldList);
				AddField((int)EntityType.Companies, _phoneSettings.CompanyAccountSiteField, info.Accountsite, ref fieldList);

				// The first Work phone fills the company phone field, and every other phone
				// becomes an extra phone record. With no Work phone, all phones go to the extras
				// and the first one also fills the field: [Home A, Mobile B] stores A in the field
				// and both A and B as extras. Without Phones, CleanPhone is used.
				string phone = "";
				if (!info.Phones.CollectionIsNullOrEmpty()) {
					foreach (var item in info.Phones) {
						if (string.IsNullOrEmpty(phone) && item.Type == CB_Scrapper_PhoneType.Work) {
							phone = item.Clean;
						} else {
							extraPhones.Add(item.Formatted);
						}
					}
					if (string.IsNullOrEmpty(phone)) {
						phone = info.Phones[0].Clean;
					}
				}
				else {
					phone = info.CleanPhone;
				}
				AddField((int)EntityType.Companies, _phoneSettings.CompanyPhoneField, phone, ref fieldList);

				AddAddressFields((int)EntityType.Companies, _phoneSettings.CompanyAddressField, info, ref fieldList);

				// Extra phones need the new company id, so they are created only after a save that
				// returned data.
				CBObjectData data = _requestManager.SaveObject(objInfo, fieldList);
				if (data != null) {
                    AddExtraPhones(extraPhones, data.ID.ParseGuid());
                    return data.ID.ParseGuid();
				}

			}

			return Guid.Empty;
		}

		/// <summary>
		/// Creates a contact when ContactName is set and returns its id, or Guid.Empty otherwise.
		/// Fields are collected first and the contact is saved. Only then are extra phones and
		/// emails, skill tags, locality and employment history attached, since each needs the new
		/// id.
		/// </summary>
		private Guid CreateContact(AddToPrivaNo info, Guid companyId) {
			
			int autoParseTagType = _candidateFields.AutoParseTagType;
			List<String> extraPhones = new List<string>();
      List<String> extraEmails = new List<string>();

			if (!string.IsNullOrEmpty(info.ContactName)) {

				CBObjectInfo contactInfo = new CBObjectInfo { ObjectType = (int)EntityType.Contacts };

				string lookup = "";
				bool show = false;

				CBKeyValuePairCollection fieldList = new CBKeyValuePairCollection();

				// A company id sets both the parent and the CompanyId field. The parent may later
				// be replaced by the current employer.
				if (companyId != Guid.Empty) {
					contactInfo.ParentId = companyId.ToString();
					contactInfo.ParentType = (int)EntityType.Companies;
                    
					//Contact – Company_ID - (1025)
					AddField((int)EntityType.Contacts, ContactFields.CompanyId, contactInfo.ParentId, ref fieldList);
				}

				//Contact - ContactName - (1500)
				AddField((int)EntityType.Contacts, ContactFields.FullName, info.ContactName, ref fieldList);

				//Contact - Job_Title - (1046)
				AddField((int)EntityType.Contacts, ContactFields.Title, info.ContactTitle, ref fieldList);

				//Contact - Description - (3636)
				AddField((int)EntityType.Contacts, ContactFields.Description, info.Summary, ref fieldList);

				AddField((int)EntityType.Contacts, _phoneSettings.ContactUrlField, info.Url, ref fieldList);
				AddField((int)EntityType.Contacts, _phoneSettings.ContactIndustryField, info.Industry, ref fieldList);
				AddField((int)EntityType.Contacts, _phoneSettings.ContactEmployeesField, info.Employees, ref fieldList);
				AddField((int)EntityType.Contacts, _phoneSettings.ContactRevenueField, info.Revenue, ref fieldList);
				AddField((int)EntityType.Contacts, _phoneSettings.ContactOwnershipField, info.Ownership, ref fieldList);
				AddField((int)EntityType.Contacts, _phoneSettings.ContactAccountSiteField, info.Accountsite, ref fieldList);
				AddField((int)EntityType.Contacts, _phoneSettings.ContactLinkedInProfile, info.ProfileUrl, ref fieldList);
				AddField((int)EntityType.Contacts, _phoneSettings.ContactLinkedInPicture, info.Picture, ref fieldList);
				AddAddressFields((int)EntityType.Contacts, _phoneSettings.ContactAddressField, info, ref fieldList);

				// Home, Mobile, Fax and Work each fill their own field once, and only when that
				// field id is positive. Anything else becomes an extra phone. With [Work A, Work
				// B, Home C] and all fields configured, A and C fill fields and B is extra. A Fax
				// phone with fax field 0 also goes to the extras.
				if (!info.Phones.CollectionIsNullOrEmpty()) {

					bool phoneSaved = false;
					bool homeSaved = false;
					bool mobileSaved = false;
					bool faxSaved = false;

					foreach (var item in info.Phones) {
						if (!homeSaved && item.Type == CB_Scrapper_PhoneType.Home && _phoneSettings.ContactPhoneHomeField > 0) {

							//HomePhone
							AddField((int)EntityType.Contacts, _phoneSettings.ContactPhoneHomeField, item.Clean, ref fieldList);
							homeSaved = true;
						} else if (!mobileSaved && item.Type == CB_Scrapper_PhoneType.Mobile && _phoneSettings.ContactPhoneMobileField > 0) {

							//MobilePhone
							AddField((int)EntityType.Contacts, _phoneSettings.ContactPhoneMobileField, item.Clean, ref fieldList);
							mobileSaved = true;
						} else if (!faxSaved && item.Type == CB_Scrapper_PhoneType.Fax && _phoneSettings.ContactPhoneFaxField > 0) {

							//FaxPhone
							AddField((int)EntityType.Contacts, _phoneSettings.ContactPhoneFaxField, item.Clean, ref fieldList);
							faxSaved = true;

						} else if (!phoneSaved && item.Type == CB_Scrapper_PhoneType.Work && _phoneSettings.ContactPhoneField > 0) {

							//WorkPhone
							AddField((int)EntityType.Contacts, _phoneSettings.ContactPhoneField, item.Clean, ref fieldList);
							phoneSaved = true;
						} else {
							extraPhones.Add(item.Formatted);
						}
					}
				} else {
					AddField((int)EntityType.Contacts, _phoneSettings.ContactPhoneField, info.CleanPhone, ref fieldList);
				}

				// The first email fills the email field untrimmed; the rest are trimmed and saved
				// as extra email records. Without Emails, the single Email value is used.
				if (!info.Emails.CollectionIsNullOrEmpty()) {
					if (info.Emails.Length == 1) {
						AddField((int)EntityType.Contacts, _phoneSettings.ContactEmailField, info.Emails[0], ref fieldList);
					} else {
						AddField((int)EntityType.Contacts, _phoneSettings.ContactEmailField, info.Emails[0], ref fieldList);
						for (int i = 1; i < info.Emails.Length; i++) {
							extraEmails.Add(info.Emails[i].Trim());
						}
					}
				} else {
					AddField((int)EntityType.Contacts, _phoneSettings.ContactEmailField, info.Email, ref fieldList);
				}

				// The candidate flag and the saved default change only when the add-in showed the
				// option. AddToTorlaro clears ShowAddAsCandidate, so this is skipped on that
				// path.
				if (_candidateFields.IsCandidate > 0 && info.ShowAddAsCandidate) {
					if (info.AddAsCandidate) {
						AddField((int)EntityType.Contacts, _candidateFields.IsCandidate, "true", ref fieldList);
					}

					_requestManager.SetServerRegistryValue("AddAsCandidateDefault", info.ScrapperType.ToString(), info.AddAsCandidate.ToString());
					info.AddAsCandidateDefault = info.AddAsCandidate;
				}

                // The first experience's company is found or created as an Employer. On success it
                // replaces any company parent set above and fills CurrentEmployer. The CompanyId
                // field added earlier stays in the list.
                if (!info.Experiences.CollectionIsNullOrEmpty()) {
                    var result = FindAndAddObject((int)EntityType.Employer, info.Experiences[0].Company, out lookup, out show);
                    if (show) {
                    contactInfo.ParentId = result.Rows[0].id;
                    contactInfo.ParentType = (int)EntityType.Employer;

                    //Last Employer
                    AddField((int)EntityType.Contacts, ContactFields.CurrentEmployer, contactInfo.ParentId, ref fieldList);
                    }
				}


                CBObjectData data = _requestManager.SaveObject(contactInfo, fieldList);
				if (data != null) {
                    AddExtraPhones(extraPhones, data.ID.ParseGuid());
                    AddExtraEmails(extraEmails, data.ID.ParseGuid());

                    // Every skill is found or created as a tag of AutoParseTagType, and all are
                    // linked in one call. Link failures are swallowed, so the contact id is still
                    // returned.
                    if (info.Skills != null && info.Skills.Length > 0) {
						List<Guid> linkedIds = new List<Guid>();
						foreach (var skill in info.Skills) {
							var result = FindAndAddObject(autoParseTagType, skill.Name, out lookup, out show);
							if (show) linkedIds.Add(result.Rows[0].id.ParseGuid());
						}

						try {
							_requestManager.LinkObjects(data.ID.ParseGuid(), true, linkedIds.ToArray());
						} catch { }
					}

					// Locality is looked up among Industries objects and linked the same way, with
					// failures swallowed.
					if (info.Locality != null && !string.IsNullOrEmpty(info.Locality)) {
						List<Guid> linkedIds = new List<Guid>();

						var result = FindAndAddObject((int)EntityType.Industries, info.Locality, out lookup, out show);
						if (show) linkedIds.Add(result.Rows[0].id.ParseGuid());

						try {
							_requestManager.LinkObjects(data.ID.ParseGuid(), true, linkedIds.ToArray());
						} catch { }
					}

					// Each experience adds a new employment history row linked to the contact and
					// employer, without checking for existing rows. The first experience's company
					// is looked up again here.
					if (info.Experiences != null && info.Experiences.Length > 0) {
						foreach (var item in info.Experiences) {
							var result = FindAndAddObject((int)EntityType.Employer, item.Company, out lookup, out show);
							if (show) AddNewEmploymentHistory(result.Rows[0].id.ParseGuid(), data.ID.ParseGuid(), item);
						}
					}

					return data.ID.ParseGuid();
				}

			}
			return Guid.Empty;
		}


        /// <summary>
        /// Updates the existing contact at MainObjectId. Current values are read first, so
        /// AddUpdateField and AddUpdateAddressFields fill only fields that are empty today. Title,
        /// CompanyId, current employer and the LinkedIn profile and picture go through AddField and
        /// are overwritten whenever a value is given. Returns MainObjectId whether or not the save
        /// succeeds.
        /// </summary>
        private Guid UpdateContact(AddToPrivaNo info, Guid companyId) {

			int autoParseTagType = _candidateFields.AutoParseTagType;
			List<KeyValuePair<string, string>> fieldValues = GetCurrentFieldValues(info);
			List<String> extraPhones = new List<string>();
      List<String> extraEmails = new List<string>();

			// With no ContactName, nothing is saved and the existing id is returned.
			if (!string.IsNullOrEmpty(info.ContactName)) {

				CBObjectInfo contactInfo = new CBObjectInfo { ObjectId = info.MainObjectId.ToString(), ObjectType = (int)EntityType.Contacts };

				string lookup = "";
				bool show = false;

				CBKeyValuePairCollection fieldList = new CBKeyValuePairCollection();

				if (companyId != Guid.Empty) {
					contactInfo.ParentId = companyId.ToString();
					contactInfo.ParentType = (int)EntityType.Companies;
                    
					//Contact – Company_ID - (1025)
					AddField((int)EntityType.Contacts, ContactFields.CompanyId, contactInfo.ParentId, ref fieldList);
				}

				//Contact - Job_Title - (1046)
				AddField((int)EntityType.Contacts, ContactFields.Title, info.ContactTitle, ref fieldList);

				AddField((int)EntityType.Contacts, _phoneSettings.ContactLinkedInProfile, info.ProfileUrl, ref fieldList);
				AddField((int)EntityType.Contacts, _phoneSettings.ContactLinkedInPicture, info.Picture, ref fieldList);

				//Contact - ContactName - (1500)
				AddUpdateField((int)EntityType.Contacts, ContactFields.FullName, info.ContactName, ref fieldList, fieldValues);

				//Contact - Description - (3636)
				AddUpdateField((int)EntityType.Contacts, ContactFields.Description, info.Summary, ref fieldList, fieldValues);

				AddUpdateField((int)EntityType.Contacts, _phoneSettings.ContactUrlField, info.Url, ref fieldList, fieldValues);
				AddUpdateField((int)EntityType.Contacts, _phoneSettings.ContactIndustryField, info.Industry, ref fieldList, fieldValues);
				AddUpdateField((int)EntityType.Contacts, _phoneSettings.ContactEmployeesField, info.Employees, ref fieldList, fieldValues);
				AddUpdateField((int)EntityType.Contacts, _phoneSettings.ContactRevenueField, info.Revenue, ref fieldList, fieldValues);
				AddUpdateField((int)EntityType.Contacts, _phoneSettings.ContactOwnershipField, info.Ownership, ref fieldList, fieldValues);
				AddUpdateField((int)EntityType.Contacts, _phoneSettings.ContactAccountSiteField, info.Accountsite, ref fieldList, fieldValues);

				AddUpdateAddressFields((int)EntityType.Contacts, _phoneSettings.ContactAddressField, info, ref fieldList, fieldValues);

				// Unlike CreateContact, these checks accept a field id of 0. AddUpdateField then
				// writes nothing, the slot is still marked used, and the phone is not added to the
				// extras.
				if (!info.Phones.CollectionIsNullOrEmpty()) {
					bool phoneSaved = false;
					bool homeSaved = false;
					bool mobileSaved = false;
					bool faxSaved = false;

					foreach (var item in info.Phones) {
						if (!homeSaved && item.Type == CB_Scrapper_PhoneType.Home && _phoneSettings.ContactPhoneHomeField > -1) {

							//HomePhone
							AddUpdateField((int)EntityType.Contacts, _phoneSettings.ContactPhoneHomeField, item.Clean, ref fieldList, fieldValues);
							homeSaved = true;
						} else if (!mobileSaved && item.Type == CB_Scrapper_PhoneType.Mobile && _phoneSettings.ContactPhoneMobileField > -1) {

							//MobilePhone
							AddUpdateField((int)EntityType.Contacts, _phoneSettings.ContactPhoneMobileField, item.Clean, ref fieldList, fieldValues);
							mobileSaved = true;
						} else if (!faxSaved && item.Type == CB_Scrapper_PhoneType.Fax && _phoneSettings.ContactPhoneFaxField > -1) {

							//FaxPhone
							AddUpdateField((int)EntityType.Contacts, _phoneSettings.ContactPhoneFaxField, item.Clean, ref fieldList, fieldValues);
							faxSaved = true;
						} else if (!phoneSaved && item.Type == CB_Scrapper_PhoneType.Work && _phoneSettings.ContactPhoneField > -1) {

							//WorkPhone
							AddUpdateField((int)EntityType.Contacts, _phoneSettings.ContactPhoneField, item.Clean, ref fieldList, fieldValues);
							phoneSaved = true;
						} else {
							extraPhones.Add(item.Formatted);
						}
					}
				}
				else {
					AddUpdateField((int)EntityType.Contacts, _phoneSettings.ContactPhoneField, info.CleanPhone, ref fieldList, fieldValues);
				}

				if (!info.Emails.CollectionIsNullOrEmpty()) {
					if (info.Emails.Length == 1) {
						AddUpdateField((int)EntityType.Contacts, _phoneSettings.ContactEmailField, info.Emails[0], ref fieldList, fieldValues);
					} else {
						AddUpdateField((int)EntityType.Contacts, _phoneSettings.ContactEmailField, info.Emails[0], ref fieldList, fieldValues);
						for (int i = 1; i < info.Emails.Length; i++) {
							extraEmails.Add(info.Emails[i].Trim());
						}
					}
				} else {
					AddUpdateField((int)EntityType.Contacts, _phoneSettings.ContactEmailField, info.Email, ref fieldList, fieldValues);
				}

                if (!info.Experiences.CollectionIsNullOrEmpty()) {
                    var result = FindAndAddObject((int)EntityType.Employer, info.Experiences[0].Company, out lookup, out show);
                    if (show) {
                    contactInfo.ParentId = result.Rows[0].id;
                    contactInfo.ParentType = (int)EntityType.Employer;

                    //Last Employer
                    AddField((int)EntityType.Contacts, ContactFields.CurrentEmployer, contactInfo.ParentId, ref fieldList);
                    }
				}


                CBObjectData data = _requestManager.SaveObject(contactInfo, fieldList);
				if (data != null) {
					// Skills and locality are linked as in CreateContact. Employment history is
					// merged through UpdateEmploymentHistory rather than appended.
					if (info.Skills != null && info.Skills.Length > 0) {
						List<Guid> linkedIds = new List<Guid>();
						foreach (var skill in info.Skills) {
							var result = FindAndAddObject(autoParseTagType, skill.Name, out lookup, out show);
							if (show) linkedIds.Add(result.Rows[0].id.ParseGuid());
						}

						try {
							_requestManager.LinkObjects(data.ID.ParseGuid(), true, linkedIds.ToArray());
						} catch { }
					}

					if (info.Locality != null && !string.IsNullOrEmpty(info.Locality)) {
						List<Guid> linkedIds = new List<Guid>();

						var result = FindAndAddObject((int)EntityType.Industries, info.Locality, out lookup, out show);
						if (show) linkedIds.Add(result.Rows[0].id.ParseGuid());

						try {
							_requestManager.LinkObjects(data.ID.ParseGuid(), true, linkedIds.ToArray());
						} catch { }
					}

					UpdateEmploymentHistory(info);
					return info.MainObjectId;
				}

			}
			return info.MainObjectId;
		}

		/// <summary>
		/// Merges experiences into the existing employment history of MainObjectId. An experience
		/// matches a row with the same employer id and the same title, because checkTitleSetting is
		/// always true. No match adds a new row. A match with an empty description gets the
		/// experience description, and a match that already has one is left alone. Example: stored
		/// (Acme, Dev, "") and incoming (Acme, Dev, "Built X") writes "Built X" to that row.
		/// </summary>
		private void UpdateEmploymentHistory(AddToPrivaNo info) {
			if (info.Experiences != null && info.Experiences.Length > 0) {
				List<EmploymentHistory> history = GetCurrentEmploymentHistory(info.MainObjectId);
				EmploymentHistory foundHistory = null;
				bool checkTitleSetting = true;

				string descriptionFieldId = MesaUtilsBase.GetFieldId((int)EntityType.EmploymentHistory, EmploymentHistoryFields.Description);

				string lookup;
				bool show;
				foreach (var experience in info.Experiences) {
					var result = FindAndAddObject((int)EntityType.Employer, experience.Company, out lookup, out show);
					if (!show) continue;
					Guid employerId = result.Rows[0].id.ParseGuid();
					// The == comparison is ordinal and case-sensitive, so titles "Dev" and "dev"
					// count as different rows and produce a new history row.
					foundHistory = history.FirstOrDefault(a => a.EmployerId == employerId && (checkTitleSetting && a.Title == experience.Title || !checkTitleSetting));

					if (foundHistory == null) {
						AddNewEmploymentHistory(employerId, info.MainObjectId, experience);
					} else if (string.IsNullOrEmpty(foundHistory.Description)) {
						Guid historyId = MesaUtilsBase.ParseGuid(foundHistory.HistoryId);
						_requestManager.SaveObject(historyId, (int)EntityType.EmploymentHistory, new CBKeyValuePair[] { new CBKeyValuePair(descriptionFieldId, experience.Description) });
					}
				}
			}
		}

		/// <summary>
		/// Reads the stored values of the main object so the update methods can tell which fields
		/// are already filled. The list starts with the object name under the Name property id,
		/// followed by one entry per requested field keyed by its id as text. If the object is not
		/// returned, the list is empty and every non-empty incoming value is written.
		/// </summary>
		private List<KeyValuePair<string, string>> GetCurrentFieldValues(AddToPrivaNo info) {
			List<KeyValuePair<string, string>> fieldValues = new List<KeyValuePair<string, string>>();
			// Contact and candidate field ids are requested together. A field id that appears
			// twice yields two entries, and AddUpdateField reads the first.
			ObjectListRequest request = new ObjectListRequest {
				ObjectIds = new List<Guid> { info.MainObjectId },
				ObjectType = _candidateFields.ObjectType,
				Fields = new List<int>
				{
					_candidateFields.FullName,
					_candidateFields.FirstName,
					_candidateFields.MiddleName,
					_candidateFields.LastName,
					_candidateFields.Title,
					_phoneSettings.ContactUrlField,
					_phoneSettings.ContactIndustryField,
					_phoneSettings.ContactEmployeesField,
					_phoneSettings.ContactRevenueField,
					_phoneSettings.ContactOwnershipField,
					_phoneSettings.ContactAccountSiteField,
					_phoneSettings.ContactLinkedInProfile,
					_phoneSettings.ContactLinkedInPicture,
					_phoneSettings.ContactAddressField,
					ContactFields.CompanyId,
					ContactFields.Description,
					_phoneSettings.ContactPhoneHomeField,
					_phoneSettings.ContactPhoneMobileField,
					_phoneSettings.ContactPhoneFaxField,
					_phoneSettings.ContactPhoneField,
					_phoneSettings.ContactEmailField,
					_candidateFields.CurrentEmployer,
					_candidateFields.Website,
					_candidateFields.Phone,
					_candidateFields.Email,
					_candidateFields.LinkedinProfile,
					_candidateFields.Address
				},
				PropertyFields = new List<ObjectField> { ObjectField.Name }
			};

			var result = _requestManager.ObjectListRequest(request);
			if (result != null && !result.Objects.CollectionIsNullOrEmpty()) {
				BasicObject obj = result.Objects[0];
				string value;

				fieldValues.Add(new KeyValuePair<string, string>(((int)ObjectField.Name).ToString(), obj.Name));

				foreach (int field in request.Fields) {
					value = obj.GetDisplayValue(field);
					// The address display value is replaced by its parts joined with spaces, so
					// AddUpdateAddressFields sees a non-empty value whenever Line1, City, State or
					// ZipCode is stored. When the field holds no address object, the display value
					// is kept.
					if (field == _phoneSettings.ContactAddressField) {
						AddressField address = (AddressField)obj.GetField(field);
						if (address != null) {
							List<string> value2 = new List<string>();
							if (!string.IsNullOrEmpty(address.Line1)) {
								value2.Add(address.Line1);
							}
							if (!string.IsNullOrEmpty(address.City)) {
								value2.Add(address.City);
							}
							if (!string.IsNullOrEmpty(address.State)) {
								value2.Add(address.State);
							}
							if (!string.IsNullOrEmpty(address.ZipCode)) {
								value2.Add(address.ZipCode);
							}
							if (!string.IsNullOrEmpty(address.Line2)) {
								value2.Add(address.Country);
							}

							value = string.Join(" ", value2.ToArray());
						}
					}
					fieldValues.Add(new KeyValuePair<string, string>(field.ToString(), value));
				}
			}
			return fieldValues;
		}

		/// <summary>
		/// Builds a server-side result set of employment history items for the candidate and reads
		/// all of it in one page, starting at index 1. It then clears the result set. EmployerId
		/// comes from the data value of CompanyId, not its display text, so it compares with
		/// employer ids.
		/// </summary>
		private List<EmploymentHistory> GetCurrentEmploymentHistory(Guid CandidateId) {
			List<EmploymentHistory> history = new List<EmploymentHistory>();
			FilterResult historyFilter = _requestManager.FilterItemList((int)EntityType.EmploymentHistory, CandidateId);
			ObjectListRequest historyRequest = new ObjectListRequest { 
				ObjectType = (int)EntityType.EmploymentHistory, 
				ResultsId = historyFilter.ResultsId, 
				PageSize = historyFilter.RowCount, 
				StartIndex = 1, 
				Fields = new List<int> { EmploymentHistoryFields.CompanyId, EmploymentHistoryFields.Title, EmploymentHistoryFields.Description }, 
				PropertyFields = new List<ObjectField> { ObjectField.Name } 
			};
			var historyResponse = _requestManager.ObjectListRequest(historyRequest);
			if (historyResponse != null && !historyResponse.Objects.CollectionIsNullOrEmpty()) {
				foreach (BasicObject item in historyResponse.Objects) {
					history.Add(new EmploymentHistory {
						HistoryId = item.ObjectId.ToString(),
						Title = item.GetDisplayValue(EmploymentHistoryFields.Title),
						EmployerId = MesaUtilsBase.ParseGuid(item.GetDataValue(EmploymentHistoryFields.CompanyId)),
						Description = item.GetDisplayValue(EmploymentHistoryFields.Description)
					});
				}
			}

			// The result set is cleared only when the filter created one.
			if(historyFilter.ResultsId != Guid.Empty) {
				_requestManager.ClearResultSet(historyFilter.ResultsId);
			}

			return history;
		}

		/// <summary>
		/// Creates a candidate of the configured object type when ContactName is set, returning its
		/// id or Guid.Empty. The first experience's employer becomes the parent and
		/// CurrentEmployer. Extras, skill tags, locality and employment history follow the save, as
		/// in CreateContact.
		/// </summary>
		private Guid CreateCandidate(AddToPrivaNo info) {

			List<string> extraPhones = new List<string>();
            List<string> extraEmails = new List<string>();

			if (!string.IsNullOrEmpty(info.ContactName)) {
				
				CBObjectInfo objInfo = new CBObjectInfo { ObjectType = _candidateFields.ObjectType };

				CBKeyValuePairCollection fieldList = new CBKeyValuePairCollection();

				string lookup = "";
				bool show = false;
				if (!info.Experiences.CollectionIsNullOrEmpty()) {
					var result = FindAndAddObject((int)EntityType.Employer, info.Experiences[0].Company, out lookup, out show);
					if (show) {
					objInfo.ParentId = result.Rows[0].id;
					objInfo.ParentType = (int)EntityType.Employer;
					//Candidate - CurrentEmployer
					AddField(_candidateFields.ObjectType, _candidateFields.CurrentEmployer, objInfo.ParentId, ref fieldList);
					}
				}

				string firstName = "";
				string lastName = "";
				string middleName = "";
				// Splits the full name into first, middle and last parts. The last-name check
				// tests firstName, so a last name is written only when a first name was parsed.
				MesaUtilsBase.ParseName(info.ContactName, out firstName, out middleName, out lastName);

				if (!string.IsNullOrEmpty(firstName)) {
					//Candidate - FirstName
					AddField(_candidateFields.ObjectType, _candidateFields.FirstName, firstName, ref fieldList);
				}
				if (!string.IsNullOrEmpty(middleName)) {
					//Candidate - MiddleName
					AddField(_candidateFields.ObjectType, _candidateFields.MiddleName, middleName, ref fieldList);
				}
				if (!string.IsNullOrEmpty(firstName)) {
					//Candidate - LastName
					AddField(_candidateFields.ObjectType, _candidateFields.LastName, lastName, ref fieldList);
				}

				//Candidate - Item - (1026)
				AddField(_candidateFields.ObjectType, ContactFields.Item, info.ContactName, ref fieldList);
				// The full name goes into both the Item field and FullName. FindItem's name-only
				// candidate search reads the Item field.
				AddField(_candidateFields.ObjectType, _candidateFields.FullName, info.ContactName, ref fieldList);

				//Candidate - Title
				AddField(_candidateFields.ObjectType, _candidateFields.Title, info.ContactTitle, ref fieldList);

				//Candidate - Description
				AddField(_candidateFields.ObjectType, _candidateFields.LinkedinSummary, info.Summary, ref fieldList);

				//Candidate - Website
				AddField(_candidateFields.ObjectType, _candidateFields.Website, info.Url, ref fieldList);


				// Home, Mobile and Fax use the candidate fields from the phone settings, but Work
				// uses the candidate settings' Phone field. The other rules match CreateContact.
				if (!info.Phones.CollectionIsNullOrEmpty()) {
					bool phoneSaved = false;
					bool homeSaved = false;
					bool mobileSaved = false;
					bool faxSaved = false;

					foreach (var item in info.Phones) {
						if (!homeSaved && item.Type == CB_Scrapper_PhoneType.Home && _phoneSettings.CandidatePhoneHomeField > 0) {
                            
							//HomePhone
							AddField(_candidateFields.ObjectType, _phoneSettings.CandidatePhoneHomeField, item.Clean, ref fieldList);
							homeSaved = true;
						} else if (!mobileSaved && item.Type == CB_Scrapper_PhoneType.Mobile && _phoneSettings.CandidatePhoneMobileField > 0) {

							//MobilePhone
							AddField(_candidateFields.ObjectType, _phoneSettings.CandidatePhoneMobileField, item.Clean, ref fieldList);
							mobileSaved = true;
						} else if (!faxSaved && item.Type == CB_Scrapper_PhoneType.Fax && _phoneSettings.CandidatePhoneFaxField > 0) {

							//FaxPhone
							AddField(_candidateFields.ObjectType, _phoneSettings.CandidatePhoneFaxField, item.Clean, ref fieldList);
							faxSaved = true;
						} else if (!phoneSaved && item.Type == CB_Scrapper_PhoneType.Work && _candidateFields.Phone > 0) {

							//WorkPhone
							AddField(_candidateFields.ObjectType, _candidateFields.Phone, item.Clean, ref fieldList);
							phoneSaved = true;
						} else {
							extraPhones.Add(item.Formatted);
						}
					}
				} else {
					AddField(_candidateFields.ObjectType, _candidateFields.Phone, info.CleanPhone, ref fieldList);
				}

				if (!info.Emails.CollectionIsNullOrEmpty()) {
					if (info.Emails.Length == 1) {
						AddField(_candidateFields.ObjectType, _candidateFields.Email, info.Emails[0], ref fieldList);
					} else {
						AddField(_candidateFields.ObjectType, _candidateFields.Email, info.Emails[0], ref fieldList);
						for (int i = 1; i < info.Emails.Length; i++) {
							extraEmails.Add(info.Emails[i].Trim());
						}
					}
				} else {
					AddField(_candidateFields.ObjectType, _candidateFields.Email, info.Email, ref fieldList);
				}

				AddField(_candidateFields.ObjectType, _candidateFields.LinkedinProfile, info.ProfileUrl, ref fieldList);
				AddField(_candidateFields.ObjectType, _candidateFields.LinkedinPicture, info.Picture, ref fieldList);
				AddAddressFields(_candidateFields.ObjectType, _candidateFields.Address, info, ref fieldList);

				CBObjectData data = _requestManager.SaveObject(objInfo, fieldList);
				if (data != null) {
					AddExtraPhones(extraPhones, data.ID.ParseGuid());
                    AddExtraEmails(extraEmails, data.ID.ParseGuid());
					if (info.Skills != null && info.Skills.Length > 0) {
						List<Guid> linkedIds = new List<Guid>();
						foreach (var skill in info.Skills) {
							var result = FindAndAddObject(_candidateFields.AutoParseTagType, skill.Name, out lookup, out show);
							if (show) linkedIds.Add(result.Rows[0].id.ParseGuid());
						}

						try {
							_requestManager.LinkObjects(data.ID.ParseGuid(), true, linkedIds.ToArray());
						} catch { }
					}

					if (info.Locality != null && !string.IsNullOrEmpty(info.Locality)) {
						List<Guid> linkedIds = new List<Guid>();

						var result = FindAndAddObject((int)EntityType.Industries, info.Locality, out lookup, out show);
						if (show) linkedIds.Add(result.Rows[0].id.ParseGuid());

						try {
							_requestManager.LinkObjects(data.ID.ParseGuid(), true, linkedIds.ToArray());
						} catch { }
					}

					if (info.Experiences != null && info.Experiences.Length > 0) {
						foreach (var item in info.Experiences) {
							var result = FindAndAddObject((int)EntityType.Employer, item.Company, out lookup, out show);
							if (show) AddNewEmploymentHistory(result.Rows[0].id.ParseGuid(), data.ID.ParseGuid(), item);
						}
					}

					return data.ID.ParseGuid();
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Updates the candidate at MainObjectId, filling only fields that are empty now. Title and
		/// employer are the exception and are overwritten when present. Returns the saved id, or
		/// Guid.Empty when ContactName is empty or the save returns nothing.
		/// </summary>
		private Guid UpdateCandidate(AddToPrivaNo info) {

			List<KeyValuePair<string, string>> fieldValues = GetCurrentFieldValues(info);
			List<String> extraPhones = new List<string>();
			List<String> extraEmails = new List<string>();

			if (!string.IsNullOrEmpty(info.ContactName)) {

				CBObjectInfo objInfo = new CBObjectInfo { ObjectId = info.MainObjectId.ToString(), ObjectType = _candidateFields.ObjectType };

				CBKeyValuePairCollection fieldList = new CBKeyValuePairCollection();

				string lookup = "";
				bool show = false;
				if (!info.Experiences.CollectionIsNullOrEmpty()) {
					var result = FindAndAddObject((int)EntityType.Employer, info.Experiences[0].Company, out lookup, out show);
					if (show) {
					objInfo.ParentId = result.Rows[0].id;
					objInfo.ParentType = (int)EntityType.Employer;
					//Candidate - CurrentEmployer
					AddField(_candidateFields.ObjectType, _candidateFields.CurrentEmployer, objInfo.ParentId, ref fieldList);
					}
				}

				//Candidate - Title
				AddField(_candidateFields.ObjectType, _candidateFields.Title, info.ContactTitle, ref fieldList);

				string firstName = "";
				string lastName = "";
				string middleName = "";
				MesaUtilsBase.ParseName(info.ContactName, out firstName, out middleName, out lastName);
				if (!string.IsNullOrEmpty(firstName)) {
					//Candidate - FirstName
					AddUpdateField(_candidateFields.ObjectType, _candidateFields.FirstName, firstName, ref fieldList, fieldValues);
				}
				if (!string.IsNullOrEmpty(middleName)) {
					//Candidate - MiddleName
					AddUpdateField(_candidateFields.ObjectType, _candidateFields.MiddleName, middleName, ref fieldList, fieldValues);
				}
				if (!string.IsNullOrEmpty(firstName)) {
					//Candidate - LastName
					AddUpdateField(_candidateFields.ObjectType, _candidateFields.LastName, lastName, ref fieldList, fieldValues);
				}

				//Candidate - Item - (1026)
				AddUpdateField(_candidateFields.ObjectType, ContactFields.Item, info.ContactName, ref fieldList, fieldValues);
				//Candidate - FullName
				AddUpdateField(_candidateFields.ObjectType, _candidateFields.FullName, info.ContactName, ref fieldList, fieldValues);

				//Candidate - Description
				AddUpdateField(_candidateFields.ObjectType, _candidateFields.LinkedinSummary, info.Summary, ref fieldList, fieldValues);

				//Candidate - Website
				AddUpdateField(_candidateFields.ObjectType, _candidateFields.Website, info.Url, ref fieldList, fieldValues);

				// Phones are not sorted by type here. The first phone of any type goes to the
				// Phone field, and the rest are collected as extras.
				if (!info.Phones.CollectionIsNullOrEmpty()) {
					if (info.Phones.Length == 1) {
						AddUpdateField(_candidateFields.ObjectType, _candidateFields.Phone, info.Phones[0].Clean, ref fieldList, fieldValues);
					} else {
						AddUpdateField(_candidateFields.ObjectType, _candidateFields.Phone, info.Phones[0].Clean, ref fieldList, fieldValues);
						for (int i = 1; i < info.Phones.Length; i++) {
							extraPhones.Add(info.Phones[i].Formatted);
						}
					}
				} else {
					AddUpdateField(_candidateFields.ObjectType, _candidateFields.Phone, info.CleanPhone, ref fieldList, fieldValues);
				}

				if (!info.Emails.CollectionIsNullOrEmpty()) {
					if (info.Emails.Length == 1) {
						AddUpdateField(_candidateFields.ObjectType, _candidateFields.Email, info.Emails[0], ref fieldList, fieldValues);
					} else {
						AddUpdateField(_candidateFields.ObjectType, _candidateFields.Email, info.Emails[0], ref fieldList, fieldValues);
						for (int i = 1; i < info.Emails.Length; i++) {
							extraEmails.Add(info.Emails[i].Trim());
						}
					}
				} else {
					AddUpdateField(_candidateFields.ObjectType, _candidateFields.Email, info.Email, ref fieldList, fieldValues);
				}

				AddUpdateField(_candidateFields.ObjectType, _candidateFields.LinkedinProfile, info.ProfileUrl, ref fieldList, fieldValues);
				AddUpdateField(_candidateFields.ObjectType, _candidateFields.LinkedinPicture, info.Picture, ref fieldList, fieldValues);
				AddUpdateAddressFields(_candidateFields.ObjectType, _candidateFields.Address, info, ref fieldList, fieldValues);

				CBObjectData data = _requestManager.SaveObject(objInfo, fieldList);
				if (data != null) {
					if (info.Skills != null && info.Skills.Length > 0) {
						List<Guid> linkedIds = new List<Guid>();
						foreach (var skill in info.Skills) {
							var result = FindAndAddObject(_candidateFields.AutoParseTagType, skill.Name, out lookup, out show);
							if (show) linkedIds.Add(result.Rows[0].id.ParseGuid());
						}

						try {
							_requestManager.LinkObjects(data.ID.ParseGuid(), true, linkedIds.ToArray());
						} catch { }
					}

					if (info.Locality != null && !string.IsNullOrEmpty(info.Locality)) {
						List<Guid> linkedIds = new List<Guid>();

						var result = FindAndAddObject((int)EntityType.Industries, info.Locality, out lookup, out show);
						if (show) linkedIds.Add(result.Rows[0].id.ParseGuid());

						try {
							_requestManager.LinkObjects(data.ID.ParseGuid(), true, linkedIds.ToArray());
						} catch { }
					}


					UpdateEmploymentHistory(info);
					return data.ID.ParseGuid();
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Each extra phone becomes its own Phones entity. A placeholder is created under
		/// relatedToId with a fresh id, then filled with the cleaned number and the formatted text.
		/// The placeholder must exist before UpdateEntity, which targets the same id. Keys take the
		/// form of entity type, colon, field id.
		/// </summary>
		private void AddExtraPhones(List<string> extraPhones, Guid relatedToId) {
			if(extraPhones != null && extraPhones.Count > 0) {
				foreach(string item in extraPhones) {
					Guid guid = Guid.NewGuid();
					_requestManager.EntityCreatePlaceholder((int)EntityType.Phones, guid, relatedToId);
					CBKeyValuePairCollection fields = new CBKeyValuePairCollection();
					fields.Add(new CBKeyValuePair($"{(int)EntityType.Phones}:{PhoneFields.Phone}", MesaUtilsBase.CleanPhoneNumber(item)));
					fields.Add(new CBKeyValuePair($"{(int)EntityType.Phones}:{PhoneFields.FormattedPhone}", item));
					_requestManager.UpdateEntity(guid, (int)EntityType.Phones, fields);
				}
			}
		}

    /// <summary>
    /// Uses the same two-step pattern as AddExtraPhones and stores each address text as given.
    /// Trimming is done by the callers.
    /// </summary>
    private void AddExtraEmails(List<string> extraEmails, Guid relatedToId) {
			if(extraEmails != null && extraEmails.Count > 0) {
				foreach(string item in extraEmails) {
					Guid guid = Guid.NewGuid();
					_requestManager.EntityCreatePlaceholder((int)EntityType.Emails, guid, relatedToId);
					CBKeyValuePairCollection fields = new CBKeyValuePairCollection();
					fields.Add(new CBKeyValuePair($"{(int)EntityType.Emails}:{EmailFields.Email}", item));
					_requestManager.UpdateEntity(guid, (int)EntityType.Emails, fields);
				}
			}
		}

		/// <summary>
		/// Saves a call record for the callee or main object and returns its id, or Guid.Empty when
		/// the save returns nothing. preserveFollowup starts true and turns false once the call has
		/// a parsed callback date, a note or a result.
		/// </summary>
		private Guid AddCallRecord(AddToPrivaNo info, out bool preserveFollowup) {
			preserveFollowup = true;

			bool noteTarget = false;

			DateTime nextStep = MesaUtilsBase.ParseDate(info.CallRecord.CallbackDate);
			if (nextStep != DateTime.MinValue || !string.IsNullOrEmpty(info.CallRecord.Note) || !string.IsNullOrEmpty(info.CallRecord.Result)) {
				preserveFollowup = false;
			}

			CBObjectInfo objInfo = new CBObjectInfo { ObjectType = (int)EntityType.CallRecord };
			// An explicit callee with both an id and a positive type wins. Otherwise the main
			// object is the parent, typed from DataType. noteTarget is true when the parent is
			// itself a call record, and then AppearanceTime is not written.
			if (info.CallRecord.CalleeId != Guid.Empty && info.CallRecord.CalleeType > 0) {
				objInfo.ParentId = info.CallRecord.CalleeId.ToString();
				objInfo.ParentType = info.CallRecord.CalleeType;
				noteTarget = info.CallRecord.CalleeType == (int)EntityType.CallRecord;
			}
			else if (info.MainObjectId != Guid.Empty) {
				objInfo.ParentId = info.MainObjectId.ToString();
				objInfo.ParentType = GetObjectType(info.DataType);
        	    noteTarget = objInfo.ParentType == (int)EntityType.CallRecord;
            }

			CBKeyValuePairCollection fieldList = new CBKeyValuePairCollection();

			//Call Record - TimeLength - (1542)
			if (info.CallRecord.DurationInMilliseconds > 0) {
				// Integer division gives whole seconds: 95400 ms becomes 95 and 999 ms becomes 0.
				// A value of 0 or less writes no duration.
				Int64 duration = info.CallRecord.DurationInMilliseconds / 1000;
				fieldList.Add(MesaUtilsBase.GetFieldId((int)EntityType.CallRecord, (int)CallRecordFields.TimeLength), duration.ToString());
			}

			//Call Record - AppearanceTime - (1461)
			if (!noteTarget) {
				fieldList.Add(MesaUtilsBase.GetFieldId((int)EntityType.CallRecord, (int)CallRecordFields.AppearanceTime), info.CallRecord.CreationDate.ToString());
			}

			//Call Record - NextActionDate - (1459)
			if(nextStep != DateTime.MinValue) {
				fieldList.Add(MesaUtilsBase.GetFieldId((int)EntityType.CallRecord, (int)CallRecordFields.NextActionDate), nextStep.ToString());
			}

			//Call Record - PhoneNumber - (1035)
			AddField((int)EntityType.CallRecord, (int)CallRecordFields.PhoneNumber, info.CallRecord.PhoneNumber, ref fieldList);

			//Call Record - CallDate - (3)
			AddField((int)EntityType.CallRecord, (int)CallRecordFields.CallDate, info.CallRecord.CreationDate.ToString(), ref fieldList);

			//Call Record - Notes - (1211)
			AddField((int)EntityType.CallRecord, (int)CallRecordFields.Note, info.CallRecord.Note, ref fieldList);

			//Call Record - Result - (1245)
			AddField((int)EntityType.CallRecord, (int)CallRecordFields.Result, info.CallRecord.Result, ref fieldList);

			//Call Record - CompanyName - (1034)
			AddField((int)EntityType.CallRecord, (int)CallRecordFields.CompanyName, info.CompanyName, ref fieldList);

			//Call Record - ContactName - (1501)
			AddField((int)EntityType.CallRecord, (int)CallRecordFields.ContactName, info.ContactName, ref fieldList);

			//Call Record - ContactPosition - (1502)
			AddField((int)EntityType.CallRecord, (int)CallRecordFields.ContactPosition, info.ContactTitle, ref fieldList);

			//Call Record - ContactEmail - (1503)
			AddField((int)EntityType.CallRecord, (int)CallRecordFields.ContactEmail, info.Email, ref fieldList);

			// Address parts go in as sub-fields of the call record's ContactAddress field.
			AddAddressFields((int)EntityType.CallRecord, (int)CallRecordFields.ContactAddress, info, ref fieldList);

			AddField((int)EntityType.CallRecord, _phoneSettings.CallUrlField, info.Url, ref fieldList);
			AddField((int)EntityType.CallRecord, _phoneSettings.CallIndustryField, info.Industry, ref fieldList);
			AddField((int)EntityType.CallRecord, _phoneSettings.CallEmployeesField, info.Employees, ref fieldList);
			AddField((int)EntityType.CallRecord, _phoneSettings.CallRevenueField, info.Revenue, ref fieldList);
			AddField((int)EntityType.CallRecord, _phoneSettings.CallOwnershipField, info.Ownership, ref fieldList);
			AddField((int)EntityType.CallRecord, _phoneSettings.CallAccountSiteField, info.Accountsite, ref fieldList);

			CBObjectData data = _requestManager.SaveObject(objInfo, fieldList);
			if (data != null) {
				Guid returnValue = MesaUtilsBase.ParseGuid(data.ID);
				// The call record is linked to the linked object as well as parented to its callee
				// or main object.
				if (info.LinkedObjectId != Guid.Empty) {
					_requestManager.LinkObjects(returnValue, true, info.LinkedObjectId);
				}
				// A note is stored twice: in the call record's Note field and as a separate Notes
				// object parented to the new call record.
				if (!string.IsNullOrEmpty(info.CallRecord.Note)) {
					objInfo = new CBObjectInfo { ObjectType = (int)EntityType.Notes, ParentId = data.ID, ParentType = data.ObjectType };
					fieldList = new CBKeyValuePairCollection();

					//Notes - Description - (1211)
					fieldList.Add(MesaUtilsBase.GetFieldId((int)EntityType.Notes, (int)NotesFields.Description), info.CallRecord.Note);

					_requestManager.SaveObject(objInfo, fieldList);
				}
				return returnValue;
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Accepts one field id or a comma-separated list and writes the same value to each, so
		/// "1094,2001" adds it to both fields. A piece that does not parse becomes 0 and is skipped
		/// by the int overload. Empty values and values equal to "null" write nothing.
		/// </summary>
		private void AddField(int objectType, string fieldToSet, string value, ref CBKeyValuePairCollection fieldList) {
			if (!string.IsNullOrEmpty(fieldToSet) && objectType > 0 && !string.IsNullOrEmpty(value) && !value.StringsAreEqual("null")) {

				int field;
				foreach (string fieldId in fieldToSet.Split(',')) {

					field = fieldId.ParseInteger(0);

					AddField(objectType, field, value, ref fieldList);
				}
			}
		}

		/// <summary>
		/// Plain field with no parent field, so the key comes from the two-argument GetFieldId.
		/// </summary>
		private void AddField(int objectType, int fieldToSet, string value, ref CBKeyValuePairCollection fieldList) {
			AddField(objectType, fieldToSet, -1, -1, value, ref fieldList);
		}

		/// <summary>
		/// Adds the value only when the stored value for that field is empty. Stored Description
		/// "Old" with incoming "New" writes nothing; a stored empty value writes "New". Null
		/// values, field 0 and negative ids write nothing. Lookups use the field id as text,
		/// matching the keys from GetCurrentFieldValues.
		/// </summary>
		private void AddUpdateField(int objectType, int fieldToSet, string value, ref CBKeyValuePairCollection fieldList , List<KeyValuePair<string, string>> fieldValues) {
			if (value == null || fieldToSet == 0) { return; }
			if (!string.IsNullOrEmpty(fieldValues.Where(a => a.Key == fieldToSet.ToString()).Select(a => a.Value).FirstOrDefault())) {
				return;
			}
			if (!string.IsNullOrEmpty(value) && fieldToSet > 0) {
				AddField(objectType, fieldToSet, -1, -1, value, ref fieldList);
			}
		}

		/// <summary>
		/// Builds the key and adds one pair. When both the parent type and parent field are
		/// positive, the four-argument GetFieldId names a sub-field inside a parent field. Address
		/// parts are stored this way under a contact, company, candidate or call record address
		/// field.
		/// </summary>
		private void AddField(int objectType, int fieldToSet, int parentObjectType, int parentField, string value, ref CBKeyValuePairCollection fieldList) {
			if (fieldToSet > 0 && objectType > 0 && !string.IsNullOrEmpty(value) && !value.StringsAreEqual("null")) {

				string fieldId = string.Empty;

				if (parentObjectType > 0 && parentField > 0) {
					fieldId = MesaUtilsBase.GetFieldId(parentObjectType, parentField, objectType, fieldToSet);
				}
				else {
					fieldId = MesaUtilsBase.GetFieldId(objectType, fieldToSet);
				}

				fieldList.Add(fieldId, value);
			}
		}

		/// <summary>
		/// The whole address is skipped when the stored address is non-empty, so parts are never
		/// merged. A stored street with no zip code still blocks a new zip code.
		/// </summary>
		private void AddUpdateAddressFields(int objectType, int addressField, AddToPrivaNo info, ref CBKeyValuePairCollection fieldList, List<KeyValuePair<string, string>> fieldValues) {
			if (!string.IsNullOrEmpty(fieldValues.Where(a => a.Key == addressField.ToString()).Select(a => a.Value).FirstOrDefault())) {
				return;
			}

			AddField((int)EntityType.Addresses, AddressFields.Address1, objectType, addressField, info.Address, ref fieldList);
			AddField((int)EntityType.Addresses, AddressFields.City, objectType, addressField, info.City, ref fieldList);
			AddField((int)EntityType.Addresses, AddressFields.State, objectType, addressField, info.State, ref fieldList);
			AddField((int)EntityType.Addresses, AddressFields.ZipCode, objectType, addressField, info.Zip, ref fieldList);
			AddField((int)EntityType.Addresses, AddressFields.Country, objectType, addressField, info.Country, ref fieldList);
		}

		/// <summary>
		/// Writes up to five address parts as sub-fields of addressField; AddField drops the empty
		/// ones.
		/// </summary>
		private void AddAddressFields(int objectType, int addressField, AddToPrivaNo info, ref CBKeyValuePairCollection fieldList) {
			AddField((int)EntityType.Addresses, AddressFields.Address1, objectType, addressField, info.Address, ref fieldList);
			AddField((int)EntityType.Addresses, AddressFields.City, objectType, addressField, info.City, ref fieldList);
			AddField((int)EntityType.Addresses, AddressFields.State, objectType, addressField, info.State, ref fieldList);
			AddField((int)EntityType.Addresses, AddressFields.ZipCode, objectType, addressField, info.Zip, ref fieldList);
			AddField((int)EntityType.Addresses, AddressFields.Country, objectType, addressField, info.Country, ref fieldList);
		}

		/// <summary>
		/// Searches for existing records that match the model and stores them as MatchedContacts,
		/// MatchedCompanies and MatchedCandidates, with a total in MatchedCount. Each kind is tried
		/// through a chain of searches, and later searches mostly run only while earlier ones found
		/// nothing. It also fills CleanPhone from Phone.
		/// </summary>
		private void FindItem(ref AddToPrivaNo info) {

			int itemType = GetObjectType(info.DataType);

			if (!string.IsNullOrEmpty(info.Phone)) {
				// The country prefix is removed before cleaning, so "+44 123-456-7890" is cleaned
				// from "123-456-7890".
				info.CleanPhone = MesaUtilsBase.CleanPhoneNumber(this.RemoveCountryCode(info.Phone));
			}
			
			int searchType = -1;
			CBKeyValuePairCollection fields = new CBKeyValuePairCollection();

			// An empty id with a row count of -1 stands for no search, and the final checks treat
			// it the same as no hits.
			ListFilterResults candidateResults = new ListFilterResults(Guid.Empty, -1);
			ListFilterResults companyResults = new ListFilterResults(Guid.Empty, -1);
			ListFilterResults contactResults = new ListFilterResults(Guid.Empty, -1);
			if (info.DataType == CB_datacom_dataType.COMPANY) {
				// Company search order is phone numbers, then account name, then street address.
				// With PhoneString set, every cleaned number in Phones is searched; otherwise the
				// raw Phone value is. Results are limited to the item type of DataType.
				if (!string.IsNullOrEmpty(info.Phone) || !string.IsNullOrEmpty(info.PhoneString)) {
					searchType = (int)EntityType.Phones;
					if (!string.IsNullOrEmpty(info.PhoneString)) {
						foreach (var item in info.Phones) {
							fields.Add(PhoneFields.Phone.ToString(), item.Clean);
						}
					} else {
						fields.Add(PhoneFields.Phone.ToString(), info.Phone);
					}

					if (!fields.CollectionIsNullOrEmpty()) {
						companyResults = _requestManager.GetObjectsByFieldsAndValues(searchType, fields, SearchType.Exact, itemType);
					}
				}

				// The name search runs when there was no phone or the phone search found nothing.
				// It replaces the phone result even when it finds nothing itself.
				if ((string.IsNullOrEmpty(info.Phone) && string.IsNullOrEmpty(info.PhoneString)) || companyResults.RowCount < 1) {
					if (!string.IsNullOrEmpty(info.CompanyName) || !string.IsNullOrEmpty(info.ExperiencesString)) {
						string value = info.CompanyName;
						// With ExperiencesString set, the first experience's company is searched
						// instead of CompanyName.
						if (!string.IsNullOrEmpty(info.ExperiencesString) && info.Experiences.Length > 0) {
							value = info.Experiences[0].Company;
						}
						List<string> searchFields = new List<string> { $"{(int)EntityType.Companies}:{CompanyFields.AccountName}" };
						companyResults = _requestManager.GetObjectsByFieldValue((int)EntityType.Companies, searchFields.ToArray(), value); // Account Name - 1026
					}

					if ((string.IsNullOrEmpty(info.CompanyName) || companyResults.RowCount < 1) && !string.IsNullOrEmpty(info.Address)) {
						fields = new CBKeyValuePairCollection();
						searchType = (int)EntityType.Addresses;
						// A pipe-separated address searches every non-empty piece as Address1, so
						// "1 Main St|Suite 2" sends two values.
						if (info.Address.IndexOf('|') > -1) {
							var splitValues = info.Address.Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries);
							foreach (string item in splitValues) {
								fields.Add(AddressFields.Address1.ToString(), item);
							}
						} else {
							fields.Add(AddressFields.Address1.ToString(), info.Address);
						}
						if (!fields.CollectionIsNullOrEmpty()) {
							companyResults = _requestManager.GetObjectsByFieldsAndValues(searchType, fields, SearchType.Exact, itemType); // Address1 - 1027
						}
					}
				}
			} else if (info.DataType == CB_datacom_dataType.CONTACT || info.DataType == CB_datacom_dataType.CANDIDATE) {


				// Contact search order is LinkedIn profile URL, then email, then name plus phone,
				// then full name alone. The profile search needs the LinkedIn add-in scrapper and
				// a configured profile field. Candidate data is searched among contacts here as
				// well.
				if(info.ScrapperType == CB_Scrapper_Type.CB_Scrapper_LinkedInAddin 
								&& _phoneSettings.ContactLinkedInProfile > 0 
								&& !string.IsNullOrEmpty(info.ProfileUrl)) {
					string[] results = new string[] { $"{(int)EntityType.Contacts}:{_phoneSettings.ContactLinkedInProfile}" };
					contactResults = _requestManager.GetObjectsByFieldValue((int)EntityType.Contacts, results, info.ProfileUrl);
				}
				// The email search runs only when the profile search found nothing. It uses every
				// Emails entry when EmailString is set, and Email otherwise.
				if (contactResults.RowCount <= 0) {
					if (!string.IsNullOrEmpty(info.Email) || !string.IsNullOrEmpty(info.EmailString)) {
						searchType = (int)EntityType.Emails;
						fields = new CBKeyValuePairCollection();
						if (!string.IsNullOrEmpty(info.EmailString)) {
							foreach (var item in info.Emails) {
								fields.Add(EmailFields.Email.ToString(), item);
							}
						} else {
							fields.Add(EmailFields.Email.ToString(), info.Email);
						}

						if (!fields.CollectionIsNullOrEmpty()) {
							contactResults = _requestManager.GetObjectsByFieldsAndValues(searchType, fields, SearchType.Exact, (int)EntityType.Contacts);
						}
					}
				}
				if (contactResults.RowCount < 1) {
					if (!string.IsNullOrEmpty(info.ContactName)) {
						if (!string.IsNullOrEmpty(info.Phone) || !string.IsNullOrEmpty(info.PhoneString)) {
							ListFilterResults nameResults = new ListFilterResults(Guid.Empty, -1);
							ListFilterResults phoneResults2 = new ListFilterResults(Guid.Empty, -1);
							if (!string.IsNullOrEmpty(info.ContactName)) {
								string firstName, lastName, middleName;
								// The out arguments run in the opposite order to CreateCandidate,
								// so the local firstName receives the part CreateCandidate stores
								// as the last name. That part is searched in LastName, with the
								// first part as the fallback when it is empty.
								MesaUtilsBase.ParseName(info.ContactName, out lastName, out middleName, out firstName);
								string value = string.IsNullOrEmpty(firstName) ? lastName : firstName;
								List<string> searchFields = new List<string> { $"{(int)EntityType.Contacts}:{ContactFields.LastName}" };
								nameResults = _requestManager.GetObjectsByFieldValue((int)EntityType.Contacts, searchFields.ToArray(), value); // LastName - 1079
							}
							if (!string.IsNullOrEmpty(info.Phone) || !string.IsNullOrEmpty(info.PhoneString)) {
								searchType = (int)EntityType.Phones;
								fields = new CBKeyValuePairCollection();
								if (!string.IsNullOrEmpty(info.PhoneString)) {
									foreach (var item in info.Phones) {
										fields.Add(PhoneFields.Phone.ToString(), item.Clean);
									}
								} else {
									fields.Add(PhoneFields.Phone.ToString(), info.Phone);
								}

								if (!fields.CollectionIsNullOrEmpty()) {
									phoneResults2 = _requestManager.GetObjectsByFieldsAndValues(searchType, fields, SearchType.Exact, (int)EntityType.Contacts);
								}
							}

							// A name-and-phone match requires both searches to hit.
							// MergeType.AND combines the two result sets on the server into one
							// contact list.
							if (nameResults.RowCount > 0 && phoneResults2.RowCount > 0) {
								contactResults = _requestManager.GetObjectsByMergingResults((int)EntityType.Contacts, new List<Guid> { nameResults.ResultsId.ParseGuid(), phoneResults2.ResultsId.ParseGuid() }, MergeType.AND, true);
							}
						}
					}

					// Full name alone is searched only when the model has no phone and no email at
					// all. A contact whose phone failed the combined search gets no name-only
					// fallback.
					if (!string.IsNullOrEmpty(info.ContactName) && string.IsNullOrEmpty(info.Phone)
						&& string.IsNullOrEmpty(info.PhoneString) && string.IsNullOrEmpty(info.Email)
						&& string.IsNullOrEmpty(info.EmailString)
						&& !string.IsNullOrEmpty(info.ContactName)) {
						List<string> searchFields = new List<string> { $"{(int)EntityType.Contacts}:{ContactFields.FullName}" };
						contactResults = _requestManager.GetObjectsByFieldValue((int)EntityType.Contacts, searchFields.ToArray(), info.ContactName); // FullName - 1500
					}
				}

				// The candidate search mirrors the contact chain against the candidate object
				// type. It needs SearchCandidate, which AddToTorlaro clears, and it is skipped
				// when candidates are stored as contacts.
				if (!info.CandidateIsContact && info.SearchCandidate && info.ScrapperType == CB_Scrapper_Type.CB_Scrapper_LinkedInAddin) {
					if (_candidateFields.LinkedinProfile > 0 && !string.IsNullOrEmpty(info.ProfileUrl)) {
						string[] results = new string[] { $"{_candidateFields.ObjectType}:{_candidateFields.LinkedinProfile}" };
						candidateResults = _requestManager.GetObjectsByFieldValue(_candidateFields.ObjectType, results, info.ProfileUrl);
					}
					// && binds before ||, so this search runs when the profile search found
					// nothing and Email is set. It also runs whenever EmailString is set, even
					// after a profile hit.
					if (candidateResults.RowCount <= 0 && !string.IsNullOrEmpty(info.Email) || !string.IsNullOrEmpty(info.EmailString)) {
						searchType = (int)EntityType.Emails;
						fields = new CBKeyValuePairCollection();
						if (!string.IsNullOrEmpty(info.EmailString)) {
							foreach (var item in info.Emails) {
								fields.Add(EmailFields.Email.ToString(), item);
							}
						} else {
							fields.Add(EmailFields.Email.ToString(), info.Email);
						}

						if (!fields.CollectionIsNullOrEmpty()) {
							candidateResults = _requestManager.GetObjectsByFieldsAndValues(searchType, fields, SearchType.Exact, _candidateFields.ObjectType);
						}
					}
					if (candidateResults.RowCount < 1) {
						if (!string.IsNullOrEmpty(info.ContactName)) {
							if (!string.IsNullOrEmpty(info.Phone) || !string.IsNullOrEmpty(info.PhoneString)) {
								ListFilterResults nameResults = new ListFilterResults(Guid.Empty, -1);
								ListFilterResults phoneResults2 = new ListFilterResults(Guid.Empty, -1);
								if (!string.IsNullOrEmpty(info.ContactName)) {
									string firstName, lastName, middleName;
									// The out arguments are reversed here in the same way as in
									// the contact search above.
									MesaUtilsBase.ParseName(info.ContactName, out lastName, out middleName, out firstName);
									string value = string.IsNullOrEmpty(firstName) ? lastName : firstName;
									List<string> searchFields = new List<string> { $"{_candidateFields.ObjectType}:{_candidateFields.LastName}" };
									nameResults = _requestManager.GetObjectsByFieldValue(_candidateFields.ObjectType, searchFields.ToArray(), value);
								}
								if (!string.IsNullOrEmpty(info.Phone) || !string.IsNullOrEmpty(info.PhoneString)) {
									searchType = (int)EntityType.Phones;
									fields = new CBKeyValuePairCollection();
									if (!string.IsNullOrEmpty(info.PhoneString)) {
										foreach (var item in info.Phones) {
											fields.Add(PhoneFields.Phone.ToString(), item.Clean);
										}
									} else {
										fields.Add(PhoneFields.Phone.ToString(), info.Phone);
									}

									if (!fields.CollectionIsNullOrEmpty()) {
										phoneResults2 = _requestManager.GetObjectsByFieldsAndValues(searchType, fields, SearchType.Exact, _candidateFields.ObjectType);
									}
								}

								if (nameResults.RowCount > 0 && phoneResults2.RowCount > 0) {
									candidateResults = _requestManager.GetObjectsByMergingResults(_candidateFields.ObjectType, new List<Guid> { nameResults.ResultsId.ParseGuid(), phoneResults2.ResultsId.ParseGuid() }, MergeType.AND, true);
								}
							}
						}

						if (!string.IsNullOrEmpty(info.ContactName) && string.IsNullOrEmpty(info.Phone)
							&& string.IsNullOrEmpty(info.PhoneString) && string.IsNullOrEmpty(info.Email)
							&& string.IsNullOrEmpty(info.EmailString)
							&& !string.IsNullOrEmpty(info.ContactName)) {
							// The name-only candidate search uses the Item field, which
							// CreateCandidate fills with the full name.
							List<string> searchFields = new List<string> { $"{_candidateFields.ObjectType}:{ContactFields.Item}" };
							candidateResults = _requestManager.GetObjectsByFieldValue(_candidateFields.ObjectType, searchFields.ToArray(), info.ContactName); // Item - 1026
						}
					}
				}

				// For contact or candidate data, the company is always searched too, whatever the
				// contact result was.
				if (!string.IsNullOrEmpty(info.CompanyName) || !string.IsNullOrEmpty(info.ExperiencesString)) {
					string value = info.CompanyName;
					if (!string.IsNullOrEmpty(info.ExperiencesString) && info.Experiences.Length > 0) {
						value = info.Experiences[0].Company;
					}
					List<string> searchFields = new List<string> { $"{(int)EntityType.Companies}:{CompanyFields.AccountName}" };
					companyResults = _requestManager.GetObjectsByFieldValue((int)EntityType.Companies, searchFields.ToArray(), value); // Account Name - 1026
				}
			}

			// MatchedCount adds the row counts of every result set that has an id and rows, so 2
			// contacts and 1 company give 3. FillDetails reads candidate results as contacts.
			info.MatchedCount = 0;
			if (!string.IsNullOrEmpty(contactResults.ResultsId) && contactResults.RowCount > 0) {
				info.MatchedCount = contactResults.RowCount;
				info.MatchedContacts = FillDetails(contactResults, CB_datacom_dataType.CONTACT);
			}
			if (!string.IsNullOrEmpty(companyResults.ResultsId) && companyResults.RowCount > 0) {
				info.MatchedCount += companyResults.RowCount;
				info.MatchedCompanies = FillDetails(companyResults, CB_datacom_dataType.COMPANY);
			}

			if (!string.IsNullOrEmpty(candidateResults.ResultsId) && candidateResults.RowCount > 0) {
				info.MatchedCount += candidateResults.RowCount;
				info.MatchedCandidates = FillDetails(candidateResults, CB_datacom_dataType.CONTACT);
			}
		}

		/// <summary>
		/// Reads every object in a result set and builds match entries. Each entry holds the name,
		/// the first phone, the company name for contacts, and up to ten of the newest call
		/// records.
		/// </summary>
		private EachMatchedItem[] FillDetails(ListFilterResults results, CB_datacom_dataType resultType) {
			// A company lookup field that is zero or negative falls back to the contact CompanyId
			// field. The change stays in the shared settings.
			if (_phoneSettings.ContactCompanyLookup <= 0) {
				_phoneSettings.ContactCompanyLookup = ContactFields.CompanyId;
			}

			List<EachMatchedItem> res = new List<EachMatchedItem>();
			List<int> itemFields = null;
			List<int> linkedFields = null;
			linkedFields = new List<int>() { (int)EntityType.Emails, (int)EntityType.Phones };
			// Only contacts request item fields. Companies get their name from the object and the
			// linked Emails and Phones.
			if (resultType == CB_datacom_dataType.CONTACT) {
				itemFields = new List<int> { ContactFields.FullName, _phoneSettings.ContactCompanyLookup };
			}

			// The whole result set is read in one page starting at index 1. Anything other than
			// COMPANY is read as Contacts.
			ObjectListRequest request = new ObjectListRequest() {
				ResultsId = MesaUtilsBase.ParseGuid(results.ResultsId),
				ObjectType = resultType == CB_datacom_dataType.COMPANY ? (int)EntityType.Companies : (int)EntityType.Contacts,
				StartIndex = 1,
				PageSize = results.RowCount,
				Fields = itemFields,
				LinkedFields = linkedFields,
			};

			var listResponse = _requestManager.ObjectListRequest(request);
			EachMatchedItem item = new EachMatchedItem();
			BasicField phoneField;
			string ccFieldId = MesaUtilsBase.GetFieldId((int)EntityType.CallRecord, (int)CallRecordFields.CallDate); // call record call date
			foreach (var obj in listResponse.Objects) {
				item = new EachMatchedItem();
				item.ObjectId = obj.ObjectId;
				item.ObjectType = obj.ObjectType;
				item.Inactive = obj.Inactive;

				item.ContactName = resultType == CB_datacom_dataType.CONTACT ? obj.Name : "";
				item.CompanyName = resultType == CB_datacom_dataType.COMPANY ? obj.Name : "";

				if (resultType == CB_datacom_dataType.COMPANY) {
					// Only the first PhoneField among the returned fields is shown.
					phoneField = obj.Fields.Find(i => i is PhoneField);
					item.Phone = phoneField != null ? phoneField.DisplayValue : "";
					item.CleanPhone = phoneField != null ? MesaUtilsBase.CleanPhoneNumber(phoneField.DisplayValue) : "";
				} else if (resultType == CB_datacom_dataType.CONTACT) {
					phoneField = obj.Fields.Find(i => i is PhoneField);
					item.Phone = phoneField != null ? phoneField.DisplayValue : "";
					item.CleanPhone = phoneField != null ? MesaUtilsBase.CleanPhoneNumber(phoneField.DisplayValue) : "";
					item.CompanyName = obj.GetDisplayValue(_phoneSettings.ContactCompanyLookup);
					obj.GetDataValue(ContactFields.FullName);
				}

				// Call records for each match are filtered on the server, sorted by call date
				// newest first and capped at ten, so 25 records yield the 10 latest.
				FilterResult callStepResults = _requestManager.FilterItemList((int)EntityType.CallRecord, obj.ObjectId);
				if (callStepResults.ResultsId != Guid.Empty && callStepResults.RowCount > 0) {
					_requestManager.SortItemList(callStepResults.ResultsId, (int)EntityType.CallRecord, ccFieldId, SortDirection.Descending);
					int pageSize = callStepResults.RowCount;
					if (pageSize > 10) {
						pageSize = 10;
					}
					ObjectListRequest callStepRequest = new ObjectListRequest() {
						ResultsId = callStepResults.ResultsId,
						ObjectType = (int)EntityType.CallRecord,
						StartIndex = 1,
						PageSize = pageSize,
						Fields = new List<int> { (int)CallRecordFields.ContactName, (int)CallRecordFields.Note },
						PropertyFields = new List<ObjectField> { ObjectField.Created, ObjectField.ObjectType }
					};

					var callStepResponse = _requestManager.ObjectListRequest(callStepRequest);
					if (callStepResponse != null && callStepResponse.Objects.Count > 0) {
						List<CallRecord> stepItems = new List<CallRecord>();
						CallRecord callRecordItem;
						foreach (BasicObject innerItem in callStepResponse.Objects) {
							callRecordItem = new CallRecord();
							callRecordItem.CallRecordId = innerItem.ObjectId;
							callRecordItem.ObjectType = innerItem.ObjectType;
							BasicField dataField = innerItem.Fields.Find(i => i.ItemType == (int)CallRecordFields.Note);
							callRecordItem.Note = dataField != null ? dataField.DataValue : "";
							callRecordItem.CreationDate = innerItem.AdditionalProperties.Find(i => i.ItemType == (int)ObjectField.Created).DataValue;
							// The call record name is its ContactName field, falling back to the
							// display value of its object type.
							dataField = innerItem.Fields.Find(i => i.ItemType == (int)CallRecordFields.ContactName);
							if (dataField != null) {
								callRecordItem.Name = dataField.DisplayValue;
							} else {
								dataField = innerItem.AdditionalProperties.Find(i => i.ItemType == (int)ObjectField.ObjectType);
								if (dataField != null) {
									callRecordItem.Name = dataField.DisplayValue;
								}
							}
							stepItems.Add(callRecordItem);
						}
						item.CallRecords = stepItems.ToArray();
					}
				}
				res.Add(item);
			}
			return res.ToArray();
		}

		/// <summary>
		/// Splits the pipe-separated PhoneString and EmailString into the Phones and Emails arrays.
		/// AddToTorlaro calls this before any save or search, because every create, update and
		/// match path reads Phones and Emails rather than the raw strings. Empty pieces are kept,
		/// so "a||b" yields three entries.
		/// </summary>
		private void extractAdditionalData(ref AddToPrivaNo info) {
		
			if (!string.IsNullOrEmpty(info.PhoneString)) {
				var phones = info.PhoneString.Split(new char[]{'|'});
				List<Phone> tmpPhones= new List<Phone>();
				Phone phone;
				foreach(string item in phones) {
					phone = new Phone();
					// Formatted removes the country prefix and then the type tag, and Clean is the
					// same text after CleanPhoneNumber. For "+44 123-456-7890 (Mobile)", Formatted
					// is "123-456-7890 " with a trailing space.
					phone.Formatted = RemovePhoneType(RemoveCountryCode(item.Trim()));
					phone.Clean = MesaUtilsBase.CleanPhoneNumber(RemovePhoneType(RemoveCountryCode(item.Trim())));

					// The type is read from the raw piece, ignoring case, in the order home,
					// mobile, work, fax, with Work as the default. "(Mobile)" gives Mobile and an
					// untagged number gives Work. A piece containing both "home" and "work" is
					// Home.
					if (item.IndexOf("home", StringComparison.OrdinalIgnoreCase) >= 0) {
						phone.Type = CB_Scrapper_PhoneType.Home;
					} else if (item.IndexOf("mobile", StringComparison.OrdinalIgnoreCase) >= 0) {
						phone.Type = CB_Scrapper_PhoneType.Mobile;
					} else if (item.IndexOf("work", StringComparison.OrdinalIgnoreCase) >= 0) {
						phone.Type = CB_Scrapper_PhoneType.Work;
					} else if (item.IndexOf("fax", StringComparison.OrdinalIgnoreCase) >= 0) {
						phone.Type = CB_Scrapper_PhoneType.Fax;
					} else {
						phone.Type = CB_Scrapper_PhoneType.Work;
					}
					
					tmpPhones.Add(phone);
				}
				info.Phones = tmpPhones.ToArray();
			}

			if (!string.IsNullOrEmpty(info.EmailString)) {
				// Email pieces are not trimmed here; the create and update methods trim every
				// email after the first.
				info.Emails = info.EmailString.Split(new char[] { '|' });
			}
		}

		/// <summary>
		/// Looks up an object by name and returns the entries whose first description value equals
		/// the name, ignoring case. When nothing matches exactly it creates a new object with that
		/// name, so similar suggestions never count as a match. A null name throws on Trim. Without
		/// the right to create it, success is false and Rows holds no row; callers read Rows[0]
		/// only on success.
		/// </summary>
		private ItemListPage FindAndAddObject(int objectType, string objectName, out string message, out bool success) {
			ListItem[] objects = null;
			int resultCount = 0;

			success = true;
			message = "";

			objectName = objectName.Trim();
			if (!string.IsNullOrEmpty(objectName)) {
				// Suggestions are requested only for a non-empty name. An empty name leaves
				// objects null and goes straight to creation.
				objects = _requestManager.GetSuggestions(objectType, objectName, -1, 0);
			}

			var result = new ItemListPage();

			bool createOnFly = objects.CollectionIsNullOrEmpty();
			if (!objects.CollectionIsNullOrEmpty()) {
				// RowCount holds the number of suggestions returned, not the number of exact
				// matches.
				result.Rows = new List<ItemListModel>(objects.Length);
				if (resultCount > 0) {
					result.RowCount = resultCount;
				} else {
					result.RowCount = objects.Length;
				}

				// Only the first description value of each suggestion is compared with the name.
				List<ListItem> itemsToReturn = objects.Where(a => a.Description.ElementAt(0).Value.ToLower() == objectName.ToLower()).ToList();

				if (itemsToReturn.Count > 0) {
					foreach (var item in itemsToReturn) {
						result.Rows.Add(new ItemListModel {
							id = item.ItemId,
							objectType = item.ItemType,

							descriptionFields = ProcessValueCollection(item.Description),
							subTitleFields = ProcessValueCollection(item.Subtitle),
						});
					}
				} else {
					createOnFly = true;
				}
			} else {
				createOnFly = true;
			}

			if (createOnFly) {
				if (!_requestManager.AllowedToCreate(objectType)) {
					success = false;
					message = "You are now allowed to create this item.";
				} else {
					// The new object's Name fills both the description and subtitle of its single
					// row, and callers read its id from Rows[0].
					CBObjectData obj = AddNewObject(objectType, objectName);
					result.Rows = new List<ItemListModel>(1);
					result.Rows.Add(new ItemListModel {
						id = obj.ID,
						objectType = obj.ObjectType,
						descriptionFields = new ItemListModelField[] { new ItemListModelField { value = obj.Name } },
						subTitleFields = new ItemListModelField[] { new ItemListModelField { value = obj.Name } }
					});
				}
			}
			return result;
		}

		/// <summary>
		/// Creates an object with only its Item field set to the name. Guid.Empty as the id makes
		/// the save create a new object.
		/// </summary>
		private CBObjectData AddNewObject(int objectType, string objectName) {
			CBKeyValuePairCollection fields = new CBKeyValuePairCollection();
			fields.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(objectType, ContactFields.Item), Value = objectName });
			return _requestManager.SaveObject(Guid.Empty, objectType, fields.ToArray());
		}

		/// <summary>
		/// Saves one employment history row with company name, employer id, title, dates and
		/// description, then links it to both candidate and employer in one call. ToShortDateString
		/// formats the dates with the current culture. Returns the saved data, or null when the
		/// save returned nothing, in which case no link is made.
		/// </summary>
		private CBObjectData AddNewEmploymentHistory(Guid employer, Guid candidate, Experience experience) {
			int objectType = (int)EntityType.EmploymentHistory;

			CBKeyValuePairCollection fields = new CBKeyValuePairCollection();
			fields.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(objectType, EmploymentHistoryFields.Item), Value = experience.Company });
			fields.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(objectType, EmploymentHistoryFields.CompanyId), Value = employer.ToString() });
			fields.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(objectType, EmploymentHistoryFields.Title), Value = experience.Title });
			fields.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(objectType, EmploymentHistoryFields.StartDate), Value = experience.From.ToShortDateString() });
			fields.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(objectType, EmploymentHistoryFields.EndDate), Value = experience.To.ToShortDateString() });
			fields.Add(new CBKeyValuePair { Key = MesaUtilsBase.GetFieldId(objectType, EmploymentHistoryFields.Description), Value = experience.Description });

			CBObjectData data = _requestManager.SaveObject(Guid.Empty, objectType, fields.ToArray());
			if(data != null) {
				Guid newId = MesaUtilsBase.ParseGuid(data.ID);
				_requestManager.LinkObjects(newId, true, new Guid[] { candidate, employer });
			}

			return data;
		}

		/// <summary>
		/// Turns key/value pairs into display fields, skipping empty values. Keys starting with
		/// "date", in any letter case, mark a date. Exactly "datetime" uses the user's date-time
		/// format; any other such key becomes a local-time date with the date format. Returns null
		/// rather than an empty array when nothing is kept.
		/// </summary>
		private ItemListModelField[] ProcessValueCollection(CBKeyValuePairCollection list) {
			List<ItemListModelField> fields = null;
			if (list != null && list.Count > 0) {
				fields = new List<ItemListModelField>(list.Count);
				ItemListModelField field;
				string key;
				for (int ctr = 0; ctr < list.Count; ctr++) {
					CBKeyValuePair tmp = list[ctr];
					if (!string.IsNullOrEmpty(tmp.Value)) {
						field = new ItemListModelField { value = tmp.Value };
						if (!string.IsNullOrEmpty(tmp.Key)) {
							key = tmp.Key.ToLower();
							if (key.StartsWith("date")) {
								field.isDate = true;
								if (key == "datetime") {
									field.dateFormat = _requestManager.UserData.DateTimeFormat;
								}
								else {
									field.isLocalTime = true;
									field.dateFormat = _requestManager.UserData.DateFormat;
								}
							}
						}
						fields.Add(field);
					}
				}
			}
			if (fields != null && fields.Count > 0) {
				return fields.ToArray();
			}
			return null;
		}

		/// <summary>
		/// Maps the data type to an entity type. CANDIDATE uses the configured candidate type, and
		/// any other unlisted value gives -1.
		/// </summary>
		private int GetObjectType(CB_datacom_dataType dataType) {
			switch (dataType) {
				case CB_datacom_dataType.CONTACT:
					return (int)EntityType.Contacts;
				case CB_datacom_dataType.COMPANY:
					return (int)EntityType.Companies;
				case CB_datacom_dataType.CANDIDATE:
					if(_candidateFields != null) {
						return _candidateFields.ObjectType;
					}
					break;
				default:
					break;
			}
			return -1;
		}

		/// <summary>
		/// Display name for the data type, or an empty string for any other value.
		/// </summary>
		private string GetTitle(CB_datacom_dataType dataType) {
			switch (dataType) {
				case CB_datacom_dataType.CONTACT:
					return "Contact";
				case CB_datacom_dataType.COMPANY:
					return "Company";
				case CB_datacom_dataType.CANDIDATE:
					return "Candidate";
			}
			return string.Empty;
		}
	}
}
