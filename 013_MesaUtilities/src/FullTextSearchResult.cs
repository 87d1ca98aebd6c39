/*
 * Carries one full-text search hit: a name, the matched object's Guid, and a rank that is 0 when
 * the caller leaves it out.
 */
using System;

namespace MesaUtilities
{
    [Serializable]
    public class FullTextSearchResult
    {
        public string Name { get; set; }
        public Guid ObjectId { get; set; }
        public int Rank { get; set; }
        public FullTextSearchResult(string name, Guid objectId, int rank = 0)
        {
            this.Name = name;
            this.ObjectId = objectId;
            this.Rank = rank;
        }
    }
}
