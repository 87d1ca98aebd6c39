/*
 * Defines the grid column that holds query builder values; the grid copies its
 * QueryBuilderValueCell template into each row, and that cell loads the row's QueryBuilderValue
 * into its editing control.
 */
using System;
using System.Web.UI.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Mesa;

namespace Mesa
{
    public class QueryBuilderValueColumn : DataGridViewColumn
    {
        private bool _bDateSelector = true;

        /// <summary>
        /// The new cell becomes the template, so each row's cell starts with its "d" short-date
        /// format.
        /// </summary>
        public QueryBuilderValueColumn() : base(new QueryBuilderValueCell())
        {
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            // Null is let through; any other cell must be a type that QueryBuilderValueCell can be
            // assigned to, else InvalidCastException is thrown.
            set
            {
                // Ensure that the cell used for the template is a QueryBuilderValueCell.
                if (value != null &&
                    !value.GetType().IsAssignableFrom(typeof(QueryBuilderValueCell)))
                {
                    throw new InvalidCastException("Must be a QueryBuilderValueCell");
                }
                base.CellTemplate = value;
            }
        }

        public virtual bool DateSelector
        {
            get
            {
                return _bDateSelector;
            }
            set
            {
                _bDateSelector = value;
            }
        } // DateSelector

    } // class
} // namespace
