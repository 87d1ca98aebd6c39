/*
 * Holds one row of a candidate search result and formats any field value as display text.
 * GetFieldValue first picks a default .NET format string from the type name when the caller gives
 * none. It then takes the TypeCode of the Type that MesaUtilsBase.GetType returns for that name,
 * parses the value with the matching extension method and formats it. When no format applies, the
 * type code is unmatched or parsing fails, it returns the value's ParseString text instead.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class CandidateSearchResultItem
    {
        
        public Guid CandidateId { get; set; }
        public bool Selected { get; set; }

        public string Name { get; set; } 
        public Decimal Score { get; set; } 
        public string Keywords { get; set; }
        public string CurrentEmployerName { get; set; }
        public Guid CurrentEmployerId { get; set; } 
        public string CurrentTitle { get; set; } 
        public Guid CurrentCleanResume { get; set; }
        public string Phone { get; set; }
        public string EmailMessage { get; set; }
        public string Email { get; set; }
        public string City { get; set; }
        public List<BasicField> AdditionalFields { get; set; }

        public string GetFieldValue(object value, string dataType, string format)
        {
            // Defaults exist only for DateTime (short date "d"), Decimal (currency "C2") and Int32
            // ("N0"). A Double or Int16 value with no caller format keeps an empty format and
            // skips typed formatting altogether.
            if (string.IsNullOrEmpty(format))
            {
                if (dataType.StringsAreEqual("DateTime"))
                {
                    format = "d";
                }
                else if (dataType.StringsAreEqual("Decimal"))
                {
                    // Example: dataType "Decimal", value 1234.5 and an empty format give "C2", so
                    // the result is 1234.5 as currency with two decimals, such as "$1,234.50"
                    // under an en-US culture.
                    format = "C2";
                }
                else if (dataType.StringsAreEqual("Int32"))
                {
                    format = "N0";
                }
            }
            
            // Typed formatting is tried only when both a format and a type name are present. Type
            // codes the switch does not list, such as String, fall through to the string fallback
            // below.
            if (!string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(dataType))
            {
                bool isValid = true;
                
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
                    // Int16 shares the integer path, so its value is parsed into an int before the
                    // format is applied.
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
            // Reached when formatting was skipped, the type code was unmatched, or the parse
            // reported isValid false.
            return value.ParseString();
        }
    }    
}
