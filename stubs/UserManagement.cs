// Stand-in for the maker's sign-in service (QUASARA_03_UserManagement), which can't be had and is
// not rebuilt: one operator, named after the machine's user, is signed in and holds the
// channel-setting right "SystemSetChannel". No login dialog, no user store.
using System;
using System.Collections.Generic;

namespace QUASARA_03_UserManagement
{
    public class AuthorityDetail
    {
        public string AuthorName;
    }

    public class UserAuthority
    {
        public List<AuthorityDetail> AuthorityDetailList = new List<AuthorityDetail>();
    }

    public class User
    {
        public string Name;
        public UserAuthority UserAuthority = new UserAuthority();
    }

    public class UserLoginInfo
    {
        public enum AuthorDetailEnum
        {
            设置通道两列
        }

        public User logedUser;
    }

    public delegate void delLogedUserChanged(User logedUser);

    public class UserManageCls
    {
        public static UserLoginInfo mUserLoginInfo = new UserLoginInfo()
        {
            logedUser = new User()
            {
                Name = Environment.UserName,
                UserAuthority = new UserAuthority()
                {
                    AuthorityDetailList = new List<AuthorityDetail>() { new AuthorityDetail() { AuthorName = "SystemSetChannel" } }
                }
            }
        };

        public static event delLogedUserChanged eventLogedUserChanged;

        /// <summary>
        /// Answers from the logged user's list; false with no user or without the right.
        /// </summary>
        public static bool CheckAuthority(UserLoginInfo.AuthorDetailEnum detail)
        {
            string t_Name = detail == UserLoginInfo.AuthorDetailEnum.设置通道两列 ? "SystemSetChannel" : detail.ToString();
            User t_User = mUserLoginInfo.logedUser;
            return t_User != null && t_User.UserAuthority.AuthorityDetailList.Exists(obj => obj != null && obj.AuthorName == t_Name);
        }
    }
}
