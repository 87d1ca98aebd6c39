/*
 * Event data that pairs a MesaWorkType with an arbitrary Data object and a Result that a handler
 * can set.
 */
using System;

namespace MesaUtilities
{
    //=================================================================================================================
    public class MesaWorkEventArgs : EventArgs
    {
        public MesaWorkType WorkType;
        public object Data;
        /// <summary>
        /// Result stays at -1 until a handler assigns it.
        /// </summary>
        public int    Result    = -1;

        //---------------------------------------------------------------------
        public MesaWorkEventArgs( MesaWorkType mesaWorkType, object data )
        {
            WorkType = mesaWorkType;
            Data = data;
        }

        //---------------------------------------------------------------------
        public Object[] ToObjectArray()
        {
            // Returns null unless Data is an ArrayList. Otherwise it returns a new array of the
            // list's elements, so changing the array leaves the list untouched.
            Object[] objArray = null;

            if ( Data is System.Collections.ArrayList )
            {
                System.Collections.ArrayList arrayList = (System.Collections.ArrayList)Data;
                objArray = arrayList.ToArray();
            }

            return objArray;
        }
    } // class MesaWorkEventArgs
} // Namespace MesaUtilities
