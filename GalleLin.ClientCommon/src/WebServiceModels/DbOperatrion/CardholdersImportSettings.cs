/*
 * Holds the options of a cardholder import from a file: where the file is, its format, whether it
 * has a header row, how access levels and new drop-down entries are treated, the import rules and
 * the column-to-field maps. Every setter passes through the base class's Set, as in the export and
 * delete settings.
 */
using GalleLin.Common;
using System.Collections.ObjectModel;

namespace GalleLin.ClientCommon.WebServiceModels.DbOperatrion;

/// <summary>
/// Importing cardholders from a file.
/// </summary>
public class CardholdersImportSettings : BaseHardwareClass
{
    private string filePath;
    public string FilePath
    {
        get { return filePath; }
        set { Set(ref filePath, value); }
    }

    private ExportFileFormat importFormat;
    public ExportFileFormat ImportFormat
    {
        get { return importFormat; }
        set { Set(ref importFormat, value); }
    }

    private bool headerIncluded;
    public bool HeaderIncluded
    {
        get { return headerIncluded; }
        set { Set(ref headerIncluded, value); }
    }

    private bool dontReplaceAccessLevel;
    public bool DontReplaceAccessLevel
    {
        get { return dontReplaceAccessLevel; }
        set { Set(ref dontReplaceAccessLevel, value); }
    }

    private bool importNewDropDownEntries;
    public bool ImportNewDropDownEntries
    {
        get { return importNewDropDownEntries; }
        set { Set(ref importNewDropDownEntries, value); }
    }

    private ImportRules importRules;
    public ImportRules ImportRules
    {
        get { return importRules; }
        set { Set(ref importRules, value); }
    }

    /// <summary>
    /// Unlike MappedFields and Fields in the delete and export settings, this collection starts as
    /// null, so it must be assigned before any map is added.
    /// </summary>
    private ObservableCollection<CardholderFieldMap> fields;
    public ObservableCollection<CardholderFieldMap> Fields
    {
        get { return fields; }
        set { Set(ref fields, value); }
    }

}
