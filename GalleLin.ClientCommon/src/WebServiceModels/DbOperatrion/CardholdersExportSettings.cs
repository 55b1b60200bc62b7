using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.DbOperatrion;

/// <summary>
/// Exporting cardholders to a file: its format, the fields and whether images go with them
/// (named as the scheduler's export request).
/// </summary>
public class CardholdersExportSettings : BaseHardwareClass
{
    private ExportFileFormat exportFormat;
    public ExportFileFormat ExportFormat
    {
        get { return exportFormat; }
        set { Set(ref exportFormat, value); }
    }

    private ObservableCollection<CardholderFieldMap> fields = new();
    public ObservableCollection<CardholderFieldMap> Fields
    {
        get { return fields; }
        set { Set(ref fields, value); }
    }

    private bool incudeImages;
    public bool IncudeImages
    {
        get { return incudeImages; }
        set { Set(ref incudeImages, value); }
    }
}
