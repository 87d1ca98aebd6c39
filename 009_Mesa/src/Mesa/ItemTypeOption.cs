namespace Mesa
{
    /// <summary>
    /// One object type offered in a list of tabs or types, with its position in that list.
    /// </summary>
    public class ItemTypeOption
    {
        public int ObjectType { get; set; }
        public int Position { get; set; }
        public bool Selected { get; set; }

        public ItemTypeOption(int objectType, int position, bool selected)
        {
            ObjectType = objectType;
            Position = position;
            Selected = selected;
        }
    }
}
