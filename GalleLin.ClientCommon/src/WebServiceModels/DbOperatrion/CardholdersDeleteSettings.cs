using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.DbOperatrion;

/// <summary>
/// Deleting the cardholders listed in a file: the file, its format and the columns that identify a cardholder.
/// </summary>
public class CardholdersDeleteSettings : BaseHardwareClass
{
    private string fileName;
    public string FileName
    {
        get { return fileName; }
        set { Set(ref fileName, value); }
    }

    private ExportFileFormat fileFormat;
    public ExportFileFormat FileFormat
    {
        get { return fileFormat; }
        set { Set(ref fileFormat, value); }
    }

    private bool headerIncluded;
    public bool HeaderIncluded
    {
        get { return headerIncluded; }
        set { Set(ref headerIncluded, value); }
    }

    private ObservableCollection<CardholderFieldMap> mappedFields = new();
    public ObservableCollection<CardholderFieldMap> MappedFields
    {
        get { return mappedFields; }
        set { Set(ref mappedFields, value); }
    }

}
