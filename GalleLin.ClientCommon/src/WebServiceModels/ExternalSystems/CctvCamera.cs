/*
 * Models a camera whose settings in its own system travel as a JSON string and are edited as typed
 * objects. Reading Extra serializes whichever typed model is cached, checking the MGI model first,
 * and otherwise returns the stored text. MGICamera and DigitalWatchdogCamera parse the stored text
 * only when CCTVType matches and nothing is cached yet, otherwise returning the cached object or
 * null. They keep the result, so changes made on the returned object appear in the next Extra
 * read. Setting Extra drops both cached models, so the next typed read parses the new text.
 */
using Newtonsoft.Json;
using GalleLin.Common;
using DigitalWatchdogCameraModel = GalleLin.ExTasks.DigitalWatchDogCommon.Camera;
using MgiCameraModel = GalleLin.ExTasks.SoltaVo.Models.Camera;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// A CCTV camera. Extra holds, as JSON, the settings of the camera in its own system (CCTVType);
/// MGICamera and DigitalWatchdogCamera are those settings, read from Extra and written back to it.
/// </summary>
public class CctvCamera : BaseHardwareClass
{
    private CCTVType cctvType;
    private string extra;
    private MgiCameraModel mgiCamera;
    private DigitalWatchdogCameraModel digitalWatchdogCamera;

    public CCTVType CCTVType
    {
        get { return cctvType; }
        set { Set(ref cctvType, value); }
    }

    public string Extra
    {
        get
        {
            // A cached typed model wins over the stored text, so edits made through MGICamera are
            // what gets serialized.
            if (mgiCamera != null)
            {
                return JsonConvert.SerializeObject(mgiCamera);
            }
            if (digitalWatchdogCamera != null)
            {
                return JsonConvert.SerializeObject(digitalWatchdogCamera);
            }
            return extra;
        }
        set
        {
            // Both caches are cleared even when the text is unchanged, so the getter then returns
            // this text rather than a stale typed model.
            mgiCamera = null;
            digitalWatchdogCamera = null;
            Set(ref extra, value);
        }
    }

    [JsonIgnore]
    public MgiCameraModel MGICamera
    {
        get
        {
            if (mgiCamera == null && CCTVType == CCTVType.MGI)
            {
                // When the text yields null, a new default model is cached instead, so callers of
                // a matching type get an object.
                mgiCamera = JsonConvert.DeserializeObject<MgiCameraModel>(extra ?? string.Empty) ?? new MgiCameraModel();
            }
            return mgiCamera;
        }
    }

    [JsonIgnore]
    public DigitalWatchdogCameraModel DigitalWatchdogCamera
    {
        get
        {
            if (digitalWatchdogCamera == null && CCTVType == CCTVType.DigitalWatchDog)
            {
                digitalWatchdogCamera = JsonConvert.DeserializeObject<DigitalWatchdogCameraModel>(extra ?? string.Empty) ?? new DigitalWatchdogCameraModel();
            }
            return digitalWatchdogCamera;
        }
    }

    private object cameraField;
    public object Camera
    {
        get { return cameraField; }
        set { Set(ref cameraField, value); }
    }

    private string cctvServerName;
    public string CctvServerName
    {
        get { return cctvServerName; }
        set { Set(ref cctvServerName, value); }
    }

    private string doorObjectName;
    public string DoorObjectName
    {
        get { return doorObjectName; }
        set { Set(ref doorObjectName, value); }
    }

    private GalleLin.Common.ObjectType doorObjectType;
    public GalleLin.Common.ObjectType DoorObjectType
    {
        get { return doorObjectType; }
        set { Set(ref doorObjectType, value); }
    }

    private bool isChecked;
    public bool IsChecked
    {
        get { return isChecked; }
        set { Set(ref isChecked, value); }
    }
}
