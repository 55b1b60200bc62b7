/*
 * Names a Tableau report by its file and whether it is global, the same two facts TableauPlugin
 * holds for a plugin, each behind Set.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.ExternalSystems;

/// <summary>
/// A Tableau report of a plugin.
/// </summary>
public class TableauReport : BaseHardwareClass
{
    private string fileName;
    public string FileName
    {
        get { return fileName; }
        set { Set(ref fileName, value); }
    }

    private bool isGlobal;
    public bool IsGlobal
    {
        get { return isGlobal; }
        set { Set(ref isGlobal, value); }
    }

}
