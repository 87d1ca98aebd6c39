using System;
using System.Collections.Generic;
using MesaUtilities;

// DTOs of reminders, mail servers, Outlook mail and mail-merge templates.
namespace Domain
{
    public class CBReminder
    {
    }

    public class UserMailServerSettings
    {
    }

    public class OutlookEmail
    {
    }
}
