/*
 * Writes exceptions to a stream and reads them back as ExecutionException.
 */
using System;
using System.IO;

namespace GalleLin.Common
{
	public interface IExceptionSerializer
	{
		void Serialize(Exception exception, Stream stream);
		ExecutionException Deserialize(Stream stream);
	}
}
