namespace Mesa
{
	public enum ChartPageType
	{
		Invalid       = -1,
		Homepage      = 49,
		Dashboard     = 65,
	}
}
