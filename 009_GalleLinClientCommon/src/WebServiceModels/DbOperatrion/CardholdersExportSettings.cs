using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DbOperatrion;

public class CardholdersExportSettings
{
}
