/*
 * Numbers the nine fields of a maintenance entry 0 to 8, from Id through LastPerformed.
 */
using Mesa;
using MesaUtilities;

namespace MesaUtilities
{
	public enum MaintenanceField
    {
      Id            = 0,
      ActionType    = 1,
      Parm1         = 2,
      Parm2         = 3,
      Parm3         = 4,
      Tries         = 5,
      MaxTries      = 6,
      Complete      = 7,
      LastPerformed = 8
    }
}
