/*
 * One page of User records; ToString prints, for example, "Users: 250 - 2 of 3".
 */
namespace GalleLin.Communicators.MobileLockOneCommon.API.Models.User
{
    public class UserListResponse: ListResponseModel<User>
    {
        public override string ToString() => "Users: " + base.ToString();
    }
}
