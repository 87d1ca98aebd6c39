using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using MesaUtilities;
using Mesa;

namespace FindObject
{
	/// <summary>
	/// Used to convert criteria and filters into proper argument format for findobject call.
	/// </summary>
	public class FindObjectWorker
	{
		/// <summary>
		/// Builds the arguments list for findobject call to server.
		/// </summary>
		/// <param name="objectType"></param>
		/// <param name="conditions"></param>
		/// <returns></returns>
		public static string BuildArgumentList(int objectType, List<Condition> conditions)
		{
			return BuildArgumentList(objectType, conditions, null);
		}

		/// <summary>
		/// Builds the arguments list for findobject call to server.  A user's timezone may optionally be provided
		/// and is passed on to each condition when building up arguments.
		/// </summary>
		/// <param name="objectType"></param>
		/// <param name="conditions"></param>
		/// <param name="userTimeZone"></param>
		/// <returns></returns>
		public static string BuildArgumentList(int objectType, List<Condition> conditions, TimeZone userTimeZone)
		{
			StringBuilder builder = new StringBuilder();
			if (conditions != null && conditions.Count > 0)
			{
				// The object type is written only when there is at least one condition, so an
				// empty or null list yields an empty string rather than a bare type.
				builder.AppendFormat("{0}", objectType);

				//press on...there are conditions                
				ExprEvalOperator curOperator;

				//  values list
				Queue<string> valuesQueue = new Queue<string>();

				//  operator stack
				Stack<ExprEvalOperator> operatorStack = new Stack<ExprEvalOperator>();

				//  loop through conditions to build queues/stacks
				int index = 0;

				// Conditions are turned into postfix order with a shunting-yard pass: values go
				// straight to the queue, And/Or operators wait on the stack until precedence or a
				// closing group releases them. Example: A, Or B, And C gives A;B;C;And;Or when And
				// ranks above Or.
				foreach (Condition condition in conditions)
				{
					//determine nested operator
					curOperator = condition.NarrowResults ? ExprEvalOperator.And : ExprEvalOperator.Or;

					//  check to see if additional operators need processing
					if (index > 0)
					{
						//  peek to check precedence
						if (operatorStack.Count > 0)
						{
							//  check precedence                  
							ExprEvalOperator topOperator = operatorStack.Peek();
							//  if precendence is higher or equal to new operator, pop operators off stack and add to end of queue
							while (topOperator.ComparePrecedence(curOperator) > 0)
							{

								//  we reached open paran so stop unwinding
								if (topOperator == ExprEvalOperator.OpenParenthesis)
									break;

								// Unwinding stops at an open parenthesis so operators inside a
								// group are never released by a condition that follows it outside
								// the group.
								ExprEvalOperator tmpOperator = operatorStack.Pop();
								valuesQueue.Enqueue(tmpOperator.ToString());

								//  peek at next operator if there is one
								if (operatorStack.Count > 0)
									topOperator = operatorStack.Peek();
								else
									break;
							}

						}

						//  push onto the stack
						operatorStack.Push(curOperator);

					}

					//queue the values
					valuesQueue.Enqueue(condition.ToArgs(userTimeZone));

					// Groups open after the condition's own value is queued, so the parenthesis
					// binds the operator of the next condition, not this one.
					for (int i = 0; i < condition.OpenedGroups; i++)
						operatorStack.Push(ExprEvalOperator.OpenParenthesis);

					string errMsg = string.Empty;
					// Each closed group pops operators back to its matching open parenthesis and
					// discards that parenthesis; running out of stack first means more groups were
					// closed than opened.
					for (int i = 0; i < condition.ClosedGroups; i++)
					{
						//  pop next operator
						if (operatorStack.Count == 0)
						{
							errMsg = string.Format("Mismatched number of opened/closed parenthesis.{0}{0}{1}", Environment.NewLine, condition.ToArgs(userTimeZone));
							CustomExceptionHandler.HandleException(errMsg);
							// On a mismatch the error is reported and an empty string is returned
							// instead of a partial argument list.
							return string.Empty;
						}

						curOperator = operatorStack.Pop();
						while (curOperator != ExprEvalOperator.OpenParenthesis)
						{
							//  record in outputFullList
							valuesQueue.Enqueue(curOperator.ToString());
							if (operatorStack.Count == 0)
							{
								errMsg = string.Format("Mismatched number of opened/closed parenthesis.{0}{0}{1}", Environment.NewLine, condition.ToArgs(userTimeZone));
								CustomExceptionHandler.HandleException(errMsg);
								return string.Empty;
							}

							//  pop next operator
							curOperator = operatorStack.Pop();
						}
					}

					//  record next condition
					index++;
				}

				//  unwind remaing operators
				while (operatorStack.Count > 0)
				{
					//  retrieve next operator
					curOperator = operatorStack.Pop();
					// Any open parenthesis left over from unclosed groups is also written out here
					// as its name.
					valuesQueue.Enqueue(curOperator.ToString());
				}

				//  create full list          
				while (valuesQueue.Count > 0)
				{
					// The type written above already makes the builder non-empty, so every queued
					// item gets a leading separator.
					if (builder.Length > 0) builder.Append(";");
					builder.Append(valuesQueue.Dequeue());
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Builds the complete filter list for findobject call to server.
		/// </summary>
		/// <param name="findInactiveFilter"></param>
		/// <param name="classFilter"></param>
		/// <returns></returns>
		public static string BuildFilterList(int findInactiveFilter, string classFilter)
		{
			// -1 for the owner means no owner clause, and null date filters add nothing.
			return BuildFilterList(findInactiveFilter, classFilter, -1, null, null);
		}

		/// <summary>
		/// Build the complete filter list for findobject call to server.
		/// </summary>
		/// <param name="findInactiveFilter"></param>
		/// <param name="classFilter"></param>
		/// <returns></returns>
		public static string BuildFilterList(ActiveObjects findInactiveFilter, string classFilter)
		{
			return BuildFilterList((int)findInactiveFilter, classFilter, -1, null, null);
		}

		/// <summary>
		/// Builds the complete filter list for findobject call to server.
		/// </summary>
		/// <param name="findInactiveFilter"></param>
		/// <param name="classFilter"></param>
		/// <param name="ownerFilter"></param>
		/// <param name="creationDate"></param>
		/// <param name="modificationDate"></param>
		/// <returns></returns>
		public static string BuildFilterList(ActiveObjects findInactiveFilter, string classFilter, int ownerFilter, DateRangeFilter creationDate, DateRangeFilter modificationDate)
		{
			return BuildFilterList((int)findInactiveFilter, classFilter, ownerFilter, creationDate, modificationDate); ;
		}

		/// <summary>
		/// Builds the complete filter list for findobject call to server.
		/// </summary>
		/// <param name="findInactiveFilter"></param>
		/// <param name="classFilter"></param>
		/// <param name="ownerFilter"></param>
		/// <param name="creationDate"></param>
		/// <param name="modificationDate"></param>
		/// <returns></returns>
		public static string BuildFilterList(int findInactiveFilter, string classFilter, int ownerFilter, DateRangeFilter creationDate, DateRangeFilter modificationDate)
		{
			StringBuilder builder = new StringBuilder();

			// Each part returns an empty string when it does not apply; only non-empty parts are
			// joined, in this fixed order, with ';'.
			string activeFilterString = BuildFilterListActiveStatus(findInactiveFilter);
			string classFilterString = BuildFilterListClasses(classFilter);
			string ownerFilterString = BuildFilterListOwner(ownerFilter);
			string creationDateFilterString = BuildFilterListCreation(creationDate);
			string modDateFilterString = BuildFilterListModification(modificationDate);

			if (!string.IsNullOrEmpty(activeFilterString))
			{
				if (builder.Length > 0) builder.Append(";");
				builder.Append(activeFilterString);
			}

			if (!string.IsNullOrEmpty(classFilterString))
			{
				if (builder.Length > 0) builder.Append(";");
				builder.Append(classFilterString);
			}

			if (!string.IsNullOrEmpty(ownerFilterString))
			{
				if (builder.Length > 0) builder.Append(";");
				builder.Append(ownerFilterString);
			}

			if (!string.IsNullOrEmpty(creationDateFilterString))
			{
				if (builder.Length > 0) builder.Append(";");
				builder.Append(creationDateFilterString);
			}

			if (!string.IsNullOrEmpty(modDateFilterString))
			{
				if (builder.Length > 0) builder.Append(";");
				builder.Append(modDateFilterString);
			}

			return builder.ToString();
		}

		/// <summary>
		/// Builds the active/inactive argument to use in findobject method call.
		/// </summary>
		/// <param name="findInactiveFilter"></param>
		/// <returns></returns>
		public static string BuildFilterListActiveStatus(ActiveObjects findInactiveFilter)
		{
			return BuildFilterListActiveStatus((int)findInactiveFilter);
		}

		/// <summary>
		/// Builds the active/inactive argument to use in findobject method call.
		/// </summary>
		/// <param name="findInactiveFilter"></param>
		/// <returns></returns>
		public static string BuildFilterListActiveStatus(int findInactiveFilter)
		{
			string activeString = string.Empty;

			// Values other than Active and Inactive produce no clause, so both active and inactive
			// objects match.
			switch ((ActiveObjects)findInactiveFilter)
			{

				case ActiveObjects.Active:

					activeString = string.Format("{0},6,0", (int)ObjectField.Status);

					break;

				case ActiveObjects.Inactive:
					activeString = string.Format("{0},0,1", (int)ObjectField.Status);

					break;

				default:

					//no where clause
					break;

			}

			return activeString;
		}

		/// <summary>
		/// Build the class filter clause for the findobject server method.
		/// </summary>
		/// <param name="classFilter"></param>
		/// <returns></returns>
		public static string BuildFilterListClasses(string classFilter)
		{
			if (!string.IsNullOrEmpty(classFilter))
			{
				// The class text is trimmed and encoded before it goes into the comma-separated
				// clause.
				return string.Format("{0},12,{1}", (int)ObjectField.Class, Condition.EncodeSpecialChars(classFilter.Trim()));
			}

			return string.Empty;
		}

		/// <summary>
		/// Build the ownership filter clause for the findobject server method.  If -1 is specified then no clause is returned (e.g. all).
		/// </summary>
		/// <param name="ownerFilter"></param>
		/// <returns></returns>
		public static string BuildFilterListOwner(int ownerFilter)
		{
			// Any negative owner, not just -1, means no ownership clause.
			if (ownerFilter >= 0)
			{
				return string.Format("{0},0,{1}", (int)ObjectField.Owner, ownerFilter);
			}

			return string.Empty;
		}

		/// <summary>
		/// Build the creation date filter for the findobject server method.
		/// </summary>
		/// <param name="creationDate"></param>
		/// <returns></returns>
		public static string BuildFilterListCreation(DateRangeFilter creationDate)
		{
			return BuildFilterListDateArgs(ObjectField.Created, creationDate);
		}

		/// <summary>
		/// Build the modification date filter for the findobject server method.
		/// </summary>
		/// <param name="modificationDate"></param>
		/// <returns></returns>
		public static string BuildFilterListModification(DateRangeFilter modificationDate)
		{
			return BuildFilterListDateArgs(ObjectField.Modified, modificationDate);
		}

		/// <summary>
		/// Builds date filter for findobject server method call.
		/// </summary>
		/// <param name="field"></param>
		/// <param name="filter"></param>
		/// <returns></returns>
		private static string BuildFilterListDateArgs(ObjectField field, DateRangeFilter filter)
		{
			if (filter == null) return string.Empty;

			string dateArgs = string.Empty;
			if (DateRange.SpecificDate == filter.DateRange)
			{
				// A specific date is sent as separate month, day and year values rather than a
				// formatted date.
				dateArgs = string.Format("{0},{1},{2},{3},{4}", (int)field, (int)DataTypeDate.OpIDs.DateEquals, filter.Month, filter.Day, filter.Year);
			}
			else
			{
				// AllObjects means no date restriction at all.
				if (filter.DateRange == DateRange.All) { dateArgs = string.Empty; }
				else
				{
					DateTime? startDate = new DateTime?(System.DateTime.MinValue);
					DateTime? endDate = new DateTime?(System.DateTime.MinValue);

					// Custom ranges are computed relative to now from direction, amount and unit,
					// with weeks taken as starting on Sunday.
					if (filter.IsCustomDate)
					{
						MesaUtilsBase.GetCustomDateRange(filter.CustomDateDirection,
							filter.CustomDateAmount, filter.CustomDateUnit, DayOfWeek.Sunday,
							out startDate, out endDate);
					}
					else
					{
						startDate = new DateTime?(filter.StartDate);
						endDate = new DateTime?(filter.EndDate);
					}

                    // Dates are formatted with the current culture's default DateTime format.
                    dateArgs = string.Format("{0},{1},{2},{3}", (int)field, (int)DataTypeDate.OpIDs.DateRange, startDate, endDate);
				}
			}

			return dateArgs;
		}


		/// <summary>
		/// Retrieve the conditions list from the provided data set.
		/// </summary>
		/// <param name="fieldList"></param>
		/// <param name="dsConditions"></param>
		/// <returns></returns>
		public static List<Condition> GetConditionsList(List<Field> fieldList, DataSet dsConditions)
		{
			return GetConditionsList(null, fieldList, dsConditions);
		}

		/// <summary>
		/// Retrieve the conditions list from the provided data set, optionally for a specific schema.
		/// </summary>
		/// <param name="schema"></param>
		/// <param name="fieldList"></param>
		/// <param name="dsConditions"></param>
		/// <returns></returns>
		public static List<Condition> GetConditionsList(MesaSchema schema, List<Field> fieldList, DataSet dsConditions)
		{
			List<Condition> conditionsList = new List<Condition>();

			// Only a data set with exactly one table is read; anything else gives an empty list.
			if (dsConditions != null && dsConditions.Tables.Count == 1)
			{
				Field field = null;
				Operator op = Operator.Empty;
				string value = string.Empty;
				string value2 = string.Empty;
				string value3 = string.Empty;
				bool narrowResults = false;

				foreach (DataRow row in dsConditions.Tables[0].Rows)
				{
					field = GetField(schema, fieldList, row);

					// Operators are looked up by the field's data type first, falling back to the
					// string operators; rows whose operator still cannot be resolved are skipped.
					op = null;
					if (field.DataType is DataTypeDate)
						op = DataTypeDate.GetOperator((int)row["operator"]);
					if (field.DataType is DataTypeLookup)
						op = DataTypeLookup.GetOperator((int)row["operator"]);
					if (field.DataType is DataTypeBoolean)
						op = DataTypeBoolean.GetOperator((int)row["operator"]);
					if (op == null)
						op = DataTypeString.GetOperator((int)row["operator"]);

					if (op == null)
						continue;

					value = Condition.DecodeSpecialChars(MesaUtilsBase.ParseString(row["value"]));
					value2 = Condition.DecodeSpecialChars(MesaUtilsBase.ParseString(row["value2"]));
					value3 = Condition.DecodeSpecialChars(MesaUtilsBase.ParseString(row["value3"]));
					narrowResults = MesaUtilsBase.ParseBoolean(row["logop"], false);
					Condition condition = new Condition(field, op, value, value2, value3, narrowResults);
					// Missing or unparsable group counts default to 0.
					condition.OpenedGroups = MesaUtilsBase.ParseInteger(row["openedgroups"], 0);
					condition.ClosedGroups = MesaUtilsBase.ParseInteger(row["closedgroups"], 0);
					conditionsList.Add(condition);
				}
			}

			return conditionsList;
		}

		/// <summary>
		/// Retrieve a field instance from the specified row.  
		/// </summary>
		/// <param name="fieldList"></param>
		/// <param name="row"></param>
		/// <returns></returns>
		private static Field GetField(MesaSchema schema, List<Field> fieldList, DataRow row)
		{
			Field field = null;

			// Without all four identifying columns no field is built and null is returned.
			if (row != null && row.Table.Columns.Contains("fieldobjecttype")
				&& row.Table.Columns.Contains("fieldparentitem")
				&& row.Table.Columns.Contains("fielditemtype")
				&& row.Table.Columns.Contains("treechain"))
			{
				//  first check existing list for a match
				if (fieldList != null)
				{
					int typeForObjectType = MesaUtilsBase.ParseInteger(row["fieldobjecttype"], -1);
					int curParentItem = MesaUtilsBase.ParseInteger(row["fieldparentitem"], -1);
					int curItemType = MesaUtilsBase.ParseInteger(row["fielditemtype"], -1);
					string curTreeChain = MesaUtilsBase.ParseString(row["treechain"]);
					Field curField = null;

					for (int i = 0; i < fieldList.Count; i++)
					{
						curField = fieldList[i];
						// A field from the supplied list is reused only when object type, parent
						// item, item type and tree chain all match; otherwise a new field is built
						// from the row.
						if (curField.ObjectType == typeForObjectType && curField.ParentItem == curParentItem && curField.ItemType == curItemType && curField.TreeChain == curTreeChain)
						{
							field = curField;
							break;
						}
					}
				}

				if (field == null)
				{
					field = new Field(row);
				}
			}
			return field;
		}
	}


	/// <summary>
	/// Holds one date filter in one of three forms: a start and end range, a single month/day/year,
	/// or a custom relative range.
	/// </summary>
	public class DateRangeFilter
	{
		private DateRange _dateRange;
		private DateTime _startDate;
		private DateTime _endDate;
		private int _month;
		private int _day;
		private int _year;
		private CustomDateDirection _customDateDirection = CustomDateDirection.Invalid;
		private int _customDateAmount = 0;
		private DateUnits _customDateUnit = DateUnits.None;

		public DateRangeFilter()
		{
			_dateRange = default(DateRange);
			// Start after end, so the default range holds no date.
			_startDate = DateTime.MaxValue;
			_endDate = DateTime.MinValue;
		}

		public DateRangeFilter(DateRange daterange, DateTime startdate, DateTime enddate)
		{
			_dateRange = daterange;
			_startDate = startdate;
			_endDate = enddate;
		}

		public DateRangeFilter(int month, int day, int year)
		{
			_dateRange = DateRange.SpecificDate;

			_month = month;
			_day = day;
			_year = year;
		}

		public DateRangeFilter(CustomDateDirection direction, int amount, DateUnits unit)
		{
			_dateRange = DateRange.Custom;

			_customDateDirection = direction;
			_customDateAmount = amount;
			_customDateUnit = unit;
		}

		public DateRange DateRange
		{
			get { return _dateRange; }
			set { _dateRange = value; }
		}

		public DateTime StartDate
		{
			get { return _startDate; }
			set { _startDate = value; }
		}

		public DateTime EndDate
		{
			get { return _endDate; }
			set { _endDate = value; }
		}

		public int Month
		{
			get { return _month; }
			set { _month = value; }
		}

		public int Day
		{
			get { return _day; }
			set { _day = value; }
		}

		public int Year
		{
			get { return _year; }
			set { _year = value; }
		}

		public CustomDateDirection CustomDateDirection
		{
			get { return _customDateDirection; }
			set { _customDateDirection = value; }
		}

		public int CustomDateAmount
		{
			get { return _customDateAmount; }
			set { _customDateAmount = value; }
		}

		public DateUnits CustomDateUnit
		{
			get { return _customDateUnit; }
			set { _customDateUnit = value; }
		}

		public bool IsCustomDate
		{
			get { return _dateRange == DateRange.Custom; }
		}


	}
}
