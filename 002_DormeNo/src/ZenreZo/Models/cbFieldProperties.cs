/*
 * Holds one merge field's settings: name, ID, whether only the last characters are shown and how
 * many, and a format. The constructors force the count to 0 when ShowLastChars is false. The
 * string constructor and setFieldProperties parse text shaped like MERGEFIELD "Name"
 * "ID|flag|count|format". getFieldProperties writes the quoted part back in that same shape.
 */
using System;
using System.Linq;
using System.Text;

namespace ZenreZo.Models
{
    public class cbFieldProperties
    {
        public string Name
        {
            get;
            set;
        }
        public string ID
        {
            get;
            set;
        }
        public bool ShowLastChars
        {
            get;
            set;
        }
        public int ShowLastCharsCount
        {
            get;
            set;
        }
        public string Format
        {
            get;
            set;
        }

        public cbFieldProperties()
        {
            Name = "";
            ID = "";
            ShowLastChars = false;
            ShowLastCharsCount = 0;
            Format = "";
        }

        public cbFieldProperties(string name, string id)
        {
            Name = name;
            ID = id;
            ShowLastChars = false;
            ShowLastCharsCount = 0;
            Format = "";
        }

        public cbFieldProperties(string name, string id, bool showlastchars, int showlastcharscount)
        {
            Name = name;
            ID = id;
            ShowLastChars = showlastchars;
            // A count is kept only when the flag is set, so (name, id, false, 7) stores 0.
            ShowLastCharsCount = showlastchars ? showlastcharscount : 0;
            Format = "";
        }

        public cbFieldProperties(string name, string id, bool showlastchars, int showlastcharscount, string format)
        {
            Name = name;
            ID = id;
            ShowLastChars = showlastchars;
            ShowLastCharsCount = showlastchars ? showlastcharscount : 0;
            Format = format;
        }

        public cbFieldProperties(string fieldText)
        {
            // Removing the keyword, trimming and stripping the outer quotes leaves Name"
            // "ID|1|5|fmt. Splitting on quotes gives [Name, " ", ID|1|5|fmt], so the settings sit
            // at index 2. Too few quotes or pipe parts throw IndexOutOfRangeException.
            string[] fieldTextArray = fieldText.Replace("MERGEFIELD", "").Trim().Trim('"').Split('"');
            Name = fieldTextArray[0];
            string[] fieldParts = fieldTextArray[2].Split('|');
            ID = fieldParts[0];
            // Any flag other than "0" means true, and then a non-numeric count throws
            // FormatException.
            ShowLastChars = fieldParts[1] == "0" ? false : true;
            ShowLastCharsCount = fieldParts[1] == "0" ? 0 : Int32.Parse(fieldParts[2]);
            Format = fieldParts[3];
        }

        /// <summary>
        /// Parses the same way as the string constructor, but overwrites every property of an
        /// existing instance.
        /// </summary>
        public void setFieldProperties(string fieldText)
        {
            string[] fieldTextArray = fieldText.Replace("MERGEFIELD", "").Trim().Trim('"').Split('"');
            Name = fieldTextArray[0];
            string[] fieldParts = fieldTextArray[2].Split('|');
            ID = fieldParts[0];
            ShowLastChars = fieldParts[1] == "0" ? false : true;
            ShowLastCharsCount = fieldParts[1] == "0" ? 0 : Int32.Parse(fieldParts[2]);
            Format = fieldParts[3];
        }

        public string getFieldProperties()
        {
            StringBuilder sb = new StringBuilder();
            //result : "Date" "257_date|1|5|dd mm M yyyy"

            sb.Append("\"");
            sb.Append(Name);
            sb.Append("\"");

            sb.Append(" ");

            sb.Append("\"");
            sb.Append(ID);

            sb.Append("|");
            sb.Append(ShowLastChars ? "1" : "0");

            sb.Append("|");
            // Writes "0" whenever the flag is off, so the output parses back to the same values.
            // With no MERGEFIELD prefix, the Replace step finds nothing and parsing still works.
            sb.Append(ShowLastChars ? ShowLastCharsCount.ToString() : "0");

            sb.Append("|");
            sb.Append(Format);

            sb.Append("\"");

            return sb.ToString();
        }
    }
}
