/*
 * Request data holders. CandidateSearchModel groups grid settings, sort settings and a tag search
 * for one request, and CandidateSearchFilter carries one filter as strings.
 */
using System;
using MesaUtilities;

namespace Models
{
	public class CandidateSearchModel
	{
		public WF_TasksGridSettings GridSettings
		{
			get;
			set;
		}
		public WF_TasksGridSortSettings GridSortSettings
		{
			get;
			set;
		}
		public TagSearch TagSearch
		{
			get;
			set;
		}
	}
	[Serializable]
	public class CandidateSearchFilter
	{
		/// <summary>
		/// Every string starts empty, not null, so code that reads a field that was never set gets
		/// "" instead.
		/// </summary>
		public CandidateSearchFilter()
		{
			ItemType = string.Empty;
			LookupType = string.Empty;
			ChildItemType = string.Empty;
			TaggingType = string.Empty;
			Display = string.Empty;
			Value = string.Empty;
			Label = string.Empty;
		}
		public string ItemType { get; set; }
		public string LookupType { get; set; }
		public string ChildItemType { get; set; }
		public string TaggingType { get; set; }
		public string Display { get; set; }
		public string Value { get; set; }
		public string Label { get; set; }
	}
}
