namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Row of AlarmEventDefinitionHotCommands_GetList. No caller reads a column of it yet, so it has no
    /// properties.
    /// </summary>
    public class AlarmEventDefinitionHotCommand
    {
    }
}
