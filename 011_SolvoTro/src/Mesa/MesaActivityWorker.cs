using System;
using System.Collections.Generic;
using MesaApi;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Activity helpers shared by the activity forms and controls.
    /// </summary>
    public class MesaActivityWorker
    {
        /// <summary>The activity subtype of appointments; its descendants are appointments too.</summary>
        public const int AppointmentSubType = ActivityFields.ClassAppointment;

        /// <summary>
        /// True when the subtype is the appointment subtype or one of its children in the
        /// activity schema.
        /// </summary>
        public static bool ActivitySubTypeIsAppointmentType(MesaApiUi mesaApiUi, int activitySubType)
        {
            if (activitySubType == AppointmentSubType)
                return true;
            if (activitySubType < 0)
                return false;
            CBKeyValuePair[] children = OutlookRequestManager.Instance.GetSubTypesForObjectType(ActivityDefinition.ObjClass, AppointmentSubType, true);
            if (children == null)
                return false;
            foreach (CBKeyValuePair child in children)
            {
                if (MesaUtilsBase.ParseInteger(child.Key, -1) == activitySubType)
                    return true;
            }
            return false;
        }

        /// <summary>An activity class and the classes under it: the types the activity forms' Task Type offers.</summary>
        public static List<SchemaSubType> SubTypesOfClass(int activityClass)
        {
            List<SchemaSubType> subTypes = new List<SchemaSubType>();
            foreach (CBKeyValuePair subType in OutlookRequestManager.Instance.GetSubTypesForObjectType(ActivityDefinition.ObjClass, activityClass, true))
                subTypes.Add(new SchemaSubType(MesaUtilsBase.ParseInteger(subType.Key, -1), ActivityDefinition.ObjClass, subType.Value, activityClass));
            return subTypes;
        }
    }

    /// <summary>The task form: an activity form for task subtypes.</summary>
    public class MesaTaskForm : MesaActivityBaseForm
    {
        public MesaTaskForm(MesaApiUi mesaApiUi) : base(mesaApiUi, 2)
        {
            Text = "Task";
            SubTypes = MesaActivityWorker.SubTypesOfClass(ActivityFields.ClassTask);
        }
    }

    /// <summary>The appointment form: an activity form for appointment subtypes.</summary>
    public class MesaAppointmentForm : MesaActivityBaseForm
    {
        public MesaAppointmentForm(MesaApiUi mesaApiUi) : base(mesaApiUi, AppointmentSubTypeOf())
        {
            Text = "Appointment";
            SubTypes = MesaActivityWorker.SubTypesOfClass(MesaActivityWorker.AppointmentSubType);
        }

        private static int AppointmentSubTypeOf()
        {
            return MesaActivityWorker.AppointmentSubType;
        }
    }
}
