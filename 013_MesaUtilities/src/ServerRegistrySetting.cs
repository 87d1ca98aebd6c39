/*
 * Holds one setting as a string of data tied to a user's id and name.
 */
using System;

namespace MesaUtilities
{
    public class ServerRegistrySetting
    {
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public string Data { get; set; }
    }
   

}
