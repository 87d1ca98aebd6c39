/*
 * Declares the calls a web service model offers: finding a user id from credentials, reading
 * objects as DataSets, submitting an event form and listing drop-down values.
 */
using System;
using System.Collections.Generic;

namespace PrivaNo
{
    public interface IWebserviceModel
    {
        Guid GetUserId(String userName, String encryptedPassword);

        /// <summary>
        /// userId is a string here, while GetUserId returns a Guid, so callers must convert it.
        /// </summary>
        System.Data.DataSet GetObjectList(string userId, int objectType, string columnList);

        System.Data.DataSet GetObject(string userId, string objectId);

        System.Data.DataSet GetObjectRecordSet(string userId, string objectId, string columnString);

        void SubmitEventForm(string eventId, string source, string name, string company, string email, string phone, string address1, string address2, string city, string state, string zip);

        List<string> GetDropDownValues(int objectType, int itemType);

    }
}
