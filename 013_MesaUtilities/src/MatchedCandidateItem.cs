/*
 * Holds one candidate-to-job match row and formats any field value as display text. The row
 * carries status, submitter, score, current employment, last comment and interview date.
 * GetFieldValue takes the same steps as the search-result item: it defaults a format from the type
 * name, takes the TypeCode of the Type from MesaUtilsBase.GetType, parses with the matching
 * extension and formats. Otherwise it falls back to ParseString. Unlike that item, it makes each
 * typed step depend on a non-null value.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class MatchedCandidateItem
    {
        public Guid MatchedCandidateId { get; set; }
        public string Status { get; set; }
        public string SubmittedByName { get; set; }
        public Guid SubmittedById { get; set; } 
        public Guid CandidateId { get; set; } 
        public string CandidateName { get; set; } 
        public Guid JobId { get; set; }
        public string JobName { get; set; }
        public bool Selected { get; set; } 
        public decimal Score { get; set; } 
        public string Keywords { get; set; } 
        public string CurrentEmployerName { get; set; } 
        public Guid CurrentEmployerId { get; set; } 
        public string CurrentTitle { get; set; } 
        public Guid CurrentCleanResumeId { get; set; } 
        public string LastComment { get; set; } 
        public string InterviewDate { get; set; }
        public string CandidateCity { get; set; }
        public List<BasicField> AdditionalFields { get; set; }
        public string GetFieldValue(object value, string dataType, string format)
        {
            // A null value skips both the default-format step and the typed formatting, so it goes
            // straight to value.ParseString(). Otherwise the defaults are "d" for DateTime, "C2"
            // for Decimal and "N0" for Int32.
            if (value != null && string.IsNullOrEmpty(format))
            {
                if (dataType.StringsAreEqual("DateTime"))
                {
                    format = "d";
                }
                else if (dataType.StringsAreEqual("Decimal"))
                {
                    format = "C2";
                }
                else if (dataType.StringsAreEqual("Int32"))
                {
                    // Example: dataType "Int32", value "1500" and an empty format give "N0". If
                    // ParseInteger accepts the value, the result is 1500 with group separators and
                    // no decimals, such as "1,500" under en-US.
                    format = "N0";
                }
            }
            
            if (value != null && !string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(dataType))
            {
                bool isValid = true;
                // Double and Int16 get no default format, so they reach their cases only with a
                // format supplied by the caller.
                var tc = Type.GetTypeCode(MesaUtilsBase.GetType(dataType));
                switch (tc)
                {
                    case TypeCode.DateTime:
                        {
                            DateTime? date = value.ParseDate(ref isValid);
                            if (isValid)
                            {
                                return date.Value.ToString(format);
                            }
                            break;
                        }
                    case TypeCode.Decimal:
                        {
                            decimal number = value.ParseDecimal(out isValid);
                            if (isValid)
                            {
                                return number.ToString(format);
                            }
                            break;
                        }
                    case TypeCode.Double:
                        {
                            double number = value.ParseDouble(out isValid);
                            if (isValid)
                            {
                                return number.ToString(format);
                            }
                            break;
                        }
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                        {
                            int number = value.ParseInteger(ref isValid);
                            if (isValid)
                            {
                                return number.ToString(format);
                            }
                            break;
                        }
                }
            }

            // Reached on a null value, a missing format or type name, an unmatched type code, or a
            // parse that sets isValid to false.
            return value.ParseString();
        }
    }
}
