/*
 * Pairs an API method name with its request type; the parameterless constructor defaults the type
 * to Get and leaves the name unset.
 */
namespace Domain
{
    public class RequestMethod
	{
		#region Properties

		public string MethodName { get; set; }
		public RequestType RequestType { get; set; }

		#endregion Properties

		#region Methods

		public RequestMethod()
		{
			this.RequestType = Domain.RequestType.Get;
		}

		public RequestMethod(string methodName, RequestType requestType)
		{
			this.MethodName = methodName;
			this.RequestType = requestType;
		}

		#endregion Methods
	}
}
