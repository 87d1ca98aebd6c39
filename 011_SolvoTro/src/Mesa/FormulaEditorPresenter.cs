/*
 * Converts between the formula editor's display text and a stored FormulaModel. LoadFormula reads
 * the model through MesaApiUi, or makes an empty one, and records its formula text for IsDirty.
 * Reading FormulaModel rebuilds the model from View: each <<...>> placeholder in View.Formula
 * becomes [A0], [A1] and so on, and each entry of View.Fields becomes an argument with the same
 * zero-based ordinal. A field id is a comma-separated list of "objectType:itemType" pairs, written
 * by GetFieldId and parsed by BuildFormulaFieldChain. Display names come from schema lookups
 * through the shared static request manager and the static aggregate format table.
 */
using FindObject;
using MesaApi;
using Infragistics.Win.UltraWinListView;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using Domain;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Presenter for the formula editor views.
    /// </summary>
    public class FormulaEditorPresenter
    {
        /// <summary>
        /// Aggregate codes stored in FormulaArgumentModel.Aggregate and matched against
        /// _aggregateFormats; an Aggregate of -1 means the argument is a plain field with no
        /// rollup.
        /// </summary>
        public static int AVERAGE = 0;
        public static int COUNT = 1;
        public static int MIN = 2;
        public static int MAX = 3;
        public static int SUM = 4;
        /// <summary>
        /// Static and shared by every presenter; GetFieldName and GetRollupFieldName use it for
        /// schema lookups, so they need no instance.
        /// </summary>
        private static CBRestRequestManager _requestManager = OutlookRequestManager.Instance;
        private static List<AggreateFormat> _aggregateFormats;
        private MesaApiUi _mesaApiUi;
        /// <summary>
        /// Set only by LoadFormula; IsDirty needs LoadFormula to have run first, or this is still
        /// null.
        /// </summary>
        private string _orgFormulaText;
        /// <summary>
        /// Cursor for GetFirstArgument and GetNextArgument over _model.Arguments.
        /// </summary>
        private int _argIndex = 0;
        private FormulaModel _model = new FormulaModel();

        #region Constructors

        public FormulaEditorPresenter( MesaApiUi mesaApiUi, int objectType, int itemType )
        {
            // objectType must be positive, while itemType may be zero or less, which LoadFormula
            // treats as a new formula with nothing stored to read.
            if (objectType <= 0)
            {
                throw new ArgumentOutOfRangeException("objectType", objectType, "Invalid formula object type specified.");
            }
            this._mesaApiUi = mesaApiUi;
            this.ObjectType = objectType;
            this.ItemType = itemType;
        }

        #endregion

        #region Methods

        public FormulaModel FormulaModel
        {
            // Reading this has side effects: it overwrites Formula and Arguments from View each
            // time, so View must be set and hold the current editor state.
            get
            {
                this.GetFormula();
                this.GetFormulaArguments();
                return this._model;
            }
            set
            {
                this._model = value;
            }
        }

        public string FormulaText
        {
            // Returns the model as it stands and does not rebuild from View; edits in the view
            // show here only after FormulaModel has been read.
            get
            {
                return this._model.Formula;


            }
        }


        public bool IsDirty()
        {

            // Ordinal string comparison of the loaded text with the current model text; any
            // difference, even whitespace, counts as dirty.
            return this._orgFormulaText.CompareTo(this.FormulaText) != 0;
        }

        public FormulaArgumentModel GetFirstArgument()
        {
            this._argIndex = 0;
            // Resets the cursor; GetNextArgument then steps forward one at a time and yields null
            // once past the last argument.
            return this.GetCurrentArgument();
        }
        public FormulaArgumentModel GetNextArgument()
        {
            this._argIndex = this._argIndex + 1;
            return this.GetCurrentArgument();
        }


        private FormulaArgumentModel GetCurrentArgument()
        {
            // Returns null both when no arguments were built and when the cursor has passed the
            // end, so callers can loop until null.
            if(this._model.Arguments != null && this._argIndex < this._model.Arguments.Count)
            {
                return this._model.Arguments[this._argIndex];
            }
            return null;
        }

        public static string GetFieldId(FormulaArgumentModel argument)
        {
            StringBuilder fieldId = new StringBuilder();

            // Example: a chain of (5,12) then (3,7) gives "5:12,3:7", the same format
            // BuildFormulaFieldChain splits apart again.
            for (int i = 0; i < argument.FieldChain.Count; i++)
            {
                FormulaFieldChainModel chain = argument.FieldChain[i];
                if (fieldId.Length > 0)
                {
                    fieldId.Append(",");
                }
                fieldId.AppendFormat("{0}:{1}",chain.ObjectType, chain.ItemType);

            }

            return fieldId.ToString();
        }



        public static string GetFieldName(MesaApiUi mesaApiUi, FormulaArgumentModel argument)
        {
            string fieldName = string.Empty;
            // An empty chain gives an empty name without any schema lookup.
            if (argument.FieldChain.Count < 1)
            {
                return fieldName;
            }
            string parentFieldLabel = string.Empty;
            // The first chain entry is the field itself; if the schema has no item for it the
            // label stays "Error!".
            string aggregateFieldName = "Error!";
            int objectType = argument.FieldChain[0].ObjectType;
            SchemaItem item = _requestManager.ItemGet(objectType, argument.FieldChain[0].ItemType);
            if (item != null)
            {
                aggregateFieldName = item.Label;
            }

            // A second chain entry is the linked parent; its object type replaces the first one,
            // so rollup names are built from the parent object.
            if (argument.FieldChain.Count > 1)
            {
                objectType = argument.FieldChain[1].ObjectType;
                item = _requestManager.ItemGet(argument.FieldChain[1].ObjectType, argument.FieldChain[1].ItemType);
                if (item != null)
                {
                    parentFieldLabel = item.Label;
                }
            }





            // Example with no aggregate: parent label "Account" and field label "Total" give
            // "Account.Total"; with no parent the field label alone is used.
            if (argument.Aggregate != -1)
            {
                fieldName = GetRollupFieldName(mesaApiUi, objectType, aggregateFieldName, argument.Aggregate, parentFieldLabel);
            }
            else
            {
                if (parentFieldLabel.Length > 0)
                {
                    fieldName = string.Format("{0}.{1}",parentFieldLabel, aggregateFieldName);
                }
                else
                {
                    fieldName = aggregateFieldName;
                }
            }

            return fieldName;
        }




        public static string GetRollupFieldName( MesaApiUi mesaApiUi, int linkedObjectType, string aggregateFieldName, int aggregate, string parentFieldLabel)
        {
            string fieldName = string.Empty;
            string parentName = string.Empty;
            // Only the first returned object's singular name is used.
            SchemaObject[] objectData = _requestManager.GetObjectTypeList(false, linkedObjectType);

            // parentName is "SingularName.ParentLabel" when there is a parent label, otherwise
            // just the singular name.
            if (!string.IsNullOrEmpty(parentFieldLabel))
            {
                parentName = string.Format("{0}.{1}", objectData[0].SingularName, parentFieldLabel);
            }
            else
            {
                parentName = objectData[0].SingularName;
            }

            // Each aggregate code appears once in the table, so at most one format matches; an
            // unknown code leaves the name empty.
            foreach(AggreateFormat formatter in _aggregateFormats)
            {
                if (formatter.Aggregate == aggregate)
                {
                    // COUNT's format has only one placeholder and names the object alone, e.g.
                    // "COUNT(Order)", while the others give e.g. "SUM(Order.Amount)".
                    if (aggregate == COUNT)
                    {
                        fieldName = string.Format(formatter.Format, parentName);
                    }
                    else
                    {
                        fieldName = string.Format(formatter.Format, parentName, aggregateFieldName);
                    }
                }
            }

            string results = fieldName;
            return results;
        }

        public int ObjectType { get; set; }
        public int ItemType { get; set; }
        /// <summary>
        /// Must be assigned before LoadFormula or FormulaModel is used, since both go through it.
        /// </summary>
        public IFormulaEditorView View { get; set; }
        public MesaApiUi MesaApiUi { get { return this._mesaApiUi; } }

        public int BlankHandling
        {
            get 
            {
                return this._model.BlankHandling;
            }
            set
            {

                this._model.BlankHandling = value;
            }
        }
        #endregion

        public string ValidateExpression(string expression)
        {
            // The lazy match keeps adjacent placeholders apart, so "<<a>> / <<b>>" becomes "1 / 1"
            // instead of one long match.
            Regex regex = new Regex("<<(.*?)>>");
            expression = regex.Replace(expression, "1");
            
            string retVal = string.Empty;


            // An empty result means the expression evaluated to a number; otherwise it is the
            // error message from Evaluate.
            retVal = Evaluate(expression);

            return retVal;
          
        }


        public void LoadFormula()
        {
            try
            {
                // Only a positive ItemType points at a stored formula; otherwise, or if the read
                // returns null, a blank model for this object and item type is used.
                if (this.ItemType > 0)
                {
                    this._model = this.MesaApiUi.ReadFormula(this.ObjectType, this.ItemType);

                }
                if (this._model == null)
                {
                    this._model = new FormulaModel { ObjectType = this.ObjectType, ItemType = this.ItemType };
                }

                // Recorded before the view loads so IsDirty measures changes from this point.
                this._orgFormulaText = this.FormulaText;
                this.View.LoadView();
            } catch(Exception ex)
            {
                // Failures are handled and shown in the view instead of propagating to the caller.
                CustomExceptionHandler.HandleException(ex);
                this.View.DisplayError( ex );
            }
        }

        public Guid Save()
        {
            Guid applicableFor;
            // Going through the FormulaModel property rebuilds formula and arguments from the view
            // right before saving; the service returns a Guid through the out parameter.
            this._mesaApiUi.FormulaSave(this.FormulaModel, out applicableFor);
            return applicableFor;
        }

        private void GetFormula( )
        {
            string expression = this.View.Formula;

            // Null and empty view text both store an empty formula.
            if( string.IsNullOrEmpty(expression) )
            {
                _model.Formula = string.Empty;
            }
            else
            {
                Regex regex = new Regex("<<(.*?)>>");
                // Replaces only the first remaining placeholder each pass and stops when a pass
                // changes nothing. Example: "<<x>> + <<y>>" becomes "[A0] + <<y>>", then "[A0] +
                // [A1]", and the next pass leaves it unchanged.
                string newExpression = regex.Replace(expression, "[A0]", 1);
                int argCount = 1;
                while( newExpression.CompareTo(expression) != 0 )
                {
                    expression = newExpression;
                    string matrix = string.Format("[A{0}]", argCount);
                    newExpression = regex.Replace(expression, matrix, 1);
                    argCount++;
                }


                _model.Formula = newExpression;
            }


        }

        private void GetFormulaArguments()
        {
            // Always a fresh list, so arguments removed in the view disappear from the model.
            this._model.Arguments = new List<FormulaArgumentModel>();
            for( int i = 0; i < this.View.Fields.Count; i++)
            {
                FormulaField tmpFormula = this.View.Fields[i];
              

                // The ordinal is the field's position in View.Fields, which lines up with the [An]
                // numbering only if the fields are kept in placeholder order.
                FormulaArgumentModel argument = new FormulaArgumentModel
                                    {
                                        Ordinal = i,
                                        Aggregate = tmpFormula.Aggregate, 
                                        FieldChain = BuildFormulaFieldChain(tmpFormula.FieldId),
                                        StoredQueryId = tmpFormula.StoredQueryId
                                    };
                this._model.Arguments.Add(argument);

            }
            
        }

        private List<FormulaFieldChainModel> BuildFormulaFieldChain(string fieldId)
        {
            List<FormulaFieldChainModel> chain = new List<FormulaFieldChainModel>();
            // An empty id splits to one empty segment with no colon, giving an empty chain.
            string[] fields = fieldId.Split(',');
            for(int i=0; i<fields.Length; i++)
            {
                string field = fields[i];
                string[] keys = field.Split(':');
                // Segments without exactly one colon are skipped, but Position keeps the segment
                // index, so positions can then have gaps.
                if (keys.Length == 2)
                {
                    // Parts that are not integers become -1 instead of throwing.
                    int objectType = MesaUtilsBase.ParseInteger(keys[0], -1);
                    int itemType = MesaUtilsBase.ParseInteger(keys[1], -1);
                    FormulaFieldChainModel chainItem = new FormulaFieldChainModel
                                                           {
                                                               Position = i,
                                                               ObjectType = objectType,
                                                               ItemType = itemType
                                                           };

                    chain.Add(chainItem);
                }
            }

            return chain;

        }

        public void LoadFields(IFormulaEditorFieldsView view)
        {
            List<Field> fields = new List<Field>();
            // Fields come from the formula's own object type and are filtered before the view
            // receives them.
            FindObject.FindObject fieldObject = new FindObject.FindObject(this.ObjectType, _mesaApiUi);
            foreach(Field field in fieldObject.Fields)
            {
                if (!this.IsFieldAllowed(field))
                {
                    continue;
                }
                fields.Add(field);
                
            }

            view.LoadFields(fields);
        }

        public void LoadOperators(IFormulaEditorOperatorsView view)
        {
            // A fixed list of six operators: both parentheses and the four arithmetic operators.
            List<FormulaOperator> operators = new List<FormulaOperator>
                                                  {
                                                      new FormulaOperator {Description = "( Open parenthesis", Symbol = "("},
                                                      new FormulaOperator {Description = ") Close parenthesis", Symbol = ")"},
                                                      new FormulaOperator {Description = "+ Add", Symbol = "+"},
                                                      new FormulaOperator {Description = "- Substract", Symbol = "-"},
                                                      new FormulaOperator {Description = "* Multiply", Symbol = "*"},
                                                      new FormulaOperator {Description = "/ Divide", Symbol = "/"},
                                                  };
            view.LoadOperators(operators);
        }

        public static string Evaluate(string expression)
        {
            string result = string.Empty;
            try
            {
                DataTable table = new DataTable();
                // The expression becomes a computed string column, so the DataTable engine
                // evaluates it when the row value is read.
                table.Columns.Add("myExpression", string.Empty.GetType(), expression);
                DataRow dataRow = table.NewRow();
                table.Rows.Add(dataRow);
                // We use the Double.Parse() to validate whether the
                // result of our evaluation is a valid number.
#pragma warning disable 219
                Double.Parse((string)dataRow["myExpression"]);
#pragma warning restore 219
            }
            catch (Exception e)
            {
                // A malformed expression, a non-numeric result or a failed conversion all land
                // here, and the message becomes the result.
                result = e.Message;
            }

            return result;
        }

        #region Private Helpers

        private bool IsFieldAllowed(Field field)
        {
            // Link, handle, image and attachment items are refused before the numeric check.
            if (field.ItemType == (int)SchemaItem.ItemTypes.QueryLink ||
                field.ItemType == (int)SchemaItem.ItemTypes.DocHandle ||
                field.ItemType == (int)SchemaItem.ItemTypes.TextureHandle ||
                field.ItemType == (int) SchemaItem.ItemTypes.Image ||
                field.ItemType == (int) SchemaItem.ItemTypes.Attachment)
            {
                return false;
            }

            if (!field.IsNumeric())
            {
                return false;
            }

            // The field the formula itself belongs to is never offered, so a formula cannot refer
            // to its own item.
            if(field.ObjectType == this.ObjectType && field.ItemType == this.ItemType)
            {
                return false;
            }

            // A field with no chain is a direct field of the object and is allowed.
            if (field.Chain.Length == 0)
            {
                return true;
            }

            string[] chains = field.Chain.Split(',');
            foreach (string chain in chains)
            {
                // Any chain segment starting with "[" rules the field out.
                if (chain.StartsWith("["))
                {
                    return false;
                }
            }


            return true;
        }
        #endregion


        public void ValidateFormula()
        {
            this._model.Formula = "( {1} + {2} ) * 3 + 4 * 5";
            double testResult;
            FormulaParser parser = new FormulaParser(this._model);

            string testParser = parser.Validate(out testResult);

            this._model.Formula = "( ( ( {1} + {2} ) ) ) * 3 + 4 * 5";
            parser = new FormulaParser(this._model);

            testParser = parser.Validate(out testResult);

            this._model.Formula = "( ( ( {1} + {2} ) ) ) * ( 3 + 4 ) * 5";
            parser = new FormulaParser(this._model);

            testParser = parser.Validate(out testResult);

            this._model.Formula = "( 10 ) + ( 10 )";
            parser = new FormulaParser(this._model);

            testParser = parser.Validate(out testResult);

        }

        public void Text()
        {
        }
        #region Aggregates

        /// <summary>
        /// One row of the rollup name table: an aggregate code and the format string
        /// GetRollupFieldName fills in.
        /// </summary>
        private class AggreateFormat
        {
            public int Aggregate { get; set; }
            public string Format { get; set; }
        }
        #endregion

        /// <summary>
        /// Runs once per process; the static _requestManager initializer runs before this body, so
        /// both are ready before any static name method is called.
        /// </summary>
        static FormulaEditorPresenter()
        {
            _aggregateFormats = new List<AggreateFormat>
                                {
                                    new AggreateFormat() {Aggregate = AVERAGE, Format = "AVG({0}.{1})"},
                                    new AggreateFormat() {Aggregate = COUNT, Format = "COUNT({0})"},
                                    new AggreateFormat() {Aggregate = MAX, Format = "MAX({0}.{1})"},
                                    new AggreateFormat() {Aggregate = MIN, Format = "MIN({0}.{1})"},
                                    new AggreateFormat() {Aggregate = SUM, Format = "SUM({0}.{1})"},
                                };
        }
    }
}
