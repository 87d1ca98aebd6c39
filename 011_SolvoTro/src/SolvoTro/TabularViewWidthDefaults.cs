/*
 * Holds a process-wide map from field name to default column width, fetched once through the
 * tabular view defaults call on the given MesaApiUi. GetColWidthDefault starts the load on its
 * first call, then looks up the exact field name, then a segment of the name split on underscores,
 * and returns -1 when nothing matches. The loaded flag is set even when loading throws or the API
 * object is null, so a failed load is not tried again.
 */
using System.Data;
using System.Collections.Generic;
using Mesa;
using MesaUtilities;

namespace SolvoTro
{
    internal class TabularViewWidthDefaults
    {
        private static TabularViewWidthDefaults _singleInstance = new TabularViewWidthDefaults();
        /// <summary>
        /// Set in a finally block, so after the first load attempt every later call skips loading,
        /// whether that attempt filled the map or not.
        /// </summary>
        private bool _bLoaded; 
        private Dictionary<string, int> _defaultColWidth; 
 
        
        private TabularViewWidthDefaults()
        {
            _bLoaded = false;
            _defaultColWidth = new Dictionary<string, int>();
        }
 
        public static TabularViewWidthDefaults SingleInstance
        {
            get => _singleInstance; 
        }

        private void LoadColumnWidthDefaults(MesaApiUi mesaApiUi)
        {
            try
            {
                if (mesaApiUi != null)
                {
                    DataSet ds = new DataSet();                  
                    mesaApiUi.TabularViewGetColWidthDefaults(string.Empty, 0, ref ds);

                    if ((ds.Tables.Count != 0) && (ds.Tables[0].Rows.Count != 0))
                    {
                        for (int intIndx = 0; intIndx < ds.Tables[0].Rows.Count; intIndx++)
                        {
                            DataRow dr = ds.Tables[0].Rows[intIndx];
                            string field = MesaUtilsBase.ParseString(dr["field"]);
                            int width = MesaUtilsBase.ParseInteger(dr["width"], 100);

                            // Duplicate field names keep the first row's width, because Add would
                            // throw on a key already present.
                            if (!_defaultColWidth.ContainsKey(field))
                            {
                                _defaultColWidth.Add(field, width);
                            }
                        }
                    }
                }//if(MesaApi != null)
            }//try
            catch (System.Exception x)
            {
                CustomExceptionHandler.HandleException(x);
            }
            finally
            {
                _bLoaded = true;
            }
            return;
        }

        public int GetColWidthDefault(MesaApiUi mesaApiUI, string field)
        {
            int retVal;

            // Whichever MesaApiUi arrives on the first call is the only one used for loading;
            // later arguments are ignored.
            if (!_bLoaded)
                LoadColumnWidthDefaults(mesaApiUI);

            if (_defaultColWidth.ContainsKey(field))
            {
                retVal = _defaultColWidth[field];
            }
            else
            {
                // Fallback when the exact name is not a key: "Obj_Date" splits into two parts and
                // looks up "Date"; "Obj_Per_Date" has three parts and looks up the third, "Date".
                // A name with no underscore gives one part and returns -1.
                string[] arrField = field.Split('_');
                retVal = -1;

                if (arrField.Length == 2)
                {
                    string fieldNotObjectSpecific = arrField[1];

                    if (_defaultColWidth.ContainsKey(fieldNotObjectSpecific))
                    {
                        retVal = _defaultColWidth[fieldNotObjectSpecific];
                    }
                }
                // on tabular dates get default width of parent object date
                else if (arrField.Length > 2)
                {
                    string fieldSansPeriods = arrField[2];
                    if (_defaultColWidth.ContainsKey(fieldSansPeriods))
                    {
                        retVal = _defaultColWidth[fieldSansPeriods];
                    }
                }
            }
            return retVal;
        }
    }
}
