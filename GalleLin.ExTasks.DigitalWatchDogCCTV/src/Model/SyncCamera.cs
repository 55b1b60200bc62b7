/*
 * Holds a camera description parsed from a stored database row together with that row, so
 * synchronization can match rows by device id.
 */
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ExTasks.DigitalWatchDogCommon;

namespace GalleLin.ExTasks.DigitalWatchDogCCTV.Model;

public class SyncCamera
{
  public SyncCamera(Camera dwCamera, CCTVCamera dbCamera)
  {
    this.DwCamera = dwCamera;
    this.DbCamera = dbCamera;
  }

  public Camera DwCamera { get; set; }

  public CCTVCamera DbCamera { get; set; }
}
