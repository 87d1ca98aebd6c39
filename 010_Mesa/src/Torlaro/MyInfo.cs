using System;

using MesaUtilities;

namespace Torlaro
{
    /// <summary>
    /// Provides reference can be shared with outside DLLs. This is used when we have to provide an object as arguments
    /// to a method which are in another outside DLL. This object is used as arguments for the method and tells the method
    /// who is the current user.
    /// </summary>
    [Serializable]
    public class MyInfo
    {
        /// <summary>
        /// Creates an object that serves as a reference to specify a user.
        /// </summary>
        public MyInfo()
        {
        }

        /// <summary>
        /// Creates an object that serves as a reference to the given user.
        /// </summary>
        /// <param name="myInfoUser">MesaObject which contains Name and ObjectId.</param>
        public MyInfo(MesaObject myInfoUser)
        {
            // The field starts null here, so this always copies the given user into a new object.
            if (this.myInfoUser == null) {
                this.myInfoUser = new MesaObject();
                this.myInfoUser.Copy(myInfoUser);
            }
        }

        /// <summary>
        /// Gets a copy of the MesaObject object used for identifying a user.
        /// </summary>
        public MesaObject MyInfoUser { get { return this.myInfoUser.Clone(); } }

        /// <summary>
        /// Gets the user's guid which identifies the current user.
        /// </summary>
        public Guid UserId { 
			get 
			{ 
				Guid result = Guid.Empty;
				if(myInfoUser!=null)
					result = myInfoUser.ObjectId;

				return result;
			} 
		}

        /// <summary>
        /// Empty when no user is set.
        /// </summary>
        public string UserName
        {
            get
            {
				string result = String.Empty;
				if (myInfoUser != null)
					result = myInfoUser.Name;

				return result;
            }
        }

		/// <summary>
		/// Gets the NameGuidType used for identifying a user.
		/// </summary>
		public NameGuidType UserNameType
		{
			get
			{
				NameGuidType nameType = null;
				if (myInfoUser != null)
					nameType = myInfoUser.GetNameGuidType();

				return nameType;
			}
		}

		/// <summary>
		/// Sets the object. Used for outside users of this class.
		/// </summary>
		/// <param name="myInfoUser">MesaObject which contains Name and ObjectId.</param>
		public void SetUserObject(MesaObject myInfoUser)
		{
			if( this.myInfoUser == null)
				this.myInfoUser = new MesaObject();
			else
				this.myInfoUser.Clear();

			this.myInfoUser.Copy(myInfoUser);
		}

		/// <summary>
		/// Clears the object.
		/// </summary>
		public void Clear()
		{
			// Clears the held user in place but keeps the object, so UserId afterwards reads
			// whatever a cleared object holds.
			if (myInfoUser != null)
				myInfoUser.Clear();
		}

        private MesaObject myInfoUser = null;
    }
}
