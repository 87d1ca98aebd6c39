using Mesa;

namespace MesaUtilities
{
	public enum Edition
	{
		Professional = 0,
		Enterprise   = 1
	}
}
