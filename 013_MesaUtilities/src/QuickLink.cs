namespace MesaUtilities
{
    /// <summary>
    /// The Quick Link Settings.
    /// </summary>
    public class QuickLink
    {
      
        /// <summary>
        /// Gets or sets the type of the link.
        /// </summary>
        /// <value>The type of the link.</value>
        public QuickLinkType LinkType { get; set; }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>The image.</value>
        public string Image { get; set; }

        /// <summary>
        /// this object type value to use when running a list
        /// </summary> 
        public int ObjectType { get; set; }

        /// <summary>
        /// must use this existing query when listing
        /// </summary>
        public int QueryId { get; set; }

        /// <summary>
        /// URI to listed page
        /// </summary>
        public string URL { get; set; }

        /// <summary>
        /// MVC Controller for navigating to
        /// </summary>
        public string Controller { get; set; }

        /// <summary>
        /// MVC Action to take on controller
        /// </summary>
        public string Action { get; set; }
    }

}
