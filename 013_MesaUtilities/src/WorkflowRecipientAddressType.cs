/*
 * Where a workflow recipient's address comes from: text, objects, lookups, linked or main object,
 * or the current user.
 */
using System;

namespace MesaUtilities
{
    public enum WorkflowRecipientAddressType
    {
        Invalid = -1,
        Text = 1, 
        Object = 2, 
        Lookup = 3,
        LinkedObjects = 4,
        MainObject = 5,
        CurrentUser = 6
    }
}
