namespace Mesa
{
    /// <summary>
    /// Operation code sent as the first argument of a quick view operation.
    /// </summary>
    public enum QuickViewSection
    {
        Read = 0,
        Write = 1
    }
}
