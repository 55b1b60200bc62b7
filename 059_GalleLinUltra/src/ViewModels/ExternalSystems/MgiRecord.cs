namespace GalleLin.Ultra.ViewModels.ExternalSystems;

public class MgiRecord
{
}
