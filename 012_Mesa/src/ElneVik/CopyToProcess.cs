/*
 * Collects, from one source record, the values to copy into a new object of a target type, keyed
 * by target field id according to the saved copy map for the two types. Initialize loads that map
 * and the address fields into a CopyMapObject, picks a data model for the source type and starts
 * loading the record without waiting. When the model reports completion, OnGetDataNoWaitCompleted
 * rebuilds Values and raises DataLoaded. Values is therefore meaningful only after DataLoaded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PrivaNo;
using Mesa;
using MesaApi;
using MesaUtilities;
using ElneVik;

namespace ElneVik
{
    public class CopyToProcess
    {
        #region private member variables
        private Dictionary<string, object> _values = new Dictionary<string, object>();
        private object _mesaApiUi;
        private int _targetObjType;
        private NameGuidType _sourceObject;
        private IFormModel _model;
        private CopyMapObject _copyMapObj;
        private Domain.CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;

        #endregion

        #region Events
        public event EventHandler DataLoaded;
        #endregion

        #region Properties
        public Dictionary<string, object> Values { get { return _values; } }
        #endregion
        #region Methods
        public CopyToProcess()
        {
        }

        public void Initialize(object mesaApiUi, int targetObjType, NameGuidType sourceObject)
        {
            _mesaApiUi = mesaApiUi;
            _targetObjType = targetObjType;
            _sourceObject = sourceObject;
            _copyMapObj = new CopyMapObject(_targetObjType, _sourceObject.Type);
            _copyMapObj.Initialize(mesaApiUi);
            CreateModel();
        }
        private void CreateModel()
        {
            // A source type with a table name uses a table-backed model, with PhoneTableModel for
            // type 58; any other type uses ItemsModel.
            if (!string.IsNullOrEmpty(_requestManager.ObjectGetTableName(_sourceObject.Type)))
            {
                if (_sourceObject.Type == 58)
                {
                    _model = new PhoneTableModel();
                }
                else
                {
                    _model = new TableModel(_sourceObject.Type);
                }
            }
            else
            {
                _model = new ItemsModel();
            }
            _model.Initialize(_mesaApiUi);
            // The handler is attached before GetDataNoWait starts, so a completion raised during
            // that call is not missed.
            _model.GetDataNoWaitCompleted += new GetDataCompletedEventHandler(OnGetDataNoWaitCompleted);
            _model.GetDataNoWait(_sourceObject.GuidId);
        }
        private void OnGetDataNoWaitCompleted(object sender, EventArgs e)
        {
            int itemID = 0, itemType = 0, itemParent = 0, objType = 0;
            _values.Clear();
            // When source and target types match, the model loads default values for the type
            // before any values are read.
            if (_targetObjType == _sourceObject.Type)
            {
                _model.LoadDefaultValues(_sourceObject.Type);
            }
            foreach (FieldIDPair pair in _copyMapObj.CopyMap)
            {
                _requestManager.ParseFieldId(pair.SourceFieldID, out objType, out itemID, out itemParent);
                // An item id of 0 stores the source object itself under the target id.
                // Dictionary.Add throws if two pairs share a target id.
                if (itemID == 0)
                {
                    _values.Add(pair.TargetFieldID, _sourceObject);
                    continue;
                }
                
                if (_requestManager.FieldTypeGet(objType, itemID) == FieldType.Address)
                {
                    // The target field id is parsed again, and the itemParent it sets is used when
                    // building each target id below.
                    _requestManager.ParseFieldId(pair.TargetFieldID, out itemType, out itemParent, out itemType);
                    CBFieldInfo cbFieldInfo;
                    for (int i = 0; i < _copyMapObj.AddressFields.Count; i++)
                    {
                        cbFieldInfo = _copyMapObj.AddressFields[i];
                        string strTargetID = MesaSchema.Instance.BuildFieldId(_targetObjType, itemParent, cbFieldInfo.ItemType);
                        object value = _model.GetValue(cbFieldInfo.ObjectType, itemID, cbFieldInfo.ItemType);
                        // This branch skips DBNull values and NameGuidType values; the other
                        // branch skips only null.
                        if (value != DBNull.Value)
                        {
                            if (value is NameGuidType)
                            {
                                continue;
                            }
                            _values.Add(strTargetID, value);
                        }
                    }
                }
                else
                {
                    object oval = _model.GetValue(objType, itemParent, itemID);
                    if (oval != null)
                    {
                        _values.Add(pair.TargetFieldID, oval);
                    }
                }
            }

            // Raised once, after every pair has been processed, and only when there are
            // subscribers.
            if (DataLoaded != null)
            {
                DataLoaded(this, new EventArgs());
            }
        }
        #endregion
    }
}
