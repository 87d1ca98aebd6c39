// Stand-in for the product's server (stubs/MesaServer): formulas, kept in memory. Saving a formula
// (or asking for it to be processed) computes it over every record of its type, storing the result
// in the formula's field, and leaves the progress of that run to be polled by its handle; saving a
// record computes its type's formulas on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Domain;
using Mesa;
using MesaUtilities;
using Torlaro;
using Torlaro.RequestResponseParameters;

namespace MesaServer
{
    public class FormulaService
    {
        private static readonly ConditionalWeakTable<ServerData, FormulaService> _services = new ConditionalWeakTable<ServerData, FormulaService>();
        private readonly ServerData _data;
        private readonly object _sync = new object();
        private readonly List<FormulaModel> _formulas = new List<FormulaModel>();
        /// <summary>The progress messages of each run not yet polled, by its handle.</summary>
        private readonly Dictionary<Guid, List<StatusMessage>> _runs = new Dictionary<Guid, List<StatusMessage>>();
        private int _nextId = 1;

        public static FormulaService For(ServerData data)
        {
            return _services.GetValue(data, d => new FormulaService(d));
        }

        private FormulaService(ServerData data)
        {
            _data = data;
        }

        public bool TryHandle(ServerSession session, CBRequest request, out CBResponse response)
        {
            response = new CBResponse();
            lock (_sync)
            {
                switch (request.RequestMethodId)
                {
                    case RequestMethodId.Set_FormulaSave:
                        // formula: its id and the handle of the run that computes it.
                        FormulaModel formula = request.GetRequestParam<FormulaModel>(0);
                        _formulas.RemoveAll(f => f.ObjectType == formula.ObjectType && f.ItemType == formula.ItemType);
                        formula.ID = _nextId++;
                        _formulas.Add(formula);
                        ViewService.SetReply(response, formula.ID, Process(formula));
                        return true;
                    case RequestMethodId.Run_ProcessFormula:
                        // object type, item type, report progress: the handle of the run.
                        FormulaModel saved = _formulas.FirstOrDefault(f => f.ObjectType == request.GetRequestParamInt(0, -1) && f.ItemType == request.GetRequestParamInt(1, -1));
                        ViewService.SetReply(response, saved == null ? Guid.Empty : Process(saved));
                        return true;
                    case RequestMethodId.Get_GetLatestMessages:
                        // run handle: its messages since the last poll, and whether it has ended.
                        List<StatusMessage> messages;
                        Guid handle = request.GetRequestParamGuid(0);
                        bool known = _runs.TryGetValue(handle, out messages);
                        _runs.Remove(handle);
                        ViewService.SetReply(response, known ? messages : new List<StatusMessage>(), true);
                        return true;
                    default:
                        response = null;
                        return false;
                }
            }
        }

        public bool TryHandle(ServerSession session, CBAPIRequest request, out CBAPIResponse response)
        {
            response = new CBAPIResponse { ErrorText = string.Empty };
            lock (_sync)
            {
                if (request.RequestMethod != "Get_ReadFormulas")
                {
                    response = null;
                    return false;
                }
                // object type, item type (-1: every field): the saved formulas.
                int objectType = Convert.ToInt32(request[0]), itemType = Convert.ToInt32(request[1]);
                response.Add(_formulas.Where(f => f.ObjectType == objectType && (itemType < 0 || f.ItemType == itemType)).ToArray());
                return true;
            }
        }

        /// <summary>Computes the formula on each record of its type; the run's messages tell how many of how many.</summary>
        private Guid Process(FormulaModel formula)
        {
            RecordService records = RecordService.For(_data);
            List<ServerRecord> items = records.Records(formula.ObjectType);
            List<StatusMessage> messages = new List<StatusMessage>();
            int done = 0;
            foreach (ServerRecord record in items)
            {
                double value = Compute(records, record, formula);
                if (formula.ItemType > 0)
                    record.Values[formula.ItemType] = value.ToString(CultureInfo.InvariantCulture);
                done++;
                messages.Add(new StatusMessage { Time = DateTime.Now, Processed = done, Total = items.Count,
                    Message = string.Format("Calculated {0} of {1}", done, items.Count) });
            }
            Guid handle = Guid.NewGuid();
            _runs[handle] = messages;
            return handle;
        }

        /// <summary>Computes the formulas of the saved record's type into its fields, as the server does on each save.</summary>
        public void Recompute(ServerRecord record)
        {
            List<FormulaModel> formulas;
            lock (_sync)
                formulas = _formulas.Where(f => f.ObjectType == record.ObjectType && f.ItemType > 0).ToList();
            foreach (FormulaModel formula in formulas)
                record.Values[formula.ItemType] = Compute(RecordService.For(_data), record, formula).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The formula's value for the record, each [An] argument replaced by its value.</summary>
        private double Compute(RecordService records, ServerRecord record, FormulaModel formula)
        {
            string expression = Regex.Replace(formula.Formula ?? string.Empty, @"\[A(\d+)\]",
                m => ArgumentValue(records, record, formula, int.Parse(m.Groups[1].Value)).ToString(CultureInfo.InvariantCulture));
            return new Evaluator(expression).Evaluate();
        }

        /// <summary>
        /// The value of argument n for the record: its own field, or the aggregate of the field over
        /// the related items of the chain's type (a rollup), only those its stored query selects when
        /// it has one. Blank or non-numeric values count as 0.
        /// </summary>
        private double ArgumentValue(RecordService records, ServerRecord record, FormulaModel formula, int ordinal)
        {
            FormulaArgumentModel argument = (formula.Arguments ?? new List<FormulaArgumentModel>()).FirstOrDefault(a => a.Ordinal == ordinal);
            if (argument == null || argument.FieldChain == null || argument.FieldChain.Count == 0)
                return 0;
            FormulaFieldChainModel field = argument.FieldChain.OrderBy(c => c.Position).Last();
            if (argument.Aggregate < 0)
                return Number(record, field.ItemType);
            IEnumerable<ServerRecord> related = record.Related.Select(records.Record).Where(r => r != null && r.ObjectType == field.ObjectType);
            if (argument.StoredQueryId >= 0)
            {
                int count;
                Guid selected = MailService.For(_data).RunStoredQuery(argument.StoredQueryId, out count);
                List<Guid> ids = records.ResultSet(selected);
                records.ClearResultSet(selected);
                related = related.Where(r => ids.Contains(r.Id));
            }
            List<double> values = related.Select(r => Number(r, field.ItemType)).ToList();
            switch ((FormulaAggregate)argument.Aggregate)
            {
                case FormulaAggregate.Count: return values.Count;
                case FormulaAggregate.Sum: return values.Sum();
                case FormulaAggregate.Minimum: return values.DefaultIfEmpty(0).Min();
                case FormulaAggregate.Maximum: return values.DefaultIfEmpty(0).Max();
                default: return values.DefaultIfEmpty(0).Average();
            }
        }

        private static double Number(ServerRecord record, int itemType)
        {
            string text;
            double value;
            return record.Values.TryGetValue(itemType, out text) && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        /// <summary>Arithmetic on numbers: + - * / and parentheses; a division by zero gives 0.</summary>
        private class Evaluator
        {
            private readonly string _text;
            private int _at;

            public Evaluator(string text)
            {
                _text = text.Replace(" ", string.Empty);
            }

            public double Evaluate()
            {
                return _text.Length == 0 ? 0 : Sum();
            }

            private double Sum()
            {
                double value = Product();
                while (_at < _text.Length && (_text[_at] == '+' || _text[_at] == '-'))
                    value = _text[_at++] == '+' ? value + Product() : value - Product();
                return value;
            }

            private double Product()
            {
                double value = Factor();
                while (_at < _text.Length && (_text[_at] == '*' || _text[_at] == '/'))
                {
                    bool multiply = _text[_at++] == '*';
                    double right = Factor();
                    value = multiply ? value * right : right == 0 ? 0 : value / right;
                }
                return value;
            }

            private double Factor()
            {
                if (_at < _text.Length && _text[_at] == '-')
                {
                    _at++;
                    return -Factor();
                }
                if (_at < _text.Length && _text[_at] == '(')
                {
                    _at++;
                    double value = Sum();
                    _at++;
                    return value;
                }
                int start = _at;
                while (_at < _text.Length && (char.IsDigit(_text[_at]) || _text[_at] == '.' || _text[_at] == 'E' || _text[_at] == 'e'))
                    _at++;
                return double.Parse(_text.Substring(start, _at - start), CultureInfo.InvariantCulture);
            }
        }
    }
}
