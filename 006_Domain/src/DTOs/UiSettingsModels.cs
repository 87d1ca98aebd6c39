/*
 * Data holders for the web app's screens, nearly all without members; only CBNavBar carries data,
 * a list of CBTabBarOption entries in ObjectTypes.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

// DTOs of the screens, forms, lists and system settings the web app shows.
namespace Domain
{
    public class NavBar
    {
    }

    public class NavBarActionList
    {
    }

    public class NavBarSettingsModel
    {
    }

    public class CBNavBar
    {
        /// <summary>
        /// Starts null until assigned, and its order is whatever order the caller builds it in.
        /// </summary>
        public List<CBTabBarOption> ObjectTypes { get; set; }
    }

    public class CBObjectForm
    {
    }

    public class CBFormCell
    {
    }

    public class FormLayoutDTO
    {
    }

    public class FormLayoutPropertiesDTO
    {
    }

    public class CBColor
    {
    }

    public class DropDownInformation
    {
    }

    public class ListPickerModel
    {
    }

    public class SettingsModel
    {
    }

    public class FileSystemSettingsModel
    {
    }

    public class CBFileInfo
    {
    }

    public class AutoIncrementSettings
    {
    }

    public class ImportSettingsInfo
    {
    }

    public class TorlaroLicense
    {
    }
}
