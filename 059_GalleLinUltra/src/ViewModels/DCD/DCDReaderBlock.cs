namespace GalleLin.Ultra.ViewModels.DCD;

public class DCDReaderBlock
{
}
