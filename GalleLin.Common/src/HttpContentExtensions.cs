using System;
using System.Net.Http;
using System.IO;

namespace GalleLin.Common
{
	/// <summary>
	/// Вспомогательный класс для работы с <see cref="HttpContent"/>.
	/// </summary>
    public static class HttpContentExtensions
    {
		/// <summary>
		/// Saves the content to a file; the returned task completes after the copy finishes and the
		/// stream is closed, and fails with the copy's error if the copy failed.
		/// </summary>
		public static System.Threading.Tasks.Task ReadAsFileAsync(this HttpContent content, string filename, bool overwrite)
        {
			string pathname = Path.GetFullPath(filename);

			// Throws before the file is opened, so with overwrite false an existing file is left
			// untouched.
			if (!overwrite && File.Exists(filename))
            {
				throw new InvalidOperationException(String.Format("File {0} already exists.", pathname));
			}

			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(pathname, FileMode.Create, FileAccess.Write, FileShare.None);
				// The stream is closed in the continuation, not here, because the copy is still
				// running when this method returns.
				return content.CopyToAsync(fileStream).ContinueWith(copyTask => { fileStream.Close(); copyTask.GetAwaiter().GetResult(); });
			}
			catch
			{
				// Only reached if opening or starting the copy throws synchronously; the stream
				// may be null if the constructor failed.
				if (fileStream != null)
					fileStream.Close();
				throw;
			}
		}
	}
}
