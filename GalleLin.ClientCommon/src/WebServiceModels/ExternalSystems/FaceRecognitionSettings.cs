using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// The face recognition settings: the cardholder groups it knows.
/// </summary>
public class FaceRecognitionSettings : BaseHardwareClass
{
    private ObservableCollection<FaceRecognitionCardholderGroup> cadrholderGroups = new();
    public ObservableCollection<FaceRecognitionCardholderGroup> CadrholderGroups
    {
        get { return cadrholderGroups; }
        set { Set(ref cadrholderGroups, value); }
    }

}
