/*
 * Reads an HR-XML structured resume from an XDocument into a flat candidate object with lists of
 * employment, education, licenses, qualifications, achievements, languages, associations and
 * references. ParseSevronXml stores the document in xmlDoc, binds the HR-XML namespace to prefix
 * "a" and fills the contact fields. It then runs each Parse method, which selects its nodes by
 * absolute XPath from xmlDoc and adds one item per node. Field lookups go through GetPathValue and
 * GetPathAttribute, which return an empty string instead of failing. Date text goes through
 * ParseDateTime, which returns DateTime.MinValue when the text is unreadable.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Xml;
using System.Linq;


namespace MesaUtilities
{
    public class SovrenCandidate
    {
        /// <summary>
        /// ParseSevronXml sets this and every Parse method reads it, so those methods only work
        /// after it has been assigned.
        /// </summary>
        private XDocument xmlDoc { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string HomePhone { get; set; }
        public string MobilePhone { get; set; }
        public string EmailAddress { get; set; }
        public string Objective { get; set; }
        public List<EmploymentHistory> EmploymentHistory { get; set; }
        public List<EducationHistory> EducationHistory { get; set; }
        public List<LicenseOrCertification> LicenseOrCertifications { get; set; }
        public List<Qualification> Qualifications { get; set; }
        public string QualificationsSummary { get; set; }
        public List<Achievement> Achievements { get; set; }
        public List<Language> Languages { get; set; }
        public List<Association> Associations { get; set; }
        public List<Reference> References { get; set; }

        public string ErrorMsg { get; set; }

        /// <summary>
        /// Every list starts empty rather than null, so Print and the Parse methods can enumerate
        /// and add without null checks.
        /// </summary>
        public SovrenCandidate()
        {
            EmploymentHistory = new List<EmploymentHistory>();
            EducationHistory = new List<EducationHistory>();
            LicenseOrCertifications = new List<LicenseOrCertification>();
            Qualifications = new List<Qualification>();
            Achievements = new List<Achievement>();
            Languages = new List<Language>();
            Associations = new List<Association>();
            References = new List<Reference>();
        }        

        /// <summary>
        /// Expects a Resume root holding StructuredXMLResume/ContactInfo in the HR-XML namespace.
        /// The lists are appended to and never cleared, so parsing a second document into the same
        /// object adds its items after the first document's items.
        /// </summary>
        public void ParseSevronXml(XDocument xdoc)
        {
            this.xmlDoc = xdoc;


            var ns = new XmlNamespaceManager(new NameTable());
            // Every XPath in this class uses prefix "a", so the resume elements must be in this
            // namespace. Elements outside it match nothing and leave the fields empty.
            ns.AddNamespace("a", "http://ns.hr-xml.org/2006-02-28");
            
            // ElementAt(0) on an empty list throws ArgumentOutOfRangeException. A document lacking
            // StructuredXMLResume or ContactInfo therefore stops parsing here, before any field is
            // set.
            var nodelementStructuredResume = (this.xmlDoc.XPathSelectElements("/a:Resume/a:StructuredXMLResume", ns).ToList()).ElementAt(0);

            var nodelementContactInfo = (this.xmlDoc.XPathSelectElements("/a:Resume/a:StructuredXMLResume/a:ContactInfo", ns).ToList()).ElementAt(0);

            // Each lookup returns the text of the first match or an empty string, so a missing
            // name or address part yields "" rather than null.
            this.FirstName      = GetPathValue(nodelementContactInfo, "./a:PersonName/a:GivenName", ns);
            this.LastName       = GetPathValue(nodelementContactInfo, "./a:PersonName/a:FamilyName", ns);
            this.Address        = GetPathValue(nodelementContactInfo, "./a:ContactMethod/a:PostalAddress/a:DeliveryAddress/a:AddressLine", ns);
            this.City           = GetPathValue(nodelementContactInfo, "./a:ContactMethod/a:PostalAddress/a:Municipality", ns);
            this.State          = GetPathValue(nodelementContactInfo, "./a:ContactMethod/a:PostalAddress/a:Region", ns);
            this.Zip            = GetPathValue(nodelementContactInfo, "./a:ContactMethod/a:PostalAddress/a:PostalCode", ns);
            this.HomePhone      = GetPathValue(nodelementContactInfo, "./a:ContactMethod/a:Telephone/a:FormattedNumber", ns);
            this.MobilePhone    = GetPathValue(nodelementContactInfo, "./a:ContactMethod/a:Mobile/a:FormattedNumber", ns);
            this.EmailAddress   = GetPathValue(nodelementContactInfo, "./a:ContactMethod/a:InternetEmailAddress", ns);
            // The leading "//" makes this search the whole document from its root, not just the
            // structured resume element. The first Objective element found anywhere wins.
            this.Objective      = GetPathValue(nodelementStructuredResume, "//a:Objective", ns);
            

            // Each section parser reads xmlDoc directly and appends to its own list. A
            // FormatException from bool.Parse in the employment or language section propagates out
            // of this method and leaves the lists after it unfilled.
            ParseEmploymentHistory(ns);
            ParseEducationHistory(ns);
            ParseLicensesAndCertifications(ns);
            ParseQualifications(ns);
            ParseAchievements(ns);
            ParseLanguages(ns);
            ParseAssociations(ns);
            ParseReferences(ns);
        }

        /// <summary>
        /// Writes each scalar field and then each list section as name=value lines. Null strings
        /// print as nothing after the equals sign, and missing dates print as the short-date form
        /// of DateTime.MinValue.
        /// </summary>
        public void Print()
        {
            Console.WriteLine("FirstName="+ this.FirstName);
            Console.WriteLine("LastName=" + this.LastName);
            Console.WriteLine("Address=" + this.Address);
            Console.WriteLine("City=" + this.City);
            Console.WriteLine("State=" + this.State);
            Console.WriteLine("Zip=" + this.Zip);
            Console.WriteLine("HomePhone=" + this.HomePhone);
            Console.WriteLine("MobilePhone=" + this.MobilePhone);
            Console.WriteLine("EmailAddress=" + this.EmailAddress);
            Console.WriteLine("Objective=" + this.Objective);
            Console.WriteLine("      ");

            Console.WriteLine("---------- Employment History --------------");            
            Console.WriteLine("      ");
            foreach (EmploymentHistory item in this.EmploymentHistory)
            {
                Console.WriteLine("Org=" + item.OrganizationName);
                Console.WriteLine("CurrentEmployer=" + item.CurrentEmployer.ToString());
                Console.WriteLine("Title=" + item.Title);
                Console.WriteLine("LocationCity=" + item.LocationCity);
                Console.WriteLine("LocationState=" + item.LocationState);
                Console.WriteLine("LocationCountryCode=" + item.LocationCountryCode);            
                Console.WriteLine("Description=" + item.Description);
                Console.WriteLine("StartDate=" + item.StartDate.ToShortDateString());
                Console.WriteLine("EndDate=" + item.EndDate.ToShortDateString());
                Console.WriteLine("      ");
            }


            Console.WriteLine("      ");
            Console.WriteLine("---------- Education History --------------");
            Console.WriteLine("      ");


            foreach (EducationHistory item in this.EducationHistory)
            {
                Console.WriteLine("SchoolName=" + item.SchoolName);
                Console.WriteLine("SchoolType=" + item.SchoolType);
                Console.WriteLine("LocationCity=" + item.LocationCity);
                Console.WriteLine("LocationState=" + item.LocationState);
                Console.WriteLine("LocationCountryCode=" + item.LocationCountryCode);
                Console.WriteLine("DegreeType=" + item.DegreeType);
                Console.WriteLine("DegreeName=" + item.DegreeName);
                Console.WriteLine("DegreeDate=" + item.DegreeDate.ToShortDateString());             
                Console.WriteLine("AttendanceStartDate=" + item.AttendanceStartDate.ToShortDateString());
                Console.WriteLine("AttendanceEndDate=" + item.AttendanceEndDate.ToShortDateString());
                Console.WriteLine("MeasureSystemName=" + item.MeasureSystemName);
                Console.WriteLine("MeasureSystemValue=" + item.MeasureSystemValue);
                Console.WriteLine("      ");
            }
            Console.WriteLine("      ");
            Console.WriteLine("---------- Licenses & Certifications --------------");
            Console.WriteLine("      ");

            foreach (LicenseOrCertification item in this.LicenseOrCertifications)
            {
                Console.WriteLine("Name=" + item.Name);
                Console.WriteLine("Description=" + item.Description);
                Console.WriteLine("IssueDate=" + item.IssueDate.ToShortDateString());
                Console.WriteLine("      ");
            }

            Console.WriteLine("      ");
            Console.WriteLine("---------- Qualifications --------------");
            Console.WriteLine("      ");

            foreach (Qualification item in this.Qualifications)
            {
                Console.WriteLine("Name=" + item.Name);
                Console.WriteLine("TotalMonthsOfUse=" + item.TotalMonthsOfUse);
                Console.WriteLine("LastUsed=" + item.LastUsed.ToShortDateString());
                Console.WriteLine("      ");
            }

            Console.WriteLine("      ");
            Console.WriteLine("---------- Languages --------------");
            Console.WriteLine("      ");

            foreach (Language item in this.Languages)
            {
                Console.WriteLine("Code=" + item.Code);
                Console.WriteLine("Read=" + item.Read.ToString());
                Console.WriteLine("Write=" + item.Write.ToString());                
                Console.WriteLine("Speak=" + item.Speak.ToString());
                Console.WriteLine("      ");
            }

            Console.WriteLine("      ");
            Console.WriteLine("---------- Achievements --------------");
            Console.WriteLine("      ");

            foreach (Achievement item in this.Achievements)
            {
                Console.WriteLine("Name=" + item.Name);
                Console.WriteLine("Description=" + item.Description);
                Console.WriteLine("      ");
            }


            Console.WriteLine("      ");
            Console.WriteLine("---------- Associations --------------");
            Console.WriteLine("      ");

            foreach (Association item in this.Associations)
            {
                Console.WriteLine("Name=" + item.Name);
                Console.WriteLine("Role=" + item.Role);
                Console.WriteLine("      ");
            }

            Console.WriteLine("      ");
            Console.WriteLine("---------- References --------------");
            Console.WriteLine("      ");

            foreach (Reference item in this.References)
            {
                Console.WriteLine("PersonName=" + item.PersonName);
                Console.WriteLine("Title=" + item.Title);
                Console.WriteLine("LocationCity=" + item.LocationCity);
                Console.WriteLine("LocationState=" + item.LocationState);
                Console.WriteLine("LocationCountryCode=" + item.LocationCountryCode);
                Console.WriteLine("Email=" + item.Email);
                Console.WriteLine("Phone=" + item.Phone);
                Console.WriteLine("      ");
            }

        }

        #region Parse Methods 

        /// <summary>
        /// Builds one EmploymentHistory per EmployerOrg. Every lookup below takes the first match,
        /// so only the first PositionHistory under each employer is read.
        /// </summary>
        private void ParseEmploymentHistory(XmlNamespaceManager nsmgr)
        {                        
            string searchNode = "/a:Resume/a:StructuredXMLResume/a:EmploymentHistory/a:EmployerOrg";

            List<XElement> nodelements = (this.xmlDoc.XPathSelectElements(searchNode, nsmgr).ToList());

            EmploymentHistory empHistory = null;

            foreach (XElement element in nodelements)
            {
                empHistory = new EmploymentHistory();

                // An employer with several EmployerOrgName elements keeps only the text of the
                // first one.
                empHistory.OrganizationName = GetPathValue(element, "./a:EmployerOrgName", nsmgr);            

                string strCurrentEmployer = this.GetPathAttribute(element, "./a:PositionHistory", nsmgr, "currentEmployer");
                // currentEmployer is read as an attribute, and a missing or empty attribute means
                // false. Any text other than true or false, in any letter case, makes bool.Parse
                // throw a FormatException that nothing here catches.
                bool currentEmployer = !string.IsNullOrEmpty(strCurrentEmployer) ? bool.Parse(strCurrentEmployer) : false;
                empHistory.CurrentEmployer = currentEmployer;

                empHistory.Title = GetPathValue(element,             "./a:PositionHistory/a:Title", nsmgr);
                empHistory.LocationCity = GetPathValue(element,      "./a:PositionHistory/a:OrgInfo/a:PositionLocation/a:Municipality", nsmgr);
                empHistory.LocationState = GetPathValue(element,     "./a:PositionHistory/a:OrgInfo/a:PositionLocation/a:Region", nsmgr);
                empHistory.LocationCountryCode = GetPathValue(element, "./a:PositionHistory/a:OrgInfo/a:PositionLocation/a:CountryCode", nsmgr);
                empHistory.Description = GetPathValue(element,       "./a:PositionHistory/a:Description", nsmgr);

                string strStartDate = GetPathValue(element,          "./a:PositionHistory/a:StartDate/a:AnyDate", nsmgr);
            
                // Example: AnyDate text "2015-03-01" parses to 1 March 2015. Missing or unreadable
                // text such as "Present" gives DateTime.MinValue, which stands for no date.
                empHistory.StartDate = ParseDateTime(strStartDate);
            
                string strEndDate = GetPathValue(element, "./a:PositionHistory/a:EndDate/a:AnyDate", nsmgr);

                // The end date uses the same fallback. A job with no EndDate element therefore
                // ends at DateTime.MinValue, earlier than its start date.
                empHistory.EndDate = this.ParseDateTime(strEndDate);
                                
                this.EmploymentHistory.Add(empHistory);
            }
        }


        /// <summary>
        /// Builds one EducationHistory per SchoolOrInstitution. Degree fields all come from the
        /// first Degree child only.
        /// </summary>
        private void ParseEducationHistory(XmlNamespaceManager nsmgr)
        {
            string searchNode = "/a:Resume/a:StructuredXMLResume/a:EducationHistory/a:SchoolOrInstitution";

            List<XElement> nodelements = (this.xmlDoc.XPathSelectElements(searchNode, nsmgr).ToList());

            EducationHistory education = null;

            foreach (XElement element in nodelements)
            {

                education = new EducationHistory();

                education.SchoolName = this.GetPathValue(element, "./a:School/a:SchoolName", nsmgr);

                // The "." path selects the institution element itself. Example:
                // schoolType="university" on it gives SchoolType "university", and without that
                // attribute the value is "".
                education.SchoolType = this.GetPathAttribute(element, ".", nsmgr, "schoolType");

                education.LocationCity = this.GetPathValue(element, "./a:PostalAddress/a:Municipality", nsmgr);
                education.LocationState = this.GetPathValue(element, "./a:PostalAddress/a:Region", nsmgr);
                education.LocationCountryCode = this.GetPathValue(element, "./a:PostalAddress/a:CountryCode", nsmgr);
                education.DegreeType = this.GetPathAttribute(element, "./a:Degree", nsmgr, "degreeType");
                education.DegreeName = this.GetPathValue(element, "./a:Degree/a:DegreeName", nsmgr);
                education.MeasureSystemName = this.GetPathValue(element, "./a:Degree/a:DegreeMeasure/a:EducationalMeasure/a:MeasureSystem", nsmgr);
                // The measure value is kept as raw text, for example a grade average like "3.5",
                // with no numeric parsing or range check.
                education.MeasureSystemValue = this.GetPathValue(element, "./a:Degree/a:DegreeMeasure/a:EducationalMeasure/a:MeasureValue/a:StringValue", nsmgr);

                string str = this.GetPathValue(element, "./a:Degree/a:DegreeDate/a:AnyDate", nsmgr);
                // The degree date and the two attendance dates each fall back to DateTime.MinValue
                // independently, so one can be set while the others are missing.
                education.DegreeDate = this.ParseDateTime(str);

                string strStartAttendance = this.GetPathValue(element, "./a:Degree/a:DatesOfAttendance/a:StartDate/a:AnyDate", nsmgr);
                education.AttendanceStartDate = this.ParseDateTime(strStartAttendance);

                string strEndAttendance = this.GetPathValue(element, "./a:Degree/a:DatesOfAttendance/a:EndDate/a:AnyDate", nsmgr);
                education.AttendanceEndDate = this.ParseDateTime(strEndAttendance);

                this.EducationHistory.Add(education);
            }
        }
        
        /// <summary>
        /// Creates one LicenseOrCertification per node. The issue date is the first-issued AnyDate,
        /// and it becomes DateTime.MinValue when absent.
        /// </summary>
        private void ParseLicensesAndCertifications(XmlNamespaceManager nsmgr)
        {
            string searchNode = "/a:Resume/a:StructuredXMLResume/a:LicensesAndCertifications/a:LicenseOrCertification";

            List<XElement> nodelements = (this.xmlDoc.XPathSelectElements(searchNode, nsmgr).ToList());

            LicenseOrCertification licenselOrCertification = null;

            foreach (XElement element in nodelements)
            {

                licenselOrCertification = new LicenseOrCertification();

                licenselOrCertification.Name = this.GetPathValue(element, "./a:Name", nsmgr);
                licenselOrCertification.Description = this.GetPathValue(element, "./a:Description", nsmgr);
                string strIssueDate = this.GetPathValue(element, "./a:EffectiveDate/a:FirstIssuedDate/a:AnyDate", nsmgr);
                licenselOrCertification.IssueDate = this.ParseDateTime(strIssueDate); 

                this.LicenseOrCertifications.Add(licenselOrCertification);
            }
        }

        /// <summary>
        /// Fills QualificationsSummary once, then adds one Qualification per Competency, taking the
        /// name from the competency's own name attribute.
        /// </summary>
        private void ParseQualifications(XmlNamespaceManager nsmgr)
        {
            string searchNode = "/a:Resume/a:StructuredXMLResume/a:Qualifications/a:Competency";

            List<XElement> nodelements = (this.xmlDoc.XPathSelectElements(searchNode, nsmgr).ToList());

            Qualification qualification = null;

            // The XPath starts with "/", so it is evaluated from the document root whatever
            // element is passed. The text of the first QualificationSummary becomes the summary.
            this.QualificationsSummary = this.GetPathValue(this.xmlDoc.Root, "/a:Resume/a:StructuredXMLResume/a:Qualifications/a:QualificationSummary", nsmgr);
            

            foreach (XElement element in nodelements)
            {

                qualification = new Qualification();

                qualification.Name = this.GetPathAttribute(element, ".", nsmgr, "name");
                // Months of use stay as the raw NumericValue text, so "" means absent and no
                // number check is made.
                qualification.TotalMonthsOfUse = this.GetPathValue(element, "./a:CompetencyEvidence/a:NumericValue", nsmgr);
                // lastUsed is an attribute on the first CompetencyEvidence element and is parsed
                // like the other dates.
                string strLastUsed = this.GetPathAttribute(element, "./a:CompetencyEvidence", nsmgr, "lastUsed");
                qualification.LastUsed = this.ParseDateTime(strLastUsed);
      
                this.Qualifications.Add(qualification);
            }
        }

        /// <summary>
        /// Creates one Language per node. Read, Write and Speak come from element text parsed as
        /// booleans: a missing element means false, and any text other than true or false throws a
        /// FormatException out of ParseSevronXml.
        /// </summary>
        private void ParseLanguages(XmlNamespaceManager nsmgr)
        {
            string searchNode = "/a:Resume/a:StructuredXMLResume/a:Languages/a:Language";

            List<XElement> nodelements = (this.xmlDoc.XPathSelectElements(searchNode, nsmgr).ToList());

            Language language = null;

            foreach (XElement element in nodelements)
            {
                language = new Language();

                language.Code = this.GetPathValue(element, "./a:LanguageCode", nsmgr);
                string strRead = this.GetPathValue(element, "./a:Read", nsmgr);
                // Example: "true" or "True" gives true, while an absent or empty Read element
                // gives false.
                bool boolRead = !string.IsNullOrEmpty(strRead) ? bool.Parse(strRead) : false;                
                language.Read = boolRead;

                string strWrite = this.GetPathValue(element, "./a:Write", nsmgr);
                bool boolWrite = !string.IsNullOrEmpty(strWrite) ? bool.Parse(strWrite) : false;
                language.Write = boolWrite;

                string strSpeak = this.GetPathValue(element, "./a:Speak", nsmgr);
                bool boolSpeak = !string.IsNullOrEmpty(strSpeak) ? bool.Parse(strSpeak) : false;
                language.Speak = boolSpeak;
                
                this.Languages.Add(language);
            }
        }

        private void ParseAchievements(XmlNamespaceManager nsmgr)
        {
            string searchNode = "/a:Resume/a:StructuredXMLResume/a:LicensesAndCertifications/a:LicenseOrCertification";

            List<XElement> nodelements = (this.xmlDoc.XPathSelectElements(searchNode, nsmgr).ToList());

            Achievement achievement = null;

            foreach (XElement element in nodelements)
            {
                achievement = new Achievement();
                achievement.Name = this.GetPathValue(element, "./a:Name", nsmgr);
                achievement.Description = this.GetPathValue(element, "./a:Description", nsmgr);

                this.Achievements.Add(achievement);
            }
        }

        /// <summary>
        /// Role is taken from the Name child of Role, so an association without a role element gets
        /// an empty string.
        /// </summary>
        private void ParseAssociations(XmlNamespaceManager nsmgr)
        {
            string searchNode = "/a:Resume/a:StructuredXMLResume/a:Associations/a:Association";

            List<XElement> nodelements = (this.xmlDoc.XPathSelectElements(searchNode, nsmgr).ToList());

            Association association = null;

            foreach (XElement element in nodelements)
            {
                association = new Association();

                association.Name = this.GetPathValue(element, "./a:Name", nsmgr);
                association.Role = this.GetPathValue(element, "./a:Role/a:Name", nsmgr);
                this.Associations.Add(association);
            }
        }

        /// <summary>
        /// Creates one Reference per node from the formatted name, the position title, and the
        /// first postal address, email and telephone under ContactMethod.
        /// </summary>
        private void ParseReferences(XmlNamespaceManager nsmgr)
        {
            string searchNode = "/a:Resume/a:StructuredXMLResume/a:References/a:Reference";

            List<XElement> nodelements = (this.xmlDoc.XPathSelectElements(searchNode, nsmgr).ToList());

            Reference reference = null;

            foreach (XElement element in nodelements)
            {

                reference = new Reference();

                // The name comes from FormattedName only, not from given and family name parts.
                reference.PersonName = this.GetPathValue(element, "./a:PersonName/a:FormattedName", nsmgr);
                reference.Title = this.GetPathValue(element, "./a:PositionTitle", nsmgr);
                reference.LocationCity = this.GetPathValue(element, "./a:ContactMethod/a:PostalAddress/a:Municipality", nsmgr);
                reference.LocationState = this.GetPathValue(element, "./a:ContactMethod/a:PostalAddress/a:Region", nsmgr);
                reference.LocationCountryCode = this.GetPathValue(element, "./a:ContactMethod/a:PostalAddress/a:CountryCode", nsmgr);
                reference.Email = this.GetPathValue(element, "./a:ContactMethod/a:InternetEmailAddress", nsmgr);
                reference.Phone = this.GetPathValue(element, "./a:ContactMethod/a:Telephone/a:FormattedNumber", nsmgr);

                this.References.Add(reference);
            }
        }
        #endregion        

        #region Utils
        /// <summary>
        /// Returns the text of the first element under root that matches xPath, with the text of
        /// all its descendants joined, or "" when nothing matches. Any exception from the XPath
        /// evaluation is swallowed and also yields "".
        /// </summary>
        private string GetPathValue(XElement root, string xPath, XmlNamespaceManager nsmgr)
        {            
            string strValue = "";
            try
            {
                List<XElement> nodelements = (root.XPathSelectElements(xPath, nsmgr).ToList());

                if (nodelements != null && nodelements.Count > 0)
                {
                    strValue = nodelements.ElementAt(0).Value;
                }
                
                return strValue;
            }
            catch
            {
                return strValue;
            }
        } // Ends GetPathValue()

        /// <summary>
        /// Follows the same first-match rule as GetPathValue but returns the element itself. It
        /// returns null when nothing matches or the evaluation throws.
        /// </summary>
        private XElement GetPathElement(XElement root, string xPath, XmlNamespaceManager nsmgr)
        {
            XElement element = null;
            try
            {
                List<XElement> nodelements = (root.XPathSelectElements(xPath, nsmgr).ToList());

                if (nodelements != null && nodelements.Count > 0)
                {
                    element = nodelements.ElementAt(0);
                }
                
                return element;
            }
            catch
            {
                return element;
            }
        }

        /// <summary>
        /// Returns the named attribute's value from the first matching element, or "" when either
        /// the element or the attribute is absent. With xPath "." the root element's own attribute
        /// is read.
        /// </summary>
        private string GetPathAttribute(XElement root, string xPath, XmlNamespaceManager nsmgr, string attributeName)
        {
            string strAttribute = "";
            try
            {
                XElement element =  this.GetPathElement(root, xPath, nsmgr);
                if (element != null)
                {
                  XAttribute attrib = element.Attribute(attributeName);
                  if (attrib != null)
                  {
                      strAttribute = attrib.Value;
                  }
                }
                return strAttribute;
            }
            catch
            {
                return strAttribute;
            }
        } // Ends GetPathAttribute()


        /// <summary>
        /// Converts date text with DateTime.TryParse under the current culture. Null, empty or
        /// unreadable text gives DateTime.MinValue, which marks a missing date in the parsed lists.
        /// </summary>
        private DateTime ParseDateTime(string strDate)
        {
            DateTime dtDate = DateTime.MinValue;
            if (!DateTime.TryParse(strDate, out dtDate))
            {
                dtDate = DateTime.MinValue;
            }
            return dtDate;
        }
        #endregion

        /// <summary>
        /// The candidate is valid only when FirstName and LastName are both non-empty. Because
        /// lookups return "" for missing names, a resume without GivenName or FamilyName fails
        /// here.
        /// </summary>
        public bool IsValid()
        {
            ErrorMsg = "";
            if (string.IsNullOrEmpty(this.FirstName))
            {
                return false;
            }
            
            if (string.IsNullOrEmpty(this.LastName))
            {
                return false;
            }
            return true;

        }
    }

    /// <summary>
    /// ParseEmploymentHistory never sets HistoryId or EmployerId, so after parsing they are null.
    /// </summary>
    public class EmploymentHistory
    {
        public string HistoryId { get; set; }
        public string OrganizationName { get; set; }
        public bool CurrentEmployer { get; set; }
        public Guid? EmployerId { get; set; }
        public string Title { get; set; }
        public string LocationCity { get; set; }
        public string LocationState { get; set; }
        public string LocationCountryCode { get; set; }
        public string Description { get; set; }        
        /// <summary>
        /// Start and end dates are DateTime.MinValue when the resume gives no readable date.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class EducationHistory
    {
        public string SchoolName { get; set; }
        public string SchoolType { get; set; } 
        public string LocationCity { get; set; } 
        public string LocationState { get; set; } 
        public string LocationCountryCode { get; set; } 
        public string DegreeType { get; set; } 
        public string DegreeName { get; set; } 
        public DateTime DegreeDate { get; set; } 
        public DateTime AttendanceStartDate { get; set; } 
        public DateTime AttendanceEndDate { get; set; } 
        public string MeasureSystemName { get; set; } 
        public string MeasureSystemValue { get; set; } 
    }

    public class LicenseOrCertification
    {
        public string Name { get; set; }
        public string Description { get; set; } 
        public DateTime IssueDate { get; set; } 
    }

    public class Qualification
    {
        public string Name { get; set; }
        public string TotalMonthsOfUse { get; set; } 
        public DateTime LastUsed { get; set; } 
    }

    public class Achievement
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Each flag is false when the matching element is missing or empty.
    /// </summary>
    public class Language
    {
        public string Code { get; set; } 
        public bool Read { get; set; } 
        public bool Write { get; set; } 
        public bool Speak { get; set; } 
    }

    public class Association
    {
        public string Name { get; set; }
        public string Role { get; set; }
    }

    public class Reference
    {
        public string PersonName { get; set; } 
        public string Title { get; set; }        
        public string Email { get; set; }
        public string LocationCity { get; set; } 
        public string LocationState { get; set; } 
        public string LocationCountryCode { get; set; } 
        public string Phone { get; set; }
    }

}
