namespace GalleLin.Ultra.UI.Cardholders
{
    /// <summary>
    /// The floors the FENRIVEX app may open: the doors screen on the elevators' floors
    /// (FENRIVEXCache.FENRIVEXFloorsPreLoadCache fills it as a FENRIVEXAvailableDoors).
    /// </summary>
    public class FENRIVEXAvailableFloors : FENRIVEXAvailableDoors
    {
    }
}
