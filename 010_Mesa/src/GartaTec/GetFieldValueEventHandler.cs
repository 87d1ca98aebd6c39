/*
 * Delegate that takes a ReportField and returns that field's value as an object.
 */
namespace GartaTec
{
	public delegate object GetFieldValueEventHandler(ReportField field);
}
