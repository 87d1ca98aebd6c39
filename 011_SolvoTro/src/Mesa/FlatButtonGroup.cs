namespace Mesa
{
    /// <summary>
    /// Draw filter of the activity forms' toolbars that draws button groups flat. The toolbar
    /// stand-in draws its tools flat already, so the filter carries no drawing of its own.
    /// </summary>
    public class FlatButtonGroup
    {
    }
}
