/*
 * Image kinds are numbered from 1, so the default value 0 matches no named member.
 */
namespace GalleLin.Common
{
    public enum ImageType
    {
        CardholderImage = 1,
        CardholderSign = 2,
        Front = 3,
        Image = 4,
    }
}
