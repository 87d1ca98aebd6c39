using MesaUtilities;

namespace Models
{
    /// <summary>
    /// One object of a search, suggestion or recent list as the server sends it: its id and type,
    /// and the key/value pairs of its description and subtitle lines.
    /// </summary>
    public class ListItem
    {
        public string ItemId { get; set; }
        public int ItemType { get; set; }
        public CBKeyValuePairCollection Description { get; set; }
        public CBKeyValuePairCollection Subtitle { get; set; }
    }
}
