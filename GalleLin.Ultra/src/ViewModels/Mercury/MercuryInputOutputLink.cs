/*
 * Declares an empty class that carries no data and no behavior.
 */
namespace GalleLin.Ultra.ViewModels.Mercury;

public class MercuryInputOutputLink
{
}
