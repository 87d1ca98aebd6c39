/*
 * Loads and saves the audit log filter for one grid on behalf of an IAuditLogFilterView.
 * Initialize fills the view's users list first and the saved filter second, so the filter's user
 * can be selected among the loaded items. The filter is kept as a string under the value name
 * "filter" of the grid's registry key. ToArgs writes that string and FromArgs reads it back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Mesa;
using MesaUtilities;

namespace SolvoTro
{
    internal class AuditLogFilterPresenter
    {
        #region Declarations

        private string _gridID;
        private MesaApiUi _mesaApiUi;
        private IAuditLogFilterView _view;

        private List<Role> _users = new List<Role>();
        private AuditLogFilter _filter = new AuditLogFilter();

        #endregion

        #region Constructors

        public AuditLogFilterPresenter(IAuditLogFilterView view)
        {
            _view = view;
        }

        #endregion

        #region Public Methods

        public void Initialize(object mesaApi, string gridID)
        {
            _mesaApiUi = mesaApi as MesaApiUi;
            _gridID = gridID;
            
            LoadUsersList();
            LoadFilter();

        }

        public void LoadUsersList()
        {
            // When not logged in, the view's user list is never filled, though Initialize still
            // goes on to LoadFilter.
            if (!_mesaApiUi.LoggedIn)
                return;
            
            List<Role> allUsers = _mesaApiUi.UserObjects.GetFullRoleList();
            if (allUsers.Count > 0)
            {
                Role user = null;
                for (int i = 0; i < allUsers.Count; i++)
                {
                    user = allUsers[i];

                    //only accept valid users
                    if (user.RoleId != Guid.Empty && user.RoleType == RoleType.User)
                    {
                        // Kept roles are those with a non-empty id and a RoleType of User.
                        _users.Add(user);
                    }
                }
            }

            _view.LoadUsersList(_users);
        }

        public void LoadFilter()
        {
            string args = string.Empty;
            // When nothing is stored, the default AuditLogFilter created with the presenter is
            // shown.
            if (_mesaApiUi.RegistryGetKeyValue(_gridID, "filter", ref args))
            {
                _filter.FromArgs(args);
            }

            _view.LoadFilter(_filter);

            // Users without the AuditLog right are tied to their own user id, whatever the saved
            // filter held.
            if(!_mesaApiUi.HasSecurityRights(UserPermissions.AuditLog))
            {
                _view.RestrictUserFilter(_mesaApiUi.MyInformation.UserId);
            }
        }

        public void SaveFilter()
        {
            _filter = _view.GetFilter();
                        
            // Stores the same string format that LoadFilter parses with FromArgs.
            _mesaApiUi.RegistrySetKeyValue(_gridID, "filter", _filter.ToArgs());
        }

        #endregion

        #region Public properties

        public Image UserImage
        {
            get
            {
                return _mesaApiUi.ImageManager.GetImage(ContactFields.ObjectType, ImageSize.Sixteen);
            }
        }

        public AuditLogFilter Filter
        {
            get
            {
                // Re-reads the view on each access, replacing any filter loaded earlier.
                _filter = _view.GetFilter();
                return _filter;
            }
        }

        #endregion
    }
}
