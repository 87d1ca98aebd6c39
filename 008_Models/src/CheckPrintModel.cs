/*
 * Prepares one check for printing. The constructor copies a CheckObjectModel and turns its date
 * into short date text, and the computed properties format the amount and the payee. The two
 * receipt methods cap how many receipt rows show, folding the rest into one summary row that
 * counts them and sums their amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;

namespace Models
{
    public class CheckPrintModel
    {

        #region  ********** PROPERTIES **********
        public Guid CheckGuid { get; set; }
        public Guid? LinkedObjectId { get; set; }
        public int? LinkedObjectType { get; set; }
        public string PaymentType { get; set; }
        public string CheckDate { get; set; }
        public string CheckNumber { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Formatted as currency under the current culture each time it is read.
        /// </summary>
        public string AmountString => Amount.ToString("C");
        public string AmountSentence { get; set; }
        public CBKeyValuePair Payee { get; set; }
        /// <summary>
        /// Null when no Payee is set.
        /// </summary>
        public string PayeeDisplay => Payee?.Value;
        public int AccountId { get; set; }
        public string AccountName { get; set; }
        public string Memo { get; set; }
        public List<CheckReceiptRow> ReceiptRows { get; set; }
        public string Address { get; set; }
        #endregion

        #region CONSTRUCTORS

        public CheckPrintModel()
        {
            LinkedObjectId = null;
            LinkedObjectType = null;
            ReceiptRows = new List<CheckReceiptRow>();
        }

        public CheckPrintModel(CheckObjectModel checkObjModel) : this()
        {
            AccountId = checkObjModel.AccountId;
            Amount = checkObjModel.Amount;
            CheckGuid = checkObjModel.CheckGuid;
            LinkedObjectId = checkObjModel.LinkedObjectId;
            LinkedObjectType = checkObjModel.LinkedObjectType;
            CheckNumber = checkObjModel.CheckNumber;
            Memo = checkObjModel.Memo;
            PaymentType = checkObjModel.PaymentType;
            Payee = checkObjModel.Payee;
            Address = checkObjModel.Address;

            // CheckDate stays null when MesaUtilsBase.ParseDate returns DateTime.MinValue;
            // otherwise it holds ToShortDateString text under the current culture.
            var datestr = MesaUtilsBase.ParseDate(checkObjModel.CheckDate);

            if (datestr != DateTime.MinValue)
            {
                CheckDate = datestr.ToShortDateString();
            }

        }
        #endregion


        /// <param name="maxRows"> max rows to include => -1 to ignore </param>
        public IEnumerable<CheckReceiptRow> EnumerateReceiptRows(int maxRows)
        {
            // A lazy iterator, so ReceiptRows is read only when the result is enumerated. Null or
            // empty rows yield nothing. A maxRows of 0 or less, or a list no longer than maxRows,
            // yields every row with no summary.
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(ReceiptRows))
            {
                var rowsToShow = ReceiptRows.Count;
                // Over the limit, one slot is kept for the summary so the output is exactly
                // maxRows rows. Example: 10 rows with maxRows 5 yield rows 0 to 3, then "6
                // additional transactions" carrying the sum of the last six amounts.
                if (maxRows > 0 && rowsToShow > maxRows) rowsToShow = maxRows - 1;

                for (var cnt = 0; cnt < rowsToShow; cnt++)
                {
                    yield return ReceiptRows[cnt];
                }

                var delta = ReceiptRows.Count - rowsToShow;
                if (delta > 0)
                {
                    // Amounts that fail to parse count as 0 in the sum, which is formatted with
                    // two decimals under the current culture.
                    var amountSum = ReceiptRows.Skip(rowsToShow).Sum(r => MesaUtilsBase.ParseDecimal(r.Amount, 0m));
                    var toOrFrom = "transactions";
                    if (delta == 1) { toOrFrom = "transaction"; }
                    var moreRow = new CheckReceiptRow
                    {
                        Description = $@"{delta:N0} additional {toOrFrom}",
                        Amount = amountSum.ToString("N2")
                    };

                    yield return moreRow;
                }
            }
            yield break;
        }



        /// <summary>
        /// Counts the rows after the first maxRows, so 10 rows with maxRows 5 give "5 additional
        /// transactions" with those five amounts summed. Returns null when maxRows is 0 or less,
        /// ReceiptRows is null, or there are no more than maxRows rows.
        /// </summary>
        public CheckReceiptRow GetSummaryRow(int maxRows)
        {
            if (maxRows > 0 && ReceiptRows != null && ReceiptRows.Count > maxRows)
            {

                var delta = ReceiptRows.Count - maxRows;
                var amountSum = ReceiptRows.Skip(maxRows).Sum(x => MesaUtilsBase.ParseDecimal(x.Amount, 0m));
                var transOrTrans = "transactions";
                if (delta == 1) { transOrTrans = "transaction"; }
                var moreRow = new CheckReceiptRow
                {
                    Description = $"{delta:N0} additional {transOrTrans}",
                    Amount = amountSum.ToString("N2")
                };

                return moreRow;
            }

            return null;
        }
    }

}
