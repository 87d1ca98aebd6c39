/*
 * Accept and close actions for opportunities, cases and leads, with Invalid as 0.
 */
using Mesa;
using MesaUtilities;

namespace MesaUtilities
{
	public enum CustomActions
	{
		Invalid				=0,
		AcceptOpportunity	=1,
		AcceptCase			=2,
		AcceptLead			=3,
		CloseOpportunity	=4,
		CloseCase			=5,
		CloseLead			=6
	}
}
