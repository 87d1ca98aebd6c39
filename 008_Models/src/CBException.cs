/*
 * Exception that carries an ErrorCodes value. The int code is converted with
 * MesaUtilsBase.ParseEnumerator, which also receives GENERIC_CONTROL_ERROR, the value the field
 * starts with.
 */
using System;
using MesaUtilities;

namespace Models
{
	[Serializable]
	public class CBException : Exception
	{
		private ErrorCodes _errorCode = ErrorCodes.GENERIC_CONTROL_ERROR;

		public CBException(string message, int errorCode) : base(message)
		{
			_errorCode = MesaUtilsBase.ParseEnumerator(errorCode, ErrorCodes.GENERIC_CONTROL_ERROR);
		}

		public ErrorCodes ErrorCode => _errorCode;
	}
}
