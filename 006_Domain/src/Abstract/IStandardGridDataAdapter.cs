/*
 * Declares the same four-member grid contract as the CB adapter, but uses the standard grid field,
 * request and response types.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;
using Models;
using Domain.Concrete;
namespace Domain.Abstract {
    public interface IStandardGridDataAdapter {
        #region Public
        List<StandardGridFieldInformation> GetGridFieldInformation(int objectType);
        /// <summary>
        /// This overload takes explicit field ids and field information instead of an object type.
        /// </summary>
        List<StandardGridFieldInformation> GetGridFieldInformation(List<String> fieldIds, List<FieldInformation> fieldInformation);
        StandardGridDataResponse GenerateResultSet(StandardGridDataRequest request);
        StandardGridDataResponse ExecuteDataRequest(StandardGridDataRequest request);
        #endregion
    }
}
