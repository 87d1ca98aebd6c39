using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Diagnostics;
using System.Drawing;
using ElneVik;

using MesaUtilities;

using Domain;
using MesaApi;

namespace Mesa
{
	public class WinViewBase : UserControl, System.IComparable, IFormView
	{
		#region Public properties, delegates, variables, enums etc...

		public virtual bool SupportsCustomization
		{
			get{ return true; }
		}

		/// <summary>
		/// The presenter(Controller) behind the MesaPluginBase.
		/// </summary>
		public virtual IFormPresenter Controller
		{
			get{ return _controller; }
			set{ _controller = value; }
		}

		/// <summary>
		/// Request the Controller to set the current Mesa object that the control is to work with,
		/// based on the GuidId.
		/// </summary>
		/// <param name="objectID"></param>
		public void SetCurrentItem( Guid objectID )
		{
			Controller.SetCurrentItem(objectID);
		}

		#endregion

		public WinViewBase()
		{
			InitializeComponent();
		}

		#region IFormView functionality

		/// <summary>
		/// Will get the current data for the various controls.
		/// </summary>
		public virtual void LoadControls()
		{
			// While this flag is set, OnValueChanged and ValidateControl return at once, so values
			// pushed in by the presenter are not reported as user edits. It must be cleared again
			// before DataLoaded runs.
			loadingFormData = true;				// Until we're done adding data to all the controls.

			// Get the security for the current item to decide if we should allow the controls to save.
			bool bCanEdit = Controller.CanEdit;

			for(int i=0; i<cbControls.Count; i++)
				LoadControl( cbControls[i], bCanEdit );

			loadingFormData = false;		// Done loading all data for all controls.

			
			// Update forces a synchronous paint, so the controls show their loaded values before
			// subclasses and the host are told loading is done.
			this.Update();	// make sure they've painted their values before saying we're done.
			DataLoaded();

			// Let the plugin know we're done loading all the data.
			FirePluginToMesa(new MesaWorkEventArgs( MesaWorkType.LoadingFormDataDone, null ));
		}

		/// <summary>
		/// This method will load values only for controls of the specified item types.
		/// Very useful for keeping LoadControls() from wiping out values on controls that don't match,
		/// i.e. time entries.
		/// </summary>
		/// <param name="itemTypes">The item types of the controls to load.</param>
		public void LoadControls( params int[] itemTypes )
		{
			// A null or empty list loads nothing and leaves every control and the loading flag
			// untouched.
			if( itemTypes == null ||
				itemTypes.Length == 0 )
				return;
		
			loadingFormData = true;				// Until we're done adding data to the selected controls.

			// Get the security for the current item to decide if we should allow the controls to save.
			bool bCanEdit = Controller.CanEdit;

			ICBControl curCtrl;

			for( int i=0; i<cbControls.Count; i++ )
			{
				curCtrl = cbControls[i];
				// Only controls bound to this view's designed object type and to one of the
				// requested item types are reloaded. Any other control keeps its current, possibly
				// edited, value.
				if( curCtrl != null &&
					curCtrl.ObjectType == this.designedForObjectType &&
					Array.IndexOf( itemTypes, curCtrl.ItemType ) >= 0 )
				{
					LoadControl( curCtrl, bCanEdit );
				}
			}

			loadingFormData = false;		// Done loading all data for the selected controls.
		}

		/// <summary>
		/// Gets the related value based on the type and sets the CBControl's value accordingly.
		/// To be called on initial load.
		/// </summary>
		/// <param name="curControl"></param>
		/// <param name="canEdit"></param>
		private void LoadControl( ICBControl curControl, bool canEdit )
		{
			// Every reload resets ReadOnly from the current edit right, so a control made
			// read-only for one item becomes editable again for an item the user may edit.
			if( curControl != null )
			{
				curControl.Value = Controller.GetValue( curControl.ObjectType, curControl.ParentItemType, curControl.ItemType );
				curControl.ReadOnly = !canEdit;
			}
		}

		/// <summary>
		/// Override this function in the inherited class to do things such as 
		/// loading controls or calling other data functions.
		/// </summary>
		public virtual void DataLoaded()
		{
		}

		/// <summary>
		/// Initializes the mesaAPI, presenter, customization, events, etc.
		/// </summary>
		/// <param name="mesaApi"></param>
		public void Initialize( MesaApiUi mesaApi )
		{
			// The order matters. The API must be set before the custom plug-in list is created,
			// because the list receives mesaApiUi. Customization may add or move controls, so it
			// runs before the wheel hooks and before the control list is built. The control list
			// must exist before the mask editors and the subclass Initialize run.
			SetApi(mesaApi);
			InitializeController( mesaApi );
			CreateCustomPlugInList();
			CustomizeForm();
			SetInitialEvents( this );
			InitializeControls();

			// If the application is to hide the country code, find all the mask editors and turn them off.
			string hideCode = string.Empty;

			// The masks are adjusted only when the setting exists. Passing empty mask and country
			// code with forceMask false changes only editors that are still empty.
			if( MesaApiUi.GetUserSetting( "HideCountryCode", ref hideCode ) )
				UpdateMaskEditors( this, MesaUtilsBase.ParseBoolean( hideCode, false ), string.Empty, string.Empty, false );

			Initialize();
			Controller.AfterViewInitialized();
			// Until this point the view reports LoadingForm as true, and it starts out true from
			// the field initializer.
			loadingForm = false;
		}

		/// <summary>
		/// Re Initializes the mesaAPI, presenter, customization, events, etc.
		/// </summary>
		/// <param name="mesaApi"></param>
		public void ReInitialize( MesaApiUi mesaApi )
		{
			// The same sequence as Initialize, but the existing presenter is kept and
			// AfterViewInitialized is not raised again.
			SetApi( mesaApi );
			CreateCustomPlugInList();
			CustomizeForm();
			SetInitialEvents( this );
			InitializeControls();

			// If the application is to hide the country code, find all the mask editors and turn them off.
			string hideCode = string.Empty;

			if( MesaApiUi.GetUserSetting( "HideCountryCode", ref hideCode ) )
				UpdateMaskEditors( this, MesaUtilsBase.ParseBoolean( hideCode, false ), string.Empty, string.Empty, false );

			Initialize();
			loadingForm = false; 
		}

		/// <summary>
		/// Subclasses may override this to supply their own presenter. It must assign _controller,
		/// because most members dereference Controller without a null check.
		/// </summary>
		protected virtual void InitializeController(MesaApiUi mesaApi)
		{
			_controller = PresenterBase.GetPresenter( this, mesaApi );

		}

		/// <summary>
		/// In an inherited class, the Initialize() method can be overridden
		/// by calling the base and can then do anything else that needs to be initialized
		/// before the plugin displays (examples would be tree view nodes, comboboxes that
		/// need special code to fill, etc.
		/// </summary>
		protected virtual void Initialize()
		{
		}

		public void ClearControls()
		{
			// Clears every registered control, including hidden ones, with no check for edit
			// rights.
			for( int i=0; i<cbControls.Count; i++ )
				cbControls[i].Clear();
		}

		/// <summary>
		/// Method to return a field id based on the object type and field type designed for
		/// with this base.
		/// </summary>
		/// <param name="fieldType"></param>
		/// <returns></returns>
		public object GetValue( int fieldType )
		{
			// Builds the field id from the designed-for object type, so this overload finds only
			// fields of that type.
			string fieldId = MesaSchema.Instance.BuildFieldId( DesignedForObjectType, fieldType );
			return GetValue( fieldId );
		}


		/// <summary>
		/// Get the cbControl's value with the field Id.
		/// </summary>
		/// <param name="fieldNum"></param>
		/// <returns></returns>
		public object GetValue( string fieldId )
		{
			// Validating first commits any pending edit in the focused control. If validation
			// fails, the value returned can be the unvalidated one still held by the control.
			Validate();						// Make sure the current control has updated anything else it needs to.

			ICBControl curControl = null;
			string curId = string.Empty;
			object val = null;
			for( int i=0; i<cbControls.Count; i++ )
			{
				curControl = cbControls[i];
				// Hidden controls and controls that cannot save are skipped. If two controls share
				// a field id, the first registered one wins.
				if( GetControlInformation( curControl, out curId, out val ) &&
				    MesaUtilsBase.StringsAreEqual( fieldId, curId ) )
				{
					return val;
				}
			}

			return null;
		}

		public bool ControlExists( int fieldType )
		{
			string fieldId = MesaSchema.Instance.BuildFieldId( DesignedForObjectType, fieldType );
			return ControlExists( fieldId );
		}

		public bool ControlExists( string fieldId )
		{
			ICBControl curControl = null;
			string curId = string.Empty;
			object val = null;
			for( int i=0; i<cbControls.Count; i++ )
			{
				curControl = cbControls[i];
				// This uses the same visibility and CanSave filter as GetValue, so a hidden
				// control counts as not existing.
				if( GetControlInformation( curControl, out curId, out val ) &&
				    MesaUtilsBase.StringsAreEqual( fieldId, curId ) )
				{
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// GetValues takes all the data from each of the controls, and places it in a
		/// dictionary keyed by field id.  Any case that the plugin has to save, it tells the mesa App
		/// that is what it wishes to do, and the mesa App will call GetValues().  There
		/// after, it takes the values and calls SaveMesaObject in the Plugin API to
		/// save all the data that needs saving.
		/// </summary>
		/// <returns>Dictionary of field ids and values, which contain all the data from the
		/// plugin inorder to save.</returns>
		public virtual Dictionary<string, object> GetValues()
		{

			Validate();						// Make sure the current control has updated anything else it needs to.
			// Mono's ContainerControl.Validate does nothing, so there the focused control is
			// validated here, as Validate does on .NET.
			if( Type.GetType("Mono.Runtime") != null )
				for( int i=0; i<cbControls.Count; i++ )
					if( ((Control)cbControls[i]).ContainsFocus )
						ValidateControl( cbControls[i], new CancelEventArgs() );

			// Keys are field ids. The capacity is only a hint, and read-only, hidden or unsavable
			// controls are left out.
			Dictionary<string, object> lstValues = new Dictionary<string, object>(cbControls.Count);	// Blank values to start.

			ICBControl curControl = null;
			string id = string.Empty;
			object val = null;
			for( int i=0; i<cbControls.Count; i++ )
			{
				curControl = cbControls[i];

				// don't save data for readonly controls
				if( Controller.IsReadOnly(curControl) )
					continue;

				// A duplicate field id keeps the value of the first control found, in registration
				// order, rather than throwing on Add.
				if( GetControlInformation( curControl, out id, out val ) &&
				    !lstValues.ContainsKey(id) )
				{
					lstValues.Add( id, val );
				}
			}

			return lstValues;
		}

		/// <summary>
		/// Returns true only for a visible, savable control with a non-empty field id. A control
		/// that is not a WinForms Control never qualifies.
		/// </summary>
		private bool GetControlInformation( ICBControl curControl, out string fieldId, out object value )
		{
			fieldId = string.Empty;
			value = null;

			Control ctrl = curControl as Control;
			if( ctrl != null &&
				ctrl.Visible &&
				curControl.CanSave )
			{
				value = curControl.Value;
				fieldId = curControl.FieldId;
			}

			return ! string.IsNullOrEmpty( fieldId );
		}

		/// <summary>
		/// Show an error message in a custom form.
		/// </summary>
		/// <param name="ex"></param>
		/// <param name="message"></param>
		public void ShowError( Exception ex, string message )
		{
			CustomExceptionHandler.HandleException( message, ex, false, true );
		}

		/// <summary>
		/// Ask the question of Yes or No, where Yes returns true.
		/// </summary>
		/// <param name="message"></param>
		/// <returns></returns>
		public bool PromptYesNo( string message )
		{
			return ( MesaUtils.ShowMsgBoxQuestionYesNo( message, this ) == DialogResult.Yes );
		}

		#endregion

		#region Old IPlugin functionality

		public event MesaPluginWorkEventHandler MesaPluginWork;

		/// <summary>
		/// This method is here for use by inheriting classes, but not overridden here.
		/// </summary>
		public virtual void MesaToPluginBase( MesaWorkEventArgs mesaArgs ) { }
		public virtual void MesaToPlugin( MesaWorkEventArgs mesaArgs ) { }

		public virtual void ReviewListFromMesa( ArrayList arlstEventVals ) { }

		/// <summary>
		/// This method handles saving the current item in the plugin
		/// in case the plugin has to save, as well as any cross transaction or link transaction
		/// data from the plugin.
		/// </summary>
		/// <param name="mesaArgs"></param>
		public virtual bool PluginToMesa( ref MesaWorkEventArgs mesaArgs )
		{
			bool didSave = false;
			// A null argument returns false without doing anything.
			if( mesaArgs != null )
			{
				switch( mesaArgs.WorkType )
				{
					case MesaWorkType.SaveCurrentMesaObject:
					{
						Controller.Save();
						// A save request returns false, and so does an OpenGuidId request. Only
						// relate, open and unhandled work types can return true.
						didSave = false;
						break;
					}

					case MesaWorkType.PossibleRelationFound:
					{
						if( mesaArgs.Data is Guid )
						{
							Guid toID = (Guid)mesaArgs.Data;
							string err = MesaApiUi.MesaObjectRelate( Controller.ObjectId, toID, true );
							// An empty string from MesaObjectRelate means the relation was made.
							// Only then are Result set to 1 and true returned.
							if( err.Length == 0 )          // No message return if relate worked.
							{
								mesaArgs.Result = 1;
								didSave = true;
							}
						}
						break;
					}
					case MesaWorkType.OpenGuidId:
					{
						FirePluginToMesa(mesaArgs);
						break;
					}
					case MesaWorkType.OpenMesaObject:
					{
						// True is returned only when a host is subscribed to receive the open
						// request.
						if( MesaPluginWork != null )
						{
							FirePluginToMesa(mesaArgs);
							didSave = true;
						}
						break;
					}
					// Any other work type is reported as handled without doing any work.
					default:
					{
						didSave = true;
						break;
					}
				}
			}

			return didSave;
		}

		#endregion
		
		#region Customization functionality

		private MethodInfo _methodCustomize = null;

		/// <summary>
		/// The lookup runs lazily and is cached only when it succeeds. A null result, when
		/// customization is unsupported or the load failed, is retried on the next access.
		/// </summary>
		private MethodInfo MethodCustomize
		{
			get
			{
				if( _methodCustomize == null )
					_methodCustomize = GetCustomizeMethod();

				return _methodCustomize;
			}
		}


		private object _customPlugInList = null;

		public object CustomPlugInList
		{
			get { return _customPlugInList; }
		}

		/// <summary>
		/// Will look in the plugin for the base method, "Customize", and will call it on attempt to customize
		/// the form.  Because this is past 2.4, there's a need to allow for a return of an integer, so the
		/// return of the method will now be the new height of the plugin based on the changes made in the 
		/// Customize method.  Uses -1 as an indication to the outside that the Customization did NOT happen.
		/// </summary>
		private int _nDesignerHeight = -1;

		/// <summary>
		/// Loads the designer assembly by name through reflection, so there is no compile-time
		/// reference to it. Without the designer assembly there is nothing to customize with; any
		/// other load or lookup failure is reported. Either yields null, which disables customization.
		/// </summary>
		private MethodInfo GetCustomizeMethod()
		{
			MethodInfo method = null;
			if( SupportsCustomization )
			{
				
				try
				{
					_assemblyFormDesigner = Assembly.Load("CBFormDesigner");
					Type customizer = _assemblyFormDesigner.GetType( "TorlaroFormDesigner.Designer" );
					method = customizer.GetMethod( "Customize" );
				}
				catch( System.IO.FileNotFoundException )
				{
					// No designer dll out in the wild: the form is not customized.
					return null;
				}
				catch( Exception ex )
				{
					CustomExceptionHandler.HandleException( ex , false, true);
					return null;
				}
			}

			return method;
		}

		private void CreateCustomPlugInList()
		{
			if( SupportsCustomization )
			{
				try
				{
					Assembly assemblyCustPlugInLst = Assembly.Load("CBFormDesigner");
					// The type is looked up by its bare name, with no namespace. If nothing is
					// found, the list stays null and SetApi is not called.
					_customPlugInList = assemblyCustPlugInLst.CreateInstance( "CustomPlugInList" );
					if( _customPlugInList != null )
					{
						MethodInfo method = null;
						method = _customPlugInList.GetType().GetMethod( "SetApi" );
						if( method != null )
						{
							object[] parameter = { mesaApiUi };
							method.Invoke( _customPlugInList, parameter );
						}
					}
				}
				catch( System.IO.FileNotFoundException )
				{
					// Assembly.Load throws rather than returning null when the designer dll is missing.
				}
				catch( Exception ex )
				{
					MesaUtils.ShowErrMsg( ex.Message );
				}
			}
		}

		/// <summary>
		/// Customize is invoked as a static method with the view, the API and the custom list. Its
		/// int return becomes DesignerHeight, and a failure leaves the previous height in place.
		/// </summary>
		private void CustomizeForm()
		{
			try
			{
				if( MethodCustomize != null )
				{	
					object[] parameter = { this, this.MesaApiUi, _customPlugInList};
					_nDesignerHeight = (int)MethodCustomize.Invoke(null, parameter );
				}
			}
			catch ( Exception ex )
			{
				MesaUtils.ShowErrMsg( ex.Message );
			}

		}
		#endregion


		/// <summary>
		/// Test to see whether the message from app is to this control.
		/// </summary>
		/// <param name="mesaArgs"></param>
		/// <param name="plugInCtrl"></param>
		/// <returns></returns>
		public static bool MessageForThisControl( MesaWorkEventArgs mesaArgs, WinViewBase plugInCtrl )
		{
			// The default is true, so a message is accepted unless it carries a Guid that differs
			// from the current item. The check is skipped when there is no presenter or no current
			// item.
			bool bResult = true;
			Guid objID = Guid.Empty;

			if( mesaArgs != null &&
				plugInCtrl != null &&
				plugInCtrl.Controller != null &&
				Guid.Empty != plugInCtrl.Controller.ObjectId )
			{
				switch ( mesaArgs.WorkType )
				{
					case MesaWorkType.NewMesaObjectDetail :
						if( mesaArgs.Data is Guid )
							objID = ((Guid) mesaArgs.Data);
						else if( mesaArgs.Data is NameGuidType )
						{
							NameGuidType nameType = (NameGuidType)mesaArgs.Data;
							if( objID == nameType.GuidId || 
								plugInCtrl.WatchingObjectType == nameType.Type )
							{
								bResult = true;
							}
						}
						break;

					default :
						break;
				}

				// A Guid payload decides the result by exact match with the current item. A
				// NameGuidType payload leaves objID empty, so the result stays true.
				if( Guid.Empty != objID )
					bResult = ( objID == plugInCtrl.Controller.ObjectId );
			}

			return bResult;
		}

		/// <summary>
		/// Returns the name of the Item based on the control's ObjectId or PersonnelName property.
		/// </summary>
		/// <returns>String representing the Name of the current item.</returns>
		protected string GetObjectName()
		{
			return Controller.Name;
		}

		public void ResetControls()
		{
			// The previous loading state is restored afterwards, so calling this during initial
			// load does not mark the form as loaded.
			bool oldLoadingForm = loadingForm;			// save the current loading state
			loadingForm = true;							// this should be reset when we load

			ClearControls();

			loadingForm = oldLoadingForm;				// set it back to what it was
		}

		private bool AddNewObject(ref MesaWorkEventArgs mesaArgs)
		{
			bool result = false;

			if( MesaPluginWork != null &&
				mesaApiUi != null &&
				mesaArgs.Data is ArrayList )
			{
				ArrayList arlst = (ArrayList)mesaArgs.Data;
				// When the caller asked to relate the new item to the current one, the current
				// item's id is appended as a "relateto=" entry. Note that this mutates the
				// caller's list.
				if( arlst.Contains( "relatetocurrent" ) )
					arlst.Add( "relateto=" + Controller.ObjectId.ToString() );
			
				FirePluginToMesa(mesaArgs);
			}

			return result;
		}

		protected virtual string MesaObjectOpen( NameGuidType nameType )
		{
			string error = string.Empty;
			// A null or empty id returns a formatted error without sending anything to the host.
			// Otherwise the error is always empty, whether or not the host opened the item.
			if (nameType == null || Guid.Empty == nameType.GuidId)
			{
				error = MesaUtils.FormatErrorMsg("Unable to open a Mesa Item.", "Invalid object ID.");
				return error;
			}

			MesaWorkEventArgs mesaArgs = new MesaWorkEventArgs( MesaWorkType.OpenMesaObject, nameType );

			PluginToMesa( ref mesaArgs );

			return error;
		}


		protected void MesaObjectSave()
		{
			MesaWorkEventArgs mesaArgs = new MesaWorkEventArgs( MesaWorkType.SaveCurrentMesaObject, null );
			PluginToMesa( ref mesaArgs );
		}

		protected NameGuidType AddRelatedObject( int mesaObjType )
		{
			if( MainForm != null )
				return MainForm.LinkNewItem( mesaObjType, GetNameGuidType() );

			return null;
		}

		/// <summary>
		/// Puts a GuidId of the NameGuidType objects in the listbox into a 
		/// passed by reference ArrayList.
		/// </summary>
		/// <param name="lstBoxNameGuidType"></param>
		/// <param name="arlst"></param>
		/// <returns></returns>
		protected int GetObjectIdList( ListBox lstBoxNameGuidType, ref ArrayList arlst )
		{
			int numObjs = 0;
			NameGuidType objNameGuid = null;
			// Non-NameGuidType items and empty Guids are skipped. The ids are appended to arlst
			// without clearing it, and the return value counts only the ids added here.
			for( int i=0; i<lstBoxNameGuidType.Items.Count; i++ )
			{
				if( lstBoxNameGuidType.Items[i] is NameGuidType )
				{
					objNameGuid = (NameGuidType)lstBoxNameGuidType.Items[i];
					if( Guid.Empty != objNameGuid.GuidId )
					{
						arlst.Add( objNameGuid.GuidId );
						numObjs++;
					}
				}
			}
			
			return numObjs;
		}

		protected bool ValidAPI( bool showErrMsg )
		{
			return MesaApi.ValidAPI( mesaApiUi, showErrMsg );
		}

		/// <summary>
		/// Attempts to the set the Inactive State of the current Item and returns True if the
		/// inactive state changed, False if it didn't.
		/// </summary>
		/// <param name="inactive"></param>
		/// <returns></returns>
		protected bool SetInactiveStatus( bool inactive )
		{
			bool itChanged = false;
			// The API is called only when the state actually differs. The presenter is updated
			// only after the API reports success with an empty string.
			if( inactive != Controller.Inactive )
			{
				string error = mesaApiUi.MesaObjectSetInactive(Controller.ObjectId, inactive);
				if(error.Length > 0)
				{
					MesaUtils.ShowFormatedErrMsg("Unable to change the status on the item.", error);
				}
				else
				{
					Controller.Inactive = inactive;
					itChanged = true;
				}
			}
			return itChanged;
		}

		/// <summary>
		/// Set everything up that needs to be setup after the Mesa Plugin API is set, for
		/// instance the cbControls.
		/// </summary>
		/// <param name="mesaApiUi"></param>
		public void SetApi( MesaApiUi mesaApiUi )
		{ 
			this.mesaApiUi = mesaApiUi;
		}


		/// <summary>
		/// This is the method called from Mesa, all other methods are protected
		/// from the end user to prevent outside code from accessing things.
		/// </summary>
		/// <param name="nameGuidTypeChange"></param>
		public void MesaObjDetailChange( NameGuidTypeChange nameGuidTypeChange )
		{
			Controller.Update( nameGuidTypeChange );
		}

		/// <summary>
		/// Called from the Mesa application to tell the plugin it needs to refresh the
		/// current Mesa object.
		/// </summary>
		public void RefreshMesaObject()
		{
			Guid id = Controller.ObjectId;
			Controller.SetCurrentItem( id );
		}
		
		/// <summary>
		/// Sort the plugins in Alpha order if not using Workbenches.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo( object obj )
		{
			// Orders views by control Name. A non-view shows an error and sorts as equal,
			// returning 0.
			if( obj is WinViewBase )
			{
				return this.Name.CompareTo(((Control)obj).Name);
			}
			else
			{
				MesaUtils.ShowFormatedErrMsg("The compared item is not of the type MesaPlugInBase.");
				return 0;
			}
		}

		#region Class fields
		private List<ICBControl> cbControls = new List<ICBControl>();
		public IMainForm MainForm = null;
		Domain.CBRestRequestManager _requestManager = OutlookRequestManager.Instance;
		#endregion

		#region Access to Fields
		protected MesaApiUi MesaApiUi
		{
			get{ return mesaApiUi;}
		}

		public int FormDataId
		{
			get{ return formDataId;}
			set{ formDataId = value;}
		}

		public int FormDataHolderId
		{
			get{ return formDataHolderId;}
			set{ formDataHolderId = value;}
		}

		[Browsable(false)]
		public bool DataChanged
		{
			get{ return dataChanged;}
			set{ dataChanged = value;}
		}

		[Browsable(false)]
		public bool LoadingForm
		{
			get{ return loadingForm;}
		}

		[Browsable(false)]
		public bool LoadingFormData
		{
			get{ return loadingFormData;}
		}

		public bool PagerControl
		{
			get{ return pagerControl;}
			set{ pagerControl = value;}
		}

		/// <summary>
		/// Set by the designer on views that were laid out as design-time controls.
		/// </summary>
		public bool DesignTimeControl { get; set; }

		public int PrimarySubType
		{
			get {return primarySubType; }
			set {primarySubType = value; }
		}

		public bool ManualUpdates
		{
			get {return manualupdates; }
			set {manualupdates = value; }
		}

		public string Caption
		{
			get { return caption; }
			set { caption = value; }
		}

		public int WatchingObjectType
		{
			get { return watchingObjectType; }
			set { watchingObjectType = value; }
		}

		public int DesignedForObjectType
		{
			[DebuggerStepThrough]
			get { return designedForObjectType; }
			[DebuggerStepThrough]
			set { designedForObjectType = value; }
		}

		public string DesignerName
		{
			get { return designerName; }
			set { designerName = value; }
		}

		public int SubType
		{
			get { return subType; }
			set { subType = value; }
		}

		[Browsable(false)]
		public int DesignerHeight
		{
			get { return _nDesignerHeight; }
		}

		#endregion

		private new IContainer components;
		private ContextMenuStrip _contextMenuStrip;
		private ToolStripMenuItem renameToolStripMenuItem;
		private bool disableScrollWheelOnControls = true;

		public override string ToString()
		{
			// The caption is shown when it is set, for example in lists. Otherwise the type name
			// from the base implementation is used.
			if (string.IsNullOrEmpty(caption))
				return base.ToString();
			else
				return caption;
		}

		#region Form Designer Code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextMenuStrip1
			// 
			this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.renameToolStripMenuItem});
			this._contextMenuStrip.Name = "contextMenuStrip1";
			this._contextMenuStrip.Size = new System.Drawing.Size(118, 26);
			// 
			// renameToolStripMenuItem
			// 
			this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
			this.renameToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
			this.renameToolStripMenuItem.Text = "Rename";
			// 
			// WinViewBase
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Name = "WinViewBase";
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.WinViewBase_MouseUp);
			this.MouseEnter += new System.EventHandler(OnEnter);
			this._contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Private methods
		protected void ShowErrMsg( string msg )
		{
			// Marshals to the UI thread, because a message box must be owned by the thread that
			// created the control.
			if( this.InvokeRequired )
				this.Invoke( new ShowErrorMsgCallback(this.ShowErrMsg), new object[]{ msg } );
			else
				MesaUtils.ShowErrMsg( msg );
		}
		#endregion

		#region Private fields

		#region Plugin API specific fields
		private IFormPresenter _controller;
		private static Assembly _assemblyFormDesigner;
		private MesaApiUi mesaApiUi = null;
		private int formDataId = 0;
		private int formDataHolderId;
		private bool dataChanged;
		private bool pagerControl;
		private bool manualupdates;
		private bool loadingForm = true;
		private bool loadingFormData = false;
		private int primarySubType = 0;
		private string caption = string.Empty;
		private int watchingObjectType = 0;	// Plugins which are designed to listen to a specific type
		private int designedForObjectType = 0;
		private string designerName = "";
		private int subType = 0; // This is specifically set in the designer.
		#endregion Plugin API  specific fields
		#endregion Private fields

		#region Event Handlers

		/// <summary>
		/// Called from the MesaPluginBase when a control has taken focus, it will raise an event
		/// for Mesa to know that this object should be current -- be brought into focus.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnEnter(object sender, EventArgs e)
		{
			// Raised on MouseEnter, so simply hovering over the view asks the host to make this
			// item current.
			FirePluginToMesa(new MesaWorkEventArgs(MesaWorkType.BroadCastCurrentObject, null));
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Simple method to return a NameGuidType from the pieces of the BasePlugin.
		/// </summary>
		/// <returns></returns>
		public NameGuidType GetNameGuidType()
		{
			NameGuidType result = new NameGuidType();
			result.Name = _controller.Name;
			result.GuidId = _controller.ObjectId;
			result.Type = _controller.ObjectType;
			result.SubType = _controller.SubType;
			result.Inactive = _controller.Inactive;

			return result;
		}

		/// <summary>
		/// Allows the current Mesa object to integrate another object type as being related.
		/// </summary>
		/// <param name="linkedType"></param>
		/// <param name="numAdded"></param>
		/// <param name="numRemoved"></param>
		/// <param name="numTotal"></param>
		/// <returns></returns>
		public bool ChangeLinkedObjects( int linkedType, out int numAdded, out int numRemoved, out int numTotal )
		{
			numAdded   = 0;
			numRemoved = 0;
			numTotal   = 0;
			// Non-positive types return false without showing the dialog. The out counts stay 0
			// unless the user confirms with OK.
			if( linkedType > 0 )
			{
				using( MesaObjectRelationForm relationForm = new MesaObjectRelationForm( mesaApiUi ) )
				{
					relationForm.ParentObject = this.Controller.ToNameGuidType();
					relationForm.RelatedObjectType = linkedType;
					if( DialogResult.OK == relationForm.ShowDialog( this ) )
					{
						numAdded   = relationForm.RelatedAdded;
						numRemoved = relationForm.RelatedRemoved;
						numTotal   = relationForm.RelatedRemaining;
						return ((numAdded>0) || (numRemoved>0));
					}
				}
			}

			return false;
		}

		/// <summary>
		/// This is the mechanism for getting the name of the new item a window view is
		/// saving to Mesa.  It will ask the request manager for the subtype name of the
		/// object type this view is working with.
		/// </summary>
		/// <returns></returns>
		public string GetNewObjectName()
		{
			string newObjectName = string.Empty;
			if( this.MesaApiUi != null &&
				MesaApiUi.LoggedIn )
			{
				string subTypeName = string.Empty;
				int nSubType = Controller.SubType;
				// With no subtype, the first entry of the type list is used. This assumes the
				// request manager returns at least one entry.
				if( nSubType  > 0 )
				{
					subTypeName = _requestManager.SubTypeNameGet( DesignedForObjectType, nSubType );
				}
				else
				{
					SchemaObject[] objectTypes = _requestManager.GetObjectTypeList( true, DesignedForObjectType );
					subTypeName = objectTypes[ 0 ].Name;
				}
				// For example, a subtype named "Contact" produces "New Contact". The result stays
				// empty when there is no API or the user is not logged in.
				newObjectName = string.Format( "New {0}", subTypeName );
			}

			return newObjectName;
		}

		#endregion

		protected bool AllControlsEmpty()
		{
			return true;
		}

		/// <summary>
		/// Look in the controls collection until a MesaClassSelector is found.
		/// </summary>
		/// <param name="parentCtrl"></param>
		/// <returns></returns>
		protected MesaClassSelector GetSubTypeControl( Control parentCtrl )
		{
			MesaClassSelector classSelector = null;
			if( parentCtrl != null )
			{
				Control childCtrl = null;
				for( int n = 0; n < parentCtrl.Controls.Count; n++ )
				{
					childCtrl = parentCtrl.Controls[n];

					// Depth-first search that stops at the first selector found. It does not
					// descend into nested views, so their selectors are not returned.
					if( childCtrl is MesaClassSelector )
						classSelector = (MesaClassSelector) childCtrl;
					else if ( childCtrl.Controls.Count > 0 && !(childCtrl is WinViewBase ) )
						classSelector = this.GetSubTypeControl( childCtrl );

					if( classSelector != null )
						break;
				}
			}

			return classSelector;
		}


		#region Scroll Wheel
		/// <summary>
		/// Detaches what ctrl_ControlAdded attached, so a removed child does not keep a handler
		/// pointing at this view.
		/// </summary>
		void ctrl_ControlRemoved(object sender, ControlEventArgs e)
		{
			e.Control.MouseWheel -= new MouseEventHandler( ctrl_MouseWheel );
		}

		void ctrl_ControlAdded(object sender, ControlEventArgs e)
		{
			// Add the handler to the new control
			e.Control.MouseWheel += new MouseEventHandler(ctrl_MouseWheel);
		}
		#endregion

		/// <summary>
		/// Sets up the initial events for the plugin.  Right now, it only hooks up the mouse
		/// wheel handlers.
		/// </summary>
		/// <param name="parentControl">The primary control to be fed down, in this case the
		/// MesaPluginBase.</param>
		private void SetInitialEvents( Control parentControl )
		{
			// Walks only the direct children of the control passed in and does not recurse into
			// containers. Field controls and nested views forward their wheel to this view, and
			// value-changing editors are muted unless they are class selectors.
			if( parentControl != null &&
			    parentControl.Controls.Count > 0 )
			{
				Control curControl = null;

				for( int i=0; i<parentControl.Controls.Count; i++ )
				{
					curControl = parentControl.Controls[i];

					// Hook up all the mouse scroll wheel handlers to the MesaPluginBase
					if( curControl is CBFieldControl || curControl is WinViewBase)
					{
						curControl.MouseWheel += new MouseEventHandler(ctrl_MouseWheel);
					}

					if( curControl is MesaClassSelector )
					{
						// Class selectors keep their own scroll wheel behaviour.
					}
					else if( disableScrollWheelOnControls )
					{
						if( curControl is CBFieldControl )
						{
							((CBFieldControl)curControl).DisableScrollWheel = true;
						}
						else if( curControl is ComboBox ||
							     curControl is NumericUpDown ||
							     curControl is Infragistics.Win.UltraWinSchedule.UltraCalendarCombo )
						{
							curControl.MouseWheel += new MouseEventHandler(ctrl_MouseWheel);
						}
						else if( curControl is Infragistics.Win.UltraWinEditors.UltraComboEditor )
						{
							// Infragistics controls take some other work to get them to play along
							curControl.ControlAdded += new ControlEventHandler( ctrl_ControlAdded );
							curControl.ControlRemoved += new ControlEventHandler( ctrl_ControlRemoved );
						}
					}
				}
			}
		}

		/// <summary>
		/// Only wheel events that carry HandledMouseEventArgs are swallowed. Marking them handled
		/// keeps the hovered combo, spinner or calendar from changing its value, and the wheel is
		/// replayed on this view so the view scrolls instead.
		/// </summary>
		internal void ctrl_MouseWheel(object sender, MouseEventArgs e)
		{
			HandledMouseEventArgs eh = e as HandledMouseEventArgs;
			if( eh != null )
			{
				eh.Handled = true;

				OnMouseWheel( e );
			}
		}

		#region Initialization of Controls

		/// <summary>
		/// Installs the Controller's Validating event onto the contained controls
		/// which implement the ICBControl interface.  This allows MVP to take place 
		/// with the GUI.
		/// </summary>
		private void InitializeControls()
		{
			// The list is rebuilt from scratch, so ReInitialize does not register a control twice.
			// Validating and ValueChanged handlers are attached again on each call, though.
			cbControls.Clear();
			InitializeControls(this.Controls);
		}

		private void InitializeControls(Control.ControlCollection controlList)
		{
			Control controlOnPlugin;
			ICBControl currentCBControl;
			FieldLabel currentFieldLabel;

			for (int i = 0; i < controlList.Count; i++) 
			{
				controlOnPlugin = controlList[i];

				// if this is a panel, dig deeper
				if ( controlOnPlugin is Panel )
				{
					InitializeControls( controlOnPlugin.Controls );
					continue;
				}

				currentCBControl = controlOnPlugin as ICBControl;

				if ( currentCBControl != null )
				{
					cbControls.Add(currentCBControl);
					currentCBControl.Initialize( this, DesignedForObjectType, MesaApiUi );
					currentCBControl.Validating += new CancelEventHandler(ValidateControl);
				}
				else  if ( controlOnPlugin is FieldLabel )	// check to see if the field label is on the plugin
				{
					currentFieldLabel = controlOnPlugin as FieldLabel;
					currentFieldLabel.ContextMenuStrip = _contextMenuStrip;
				}

				// Add the value changed event handler if this is a CBFieldControl
				CBFieldControl fieldControl = currentCBControl as CBFieldControl;
				if ( fieldControl != null )
				{
					// Determine if we have to make this field readonly
					fieldControl.AlwaysReadOnly = Controller.IsReadOnly( fieldControl );
					
					// Handle value changed events
					fieldControl.ValueChanged += new EventHandler(OnValueChanged);

					// See if there are any errors for this field
					if ( Controller.GetFormulaError( fieldControl ) > 0 )
					{
						FormulaValidator formulaValidator = new FormulaValidator();
						formulaValidator.ControlToValidate = fieldControl;
						formulaValidator.ShowError();
					}
				}
			}
		}

		private void OnValueChanged( object sender, EventArgs e )
		{
			// Determine if we are loading form data
			if ( loadingFormData == true )
				return;

			ICBControl cbControl = sender as ICBControl;
			if ( cbControl != null )
			{
				_controller.ValueDidChange(cbControl);
			}
		}

		/// <summary>
		/// ValidateControl is the entry point of the GUI into the presentation tier
		/// of MVP.  It will be executed before the "LostFocus" event for every control
		/// registered to this method.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ValidateControl( object sender, CancelEventArgs e )
		{
			// Determine if we are just loading the form
			if ( loadingFormData == true )
				return;

			ICBControl cbControl = sender as ICBControl;

			// only validate controls that have actually been modified
			if ( cbControl != null && 
			     _controller.ControlModified(cbControl) )
			{
				if ( _controller.ValidateControl( cbControl ) == false )
				{
					e.Cancel = true;
					return;
				}
			}
		}

		#endregion

		#region Private methods
		/// <summary>
		/// Go through the controls and get the MaskEditors to set up correctly.
		/// </summary>
		/// <param name="ctrl"></param>
		private void UpdateMaskEditors( Control parentCtrl, bool hide, string defaultMask, string countryCode, bool forceMask )
		{
			MesaMaskEditor maskEditor = null;
			Control childCtrl = null;
			for( int n = 0; n < parentCtrl.Controls.Count; n++ )
			{
				childCtrl = parentCtrl.Controls[n];

				maskEditor = childCtrl as MesaMaskEditor;
				if( maskEditor != null )
				{
					maskEditor.HideCountryCode = hide;
					// An editor that already holds text keeps its mask unless forceMask is set.
					// Nested views are skipped because they apply their own settings.
					if( forceMask ||
						maskEditor.Text.Length == 0 )
					{
						maskEditor.InputMask = defaultMask;
						maskEditor.CountryCode = countryCode;
					}
				}
				else if ( childCtrl.Controls.Count > 0 && !(childCtrl is WinViewBase ) )
					UpdateMaskEditors( childCtrl, hide, defaultMask, countryCode, forceMask );
			}
		}
		#endregion

		#region Fire up Mesa application

		protected void FirePluginToMesa( MesaWorkType workType )
		{
			FirePluginToMesa( workType, null );
		}

		protected void FirePluginToMesa( MesaWorkType workType, object data )
		{
			FirePluginToMesa( new MesaWorkEventArgs( workType, data ) );
		}

		protected void FirePluginToMesa(MesaWorkEventArgs mesaArgs)
		{
			if( MesaPluginWork != null )
			{
				// Off the UI thread, the event is posted to the UI thread through the control's
				// BeginInvoke, so the caller does not wait for the host. On the UI thread, it runs
				// synchronously.
				if ( this.InvokeRequired )
					this.BeginInvoke(MesaPluginWork, this, mesaArgs);
				else
					MesaPluginWork.Invoke(this, mesaArgs);
			}
		}

		#endregion

		#region Utility methods

		/// <summary>
		/// Will open the current Mesa object.
		/// </summary>
		/// <param name="objectID"></param>
		public void OpenObject( Guid objectID )
		{
			if( objectID == Guid.Empty )
				return;

			NameGuidType nameType = mesaApiUi.GetNameGuidType( objectID );
			// Nothing happens for an empty id or an unknown item. MainForm must be set, because it
			// is used without a null check.
			if( nameType != null )
				MainForm.OpenItem( nameType );
		}

		/// <summary>
		/// Will open the specified attachment.
		/// </summary>
		/// <param name="attachmentId"></param>
		public void OpenAttachment( Guid attachmentId )
		{
			string error = string.Empty;
			MesaApiUi.OpenAttachmentWithProgress( attachmentId, out error );
		}

		/// <summary>
		/// Sends out an email to the specified email address, using the standard messaging DLL on the
		/// client computer.
		/// </summary>
		/// <param name="emailAddress">The email address where the email will be sent.</param>
		public void SendEmail( string emailAddress )
		{
			if( string.IsNullOrEmpty( emailAddress ) )
				return;

			try
			{
				EMailExternalForm f = new EMailExternalForm( emailAddress, this.MesaApiUi );
				if( System.Windows.Forms.DialogResult.OK == f.ShowDialog() )
				{
					// My Email Service is setup.
					if( f.UseCBMail && MesaApiUi != null )
					{
						// Use the built-in mail system.
						List<Guid> fromUsers = new List<Guid>();
						fromUsers.Add(	MesaApiUi.MyInformation.UserId );
						EmailRecipient toRecipient = new EmailRecipient( f.EmailAddress, RecipientType.To );

						// Mail a message to this user.
						MainForm.SendEmail( fromUsers, toRecipient, f.EmailSubject );
					}
					else
					{
						// the message body isn't included since the message body
						// should have already been copied to the clipboard.
						string mailto = string.Format( "mailto:{0}?subject={1}", f.EmailAddress, Uri.EscapeDataString( f.EmailSubject ?? string.Empty ) );
						string error = MesaUtils.ShellExecProcess( mailto, string.Empty );
						if( error.Length > 0 )
							ShowErrMsg( error );
						else
						{
							// Handle History efforts
							string historyWithEmail = string.Empty;
							MesaApiUi.GetUserSetting( "HistoryWithEmail", ref historyWithEmail );
							// History is written only after the mail client starts without error
							// and the user setting is "true", compared without regard to case.
							if( historyWithEmail.ToLower() == "true" )
							{
								Guid historyId = Guid.Empty;
								string body = "Subject: " + f.EmailSubject;
								string title = "External EMail - " + body;

								error = MesaApiUi.MesaObjectCreateHistory( title, body, this.Controller.ObjectId, ref historyId );
								if( error.Length > 0 )
									MesaApiUi.ShowErrMsg( error );
							}
						}
					}
				}
			}
			catch( System.Exception ex )
			{
				ShowErrMsg( "ERROR: Unable to initiate an email message.\n\nReason:" + ex.Message );
			}
		}

		#endregion

		private void WinViewBase_MouseUp( object sender, MouseEventArgs e )
		{
			// After a left click, focus moves from the active field control to a top-level
			// FieldLabel with the same field id. Only direct children are searched.
			if( e.Button == MouseButtons.Left )
			{
				CBFieldControl cbControl = this.ActiveControl as CBFieldControl;
				if( cbControl != null )
				{
					string fieldId = cbControl.FieldId;
					if( !string.IsNullOrEmpty( fieldId ) )
					{
						FieldLabel aLabel;
						for( int c = 0; c < this.Controls.Count; c++ )
						{
							aLabel = this.Controls[c] as FieldLabel;
							if( aLabel != null && aLabel.FieldId == fieldId )
							{
								this.ActiveControl = aLabel;
								break;
							}
						}
					}
				}
			}
		}
	}
}
