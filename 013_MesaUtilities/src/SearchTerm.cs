/*
 * Serializable pairing of a term string with its SearchTermType, both set through the only
 * constructor.
 */
using System;

namespace MesaUtilities
{
    [Serializable]
    public class SearchTerm
    {
        public SearchTerm(string term, SearchTermType type)
        {
            this.Term = term;
            this.Type = type;
        }

        public string Term { get; set; }

        public SearchTermType Type { get; set; }
    }
}
