namespace GalleLin.Common
{
    public enum AccessLevelObjectType
    {
        /// <summary>
        /// Values start at 1, so 0 means none of these types.
        /// </summary>
        Door = 1,
        Floor = 2,
        Group = 3
    }

}
