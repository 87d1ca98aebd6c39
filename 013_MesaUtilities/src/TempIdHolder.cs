/*
 * Pairs a temporary id with a new id. The parameterless constructor sets both to 0, and the other
 * stores them as given.
 */
using System;
using System.Data.SqlClient;

namespace MesaUtilities
{
    public class TempIdHolder
    {

        public TempIdHolder()
        {
            this.TempId = 0;
            this.NewId = 0;
        }

        public TempIdHolder(int tempid, int newid)
        {
            this.TempId = tempid;
            this.NewId = newid;
            
        }


        public Int32 TempId { get; set; }

        public Int32 NewId { get; set; }
    }
}
