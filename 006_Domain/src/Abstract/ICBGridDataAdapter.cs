/*
 * Declares a grid data adapter that describes grid fields and turns a CBGridDataRequest into a
 * CBGridDataResponse.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;
using Models;
using Domain.Concrete;
namespace Domain.Abstract {
    public interface ICBGridDataAdapter {
        #region Public
        List<CBGridFieldInformation> GetGridFieldInformation(int objectType);
        /// <summary>
        /// This overload takes explicit field ids and field information instead of an object type.
        /// </summary>
        List<CBGridFieldInformation> GetGridFieldInformation(List<String> fieldIds, List<FieldInformation> fieldInformation);
        CBGridDataResponse GenerateResultSet(CBGridDataRequest request);
        CBGridDataResponse ExecuteDataRequest(CBGridDataRequest request);
        #endregion
    }
}
