namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Row of CardholderCars_GetCars. No caller reads a column of it yet, so it has no properties.
    /// </summary>
    public class Car
    {
    }
}
