using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury;

/// <summary>
/// A Mercury reader technology.
/// </summary>
public class MercuryReaderTechnology : BaseHardwareClass
{

}
