/*
 * Exception type for cardholder import failures, with the three usual constructors passing message
 * and inner exception to the base class.
 */
using System;

namespace GalleLin.ServerCommon.Services.CardholdersImport
{
	internal class ImportException : Exception
	{
		public ImportException()
		{

		}

		public ImportException(string message)
			: base(message)
		{

		}

		public ImportException(string message, Exception innerException)
			: base(message, innerException)
		{

		}
	}
}
