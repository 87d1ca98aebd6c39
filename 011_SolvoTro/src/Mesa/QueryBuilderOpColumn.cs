/*
 * Defines the grid column that holds query builder operators; the grid copies its
 * QueryBuilderOpCell template into each row, and that cell picks its operator editor from the
 * field in the row's third cell.
 */
using System;
using System.Web.UI.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Mesa;

namespace Mesa
{
    public class QueryBuilderOpColumn : DataGridViewColumn
    {
        private bool _bDateSelector = true;

        /// <summary>
        /// The new cell becomes the column's template.
        /// </summary>
        public QueryBuilderOpColumn() : base(new QueryBuilderOpCell())
        {
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            // Null goes through to the base setter; any other cell must be a type that
            // QueryBuilderOpCell can be assigned to, or InvalidCastException is thrown.
            set
            {
                // Ensure that the cell used for the template is a QueryBuilderOpCell.
                if (value != null &&
                    !value.GetType().IsAssignableFrom(typeof(QueryBuilderOpCell)))
                {
                    throw new InvalidCastException("Must be a QueryBuilderOpCell");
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
        } 

    } // class
} // namespace
