using MesaUtilities;

namespace MesaUtilities
{
    public class MesaTypes : MesaTypesBase
    {
        public const int MesaItemValueSetCountries = 60;
        public const int MesaItemValueSetStates = 50;

        public const string CurrentUser = "CurrentUser";
        public const string AllUsers = "AllUsers";
        /// <summary>
        /// The padding spaces are part of the value, so comparisons and lookups must use this
        /// constant as is.
        /// </summary>
        public const string NoneText = " <none> ";

        public const int MaxSqlTextSize = 7000;

        /// ********************************
        /// CHANGE AMDB SUBTYPE STATUS CODE VALUES
        /// ********************************
        ///  Lead Sales status codes
        public const int MesaValue_7_Pending = 1;
        public const int MesaValue_7_Accept = 2;
        public const int MesaValue_7_Converted = 3;

        /// <summary>
        /// The numeric codes overlap between groups. 4 is Disqualified for the MesaValue_7 codes,
        /// Won for MesaValue_8 and Closed for MesaValue_9, so a code only has meaning alongside its
        /// group.
        /// </summary>
        public const int MesaValue_7_Disqualified = 4;

        /// ********************************
        /// CHANGE AMDB SUBTYPE STATUS CODE VALUES
        /// ********************************
        ///  Lead Opportunity status codes
        public const int MesaValue_8_Won = 4;

        public const int MesaValue_8_Lost = 5;
        public const int MesaValue_8_Disqualified = 6;

        /// ********************************
        /// CHANGE AMDB SUBTYPE STATUS CODE VALUES
        /// ********************************
        ///  Action status codes
        public const int MesaValue_9_Closed = 4;
        public const int MesaValue_9_Disqualified = 5;

        /// ********************************
        /// CHANGE OBO to AMDB SUBTYPE STATUS CODE VALUES
        /// ********************************
        ///  Lead Sales status codes
        public const string SalesStatusNew = "New";

        /// <summary>
        /// These text statuses form a separate set from the numeric codes above, and no mapping
        /// between the two is defined here.
        /// </summary>
        public const string SalesStatusWorking = "Working";
        public const string SalesStatusWon = "Won";
        public const string SalesStatusLost = "Lost";
        public const string SalesStatusConverted = "Converted";
        public const string SalesStatusForecasted = "Forecasted";
        public const string SalesStatusDisqualified = "Disqualified";

        public MesaTypes()
        {
        }
    }
}
