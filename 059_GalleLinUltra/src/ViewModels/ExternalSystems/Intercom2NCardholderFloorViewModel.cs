namespace GalleLin.Ultra.ViewModels.ExternalSystems;

public class Intercom2NCardholderFloorViewModel
{
}
