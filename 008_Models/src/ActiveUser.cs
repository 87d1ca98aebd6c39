/*
 * Plain holder for a user's id and name, with no behavior.
 */
using System;

namespace Models
{
    public class ActiveUser
    {
        #region ****************** properties ****************

        public Guid UserId { get; set; }
        public string UserName { get; set; }

        #endregion

    }
}
