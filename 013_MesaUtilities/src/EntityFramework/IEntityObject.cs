namespace MesaUtilities.EntityFramework
{
  /// <summary>
  /// Defines the base properties for an Interface Object.
  /// </summary>
  public interface IEntityObject
  {
    /// <summary>
    /// Gets or sets the unique identifier of the object.
    ///
    /// </summary>
    /// <value>
    /// The ID.
    ///
    /// </value>
    int id { get; set; }
  }
}
