/*
 * Shape of the /api/getTime response: an error text plus a reply.
 */
namespace GalleLin.ExTasks.DigitalWatchDogCCTV.Model;

public class getTime
{
  public string errorString { get; set; }

  public getTimeReply reply { get; set; }
}
