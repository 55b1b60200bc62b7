/*
 * Counts the records a download added, removed, updated or fulled; it counts as completed only
 * while Error stays empty.
 */
using GalleLin.AssaAbloyWrapper.Management;

namespace GalleLin.Communicators.AssaAbloyCommunicator;

public class DownloadResult
{
	public int    Added;
	public int    Removed;
	public int    Updated;
	public int    Fulled;
	public int    ProcessedAll => Added + Removed + Updated + Fulled;

	public bool   Completed    => Error == "";
	public string Error = "";
}
