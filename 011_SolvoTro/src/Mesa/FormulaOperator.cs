namespace Mesa
{
    /// <summary>
    /// An operator the formula editor offers: the symbol inserted and its description.
    /// </summary>
    public class FormulaOperator
    {
        public string Symbol { get; set; }
        public string Description { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
