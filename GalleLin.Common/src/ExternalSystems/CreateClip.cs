/*
 * Carries a camera identifier and an alarm identifier as settable integer properties.
 */
namespace GalleLin.Common.ExternalSystems
{
	public class CreateClip
	{
		public int CameraID {get;set;}
		public int AlarmID { get; set; }
	}
}
