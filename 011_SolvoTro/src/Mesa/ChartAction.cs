/*
 * Holds one chart menu action and whether it starts a new group.
 */
namespace Mesa
{
    public class ChartAction
    {
        public ChartActionType ActionType { get; set; }
        public bool IsFirstInGroup { get; set; }

        public override string ToString()
        {
            return this.ActionType.ToString();
        }
    }
}
