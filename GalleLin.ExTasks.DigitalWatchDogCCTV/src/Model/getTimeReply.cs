/*
 * Time zone fields of the /api/getTime reply, both kept as text.
 */
namespace GalleLin.ExTasks.DigitalWatchDogCCTV.Model;

public class getTimeReply
{
  public string timeZoneOffset { get; set; }

  public string timeZoneId { get; set; }
}
