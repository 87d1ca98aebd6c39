/*
 * Defines a WCF service contract with one JSON operation that takes a CBAPIRequest and returns a
 * CBAPIResponse, plus an enum of request kinds.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using Models;
namespace Domain         {

    public enum RequestType { Get, Set, Run, Login, Logout }

    /// <summary>
    /// WCF calls CBAPIKnownTypes.GetKnownTypes to learn which extra types it may serialize.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType("GetKnownTypes", typeof(CBAPIKnownTypes))]
    public interface ICBService    {
        #region Public
        /// <summary>
        /// Exposed as a POST to /json/request with JSON bodies.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/json/request", Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        CBAPIResponse Request(CBAPIRequest request);
        #endregion
    }
}
