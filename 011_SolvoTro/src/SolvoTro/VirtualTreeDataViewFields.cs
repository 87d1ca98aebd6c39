namespace SolvoTro
{
    /// <summary>
    /// The field tree of the data view form: a VirtualTree whose rows, cells and children the form
    /// supplies through the tree's events.
    /// </summary>
    public class VirtualTreeDataViewFields : Infralution.Controls.VirtualTree.VirtualTree
    {
    }
}
