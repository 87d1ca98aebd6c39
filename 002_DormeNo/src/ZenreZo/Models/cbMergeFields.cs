/*
 * Declares an empty class with no fields, properties or methods.
 */
namespace ZenreZo.Models
{
    public class cbMergeFields
    {
    }
}
