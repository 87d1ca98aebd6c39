/*
 * Selects any-fields (0) or all-fields (1) handling of required fields.
 */
namespace Mesa
{
	public enum RequiredFieldOptions
	{
		AnyFields    = 0,
		AllFields    = 1
	}
}
