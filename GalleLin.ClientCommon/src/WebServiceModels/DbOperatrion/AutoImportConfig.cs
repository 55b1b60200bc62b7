using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.DbOperatrion;

/// <summary>
/// The cardholders auto import: how the columns of the import file map to the cardholder fields.
/// </summary>
public class AutoImportConfig : BaseHardwareClass
{
    public ObservableCollection<CardholderFieldMap> FieldMaps { get; set; } = new();
}
