/*
 * Numbers access-level object kinds 1 to 9; the default value 0 names none.
 */
namespace GalleLin.Common
{
    public enum AccessLevelObjectType
    {
        Door = 1,
        Floor = 2,
        Group = 3,
        Controller = 4,
        DoorInLevel = 5,
        FloorInLevel = 6,
        MODEM = 7,
        Reader = 8,
        Site = 9,
    }

}
