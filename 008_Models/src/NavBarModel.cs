/*
 * Holds what the navigation bar shows: the logo image, background and width, the user name, and
 * which menu features the user may use.
 */
namespace Models
{
    public class NavBarModel
    {
        public const int LOGOHEIGHT = 26;
        public string LogoImage { get; set; }
        public string LogoBackground { get; set; }
        public int LogoWidth { get; set; }
        public string UserName { get; set; }
        public bool AllowFormDesigner { get; set; }
        public bool AllowVoip { get; set; }
        public bool AllowImport { get; set; }
        public bool AllowCareerBuilder { get; set; }
        public bool AllowDataDotCom { get; set; }
        public bool AllowLinkedInData { get; set; }
        public bool AllowManageUsers { get; set; }
        public bool AllowCustomize { get; set; }
        public bool IsAdmin { get; set; }
        /// <summary>
        /// True when any listed permission or IsAdmin is set; for example, AllowImport alone gives
        /// true. AllowManageUsers alone does not.
        /// </summary>
        public bool ShowSettingsMenu => AllowVoip || AllowFormDesigner || AllowImport || AllowDataDotCom || AllowCareerBuilder || AllowLinkedInData || AllowCustomize || IsAdmin;
    }
}
