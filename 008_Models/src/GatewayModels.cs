/*
 * Declares named integer constants for grid row change states, job actions, job message results,
 * phone kinds, scraper sources and data kinds, with no methods or state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Models
{
    public enum StandardGridChangeStatus
    {        
        None = 0,
        New = 1,
        Update = 2,
        Delete = 3
    }
    /// <summary>
    /// Holds the same numbers 0 to 3 as StandardGridChangeStatus, so an int cast between the two
    /// keeps each name.
    /// </summary>
    public enum CBGridChangeStatus
    {       
        None = 0,
        New = 1,
        Update = 2,
        Delete = 3
    }

    public enum JobActions
    {
        [Display(Name = "Invalid")]
        INVALID = -1,

        [Display(Name = "No Action")]
        NONE = 0,

        [Display(Name = "List")]
        LIST = 1,

        [Display(Name = "Detail")]
        DETAIL =2,

        [Display(Name = "Apply")]
        APPLY=3,
    }

    public enum JobMessageType
    {
        NONE = 0,
        ERROR =1,
        SUCCESS=2
    }

    public enum CB_Scrapper_PhoneType
    {       
        Home = 0,
        Mobile,
        Work,
        Fax
    }
    
    /// <summary>
    /// INVALID is 0, so an unset value defaults to INVALID.
    /// </summary>
    public enum CB_Scrapper_Type
    {        
        INVALID = 0,
        DATADOTCOM,
        LINKEDIN,
        CAREERBUILDER,
        CB_Scrapper_LinkedInAddin
    }

    public enum CB_datacom_dataType
    {
        CONTACT = 1,
        COMPANY,
        CANDIDATE
    }
}
