namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Row of OperatorLevelRights_GetList_Mobile. No caller reads a column of it yet, so it has no
    /// properties.
    /// </summary>
    public class OperatorLevelRightMobile
    {
    }
}
