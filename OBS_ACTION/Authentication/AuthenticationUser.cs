/*
 * Checks a user's credentials against the user service and decides whether the app may be used on
 * this machine. Admins pass once the login succeeds; other users must be active and must log in
 * from the machine whose hardware hash is stored on their account. Each successful path then pulls
 * the user's action config and the available gifts into the local context. Failures show a
 * notification window and return false.
 */
using OBS_ACTION.CORE.Models;
using OBS_ACTION.Hepler;
using OBS_ACTION.SERVICE.DbLocal;
using OBS_ACTION.SERVICE.IService;
using OBS_ACTION.SERVICE.Service;
using OBS_ACTION.UI.PageNofication;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace OBS_ACTION.Authentication
{
    public class AuthenticationUser
    {
        public readonly MD5HashService _md5HashService;
        public readonly HardwareInfo _hardwareInfo;
        public readonly ContextLocal _contextLocal;
        private readonly IUserAppService _userAppService;
        private readonly IActionConfigService _actionConfigService;
        private readonly IGiftAvalibleService _giftAvalibleService;

        public AuthenticationUser(MD5HashService md5HashService, IUserAppService userAppService, HardwareInfo hardwareInfo, IActionConfigService actionConfigService, IGiftAvalibleService giftAvalibleService, ContextLocal contextLocal)
        {
            _md5HashService = md5HashService;
            _userAppService = userAppService;
            _hardwareInfo = hardwareInfo;
            _actionConfigService = actionConfigService;
            _giftAvalibleService = giftAvalibleService;
            _contextLocal = contextLocal;
        }
        /// <summary>
        /// Returns true only after the local data refresh has run; it returns false on a failed
        /// login, an inactive non-admin, a hardware mismatch or any exception.
        /// </summary>
        public async Task<bool> AuthenCheck(string userName, string pass)
        {
            try
            {
                // Kiểm tra đăng nhập
                bool isAuthenSuccess = await _userAppService.Login(userName, pass);
                if (!isAuthenSuccess)
                {
                    NoficationShow("Vui Lòng Kiểm Tra Thông Tin Tài Khoản !!!");
                    return false;
                }

                // Lấy thông tin người dùng
                var user = await _userAppService.GetByname(userName);

                // Nếu là admin thì cập nhật cơ sở dữ liệu và cho phép đăng nhập
                if (user.IsAdmin)
                {
                    // Admins skip both the active-flag check and the hardware hash check.
                    await UpdateLocalDatabase(user);
                    return true;
                }

                // Nếu tài khoản không hoạt động
                if (!user.IsActive)
                {
                    NoficationShow("Không Thể Kết Nối Tới Hệ Thống !!!");
                    return false;
                }

                // Xử lý HashVerify
                return await VerifyUserKey(user);
            }
            catch (Exception)
            {
                // Any exception on this path, including from the local refresh, ends here with a
                // generic message instead of reaching the caller.
                NoficationShow("Có Lỗi Xảy Ra Khi Kiểm Tra Tài Khoản !!!");
                return false;
            }
        }

        private async Task UpdateLocalDatabase(UserApp userApp)
        {
            // A null config is not applied, but the reload below can still run if gifts exist.
            var config = await _actionConfigService.GetByNameUser(userApp.UserName);
            if(config != null)
            {
                _contextLocal.UpdateActionConfig(config);
            }

            var gift = await _giftAvalibleService.GetAll();
            // Reloads when either source has entries, e.g. 0 configs and 3 gifts still reloads;
            // with both empty it only notifies, and the caller still returns true.
            if (gift.Count > 0 || (config != null && config.Count > 0))
            {
                _contextLocal.ReloadData(config, gift, userApp);
            }
            else
            {
                NoficationShow("Không Thể Truy Cập Data Của Bạn Trên Hệ Thống !!!");
            }
        }

        private async Task<bool> VerifyUserKey(UserApp user)
        {
            string currentHash = _md5HashService.ComputeHash(_hardwareInfo.GetVeryfyKey());

            // An empty stored hash means the account has no machine bound yet, so the first login
            // binds it by saving this machine's hash before loading data.
            if (user.HashVerify == string.Empty)
            {
                await _userAppService.UpdateKey(user.Id, currentHash);
                await UpdateLocalDatabase(user);
                return true;
            }

            // A later login from another machine produces a different hash and falls through to
            // the rejection below.
            if (user.HashVerify == currentHash)
            {
                await UpdateLocalDatabase(user);
                return true;
            }

            NoficationShow("Vui Lòng Login Đúng Máy Đã Đăng Kí");
            return false;
        }

        public static void NoficationShow(string Text)
        {
            var viewNofication = new NoficationWindow(Text);
            viewNofication.Show();
        }
    }
}
