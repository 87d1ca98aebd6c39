/*
 * Pairs a query, or one of its conditions, with a text reason it cannot be exported.
 */
namespace MesaUtilities.PracticePacksModels
{
    public class UnexportableQuery
    {
        public UnexportableQuery() { }
        public UnexportableQuery(ImportQueryModel query, string reason)
        {
            Query = query;
            Reason = reason;
        }

        public ImportQueryModel Query { get; set; }
        public string Reason { get; set; }
    }

    public class UnexportableQueryCondition
    {
        public int QueryId { get; set; }
        /// <summary>
        /// Set from the constructor's conditionId argument.
        /// </summary>
        public int ConditionlId { get; set; }
        public string Reason { get; set; }
        public string QueryName { get; set; }
        public int ObjectType { get; set; }

        public UnexportableQueryCondition() { }
        /// <summary>
        /// The arguments come in the order query id, condition id, reason, query name, object type,
        /// which differs from the property order.
        /// </summary>
        public UnexportableQueryCondition(int queryId, int conditionId, string reason, string queryName, int objectType)
        {
            QueryId = queryId;
            ConditionlId = conditionId;
            Reason = reason;
            QueryName = queryName;
            ObjectType = objectType;
        }
    }
}
