/*
 * Shape of one camera entry returned by the /ec2/getCamerasEx request.
 */
namespace GalleLin.ExTasks.DigitalWatchDogCCTV.Model;

public class getCamerasEx
{
  public string name { get; set; }

  public string url { get; set; }

  public string id { get; set; }

  public string status { get; set; }
}
