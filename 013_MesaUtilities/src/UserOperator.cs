/*
 * User reference operator with Invalid at -1 and CurrentUser at 1; 0 names nothing.
 */
using System.Resources;
using System.Web;

namespace MesaUtilities
{
    public enum UserOperator
    {
        Invalid = -1,
        CurrentUser = 1
    }
}
