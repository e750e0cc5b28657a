/*
 * Signs the user in and remembers credentials between runs. On construction it reads the UserInfo
 * section through IConfiguration and, when RememberMe is set, pre-fills the form with the
 * decrypted password. btnLogin_Click awaits AuthenticationUser.AuthenCheck behind a loading
 * overlay. On success it rewrites the UserInfo section of appsettings.json and opens IndexWindow,
 * and the third failure shows a closing notice. Passwords are stored as base64 of Windows DPAPI
 * output scoped to the current user, so only the same Windows account can decrypt them.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OBS_ACTION.Authentication;
using OBS_ACTION.SERVICE.IService;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
namespace OBS_ACTION.UI.WindowUI
{
    /// <summary>
    /// Interaction logic for LoginWindown.xaml
    /// </summary>
    public partial class LoginWindown : Window
    {
        private bool isRemnber;
        private readonly IConfiguration _configuration;
        private readonly AuthenticationUser _authentication;
        private readonly IServiceProvider _serviceProvider;
        public UserInfo userInfo;
        /// <summary>
        /// Numbers the current attempt, starting at 1: the first two failures raise it to 2 and
        /// then 3, and the third failure takes the loginAttempt == 3 branch.
        /// </summary>
        private int loginAttempt = 1;
        public LoginWindown(IConfiguration configuration, AuthenticationUser authentication, IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            _configuration = configuration;
            _authentication = authentication;
            InitializeComponent();
            // XAML bindings resolve against the window itself, for example against IsLoginEnabled.
            this.DataContext = this;
            CheckRemenber();
            // GetFullPath resolves the gif against the process's current directory, not the
            // application base directory that SaveUserInfo uses.
            LoadingGif.Source = new BitmapImage(new Uri(Path.GetFullPath("IMG/loading.gif")));
        }
        /// <summary>
        /// Sự kiện nút login
        /// </summary>
        private async void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            var user = txtUser.Text;
            var pass = txtPassword.Password;
            var rememberMe = chkRememberMe.IsChecked.Value;
            var info = new UserInfo
            {
                Username = user,
                Password = pass,
                RememberMe = rememberMe
            };
            // Ẩn nội dung đăng nhập và hiển thị hiệu ứng Loading
            SourceStackPanel.IsEnabled = false;
            LoadingOverlay.Visibility = Visibility.Visible;
            LoadingGif.Visibility = Visibility.Visible;

            bool isLoginSuccess = await _authentication.AuthenCheck(user, pass);

            // Ẩn hiệu ứng Loading và hiển thị lại nội dung
            LoadingGif.Visibility = Visibility.Collapsed;
            LoadingOverlay.Visibility = Visibility.Collapsed;
            SourceStackPanel.IsEnabled = true;
            if (isLoginSuccess)
            {
                // Credentials are written only on a successful login with Remember Me checked; with
                // it unchecked, the stored ones are cleared. A failed login never overwrites what
                // is stored.
                SaveUserInfo(rememberMe ? info : new UserInfo());
                var mainWindow = _serviceProvider.GetRequiredService<IndexWindow>();
                mainWindow.Show();
                this.Close();
            }
            else if (loginAttempt == 3)
            {
                new PageNofication.NoficationCloseWindow("Vướt Quá Số Lần Login Vui Lòng Kiểm Tra Lại").Show();
                if (Application.Current.MainWindow != null)
                {
                    // Đóng ứng dụng
                    Application.Current.MainWindow.Close();
                }
                GC.Collect();
            }
            else
            {
                loginAttempt += 1;
            }
        }
        /// <summary>
        /// check status remember
        /// </summary>
        public void CheckRemenber()
        {
            // LoadUserInfo returns a new object even when the section is absent, which leaves the
            // box unchecked and the fields empty. Any exception is swallowed and the form stays
            // blank.
            try
            {
                userInfo = LoadUserInfo();
                if (userInfo != null)
                {
                    chkRememberMe.IsChecked = userInfo.RememberMe; // Cập nhật trạng thái CheckBox
                    if (userInfo.RememberMe)
                    {
                        txtUser.Text = userInfo.Username;
                        txtPassword.Password = userInfo.Password; // Nếu cần         
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Lưu info ô jsonaps
        /// </summary>
        public void SaveUserInfo(UserInfo userInfo)
        {
            // Only the UserInfo node is replaced, and the other settings are parsed and written
            // back. Saving an empty UserInfo writes empty strings and RememberMe false, since
            // ProtectPassword passes empty input through. Read, parse or write failures are
            // swallowed, so login proceeds either way.
            try
            {
                // Đường dẫn đến file appsettings.json
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appsettings.json");
                // Parse JSON từ tệp vào đối tượng JObject
                var jsonObj = JObject.Parse(File.ReadAllText(path));
                // Cập nhật đối tượng UserInfo trong JSON
                jsonObj["UserInfo"] = new JObject
                {
                    ["Username"] = userInfo.Username,
                    ["Password"] = ProtectPassword(userInfo.Password),
                    ["RememberMe"] = userInfo.RememberMe
                };
                // Serialize lại JSON
                var jsonString = JsonConvert.SerializeObject(jsonObj, Newtonsoft.Json.Formatting.Indented);
                // Lưu JSON đã cập nhật vào tệp
                File.WriteAllText(path, jsonString);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Load ngược jsonaps
        /// </summary>
        public UserInfo LoadUserInfo()
        {
            var userInfo = new UserInfo();
            // Bind sets only the keys present in the section; a missing Password keeps its empty
            // default, which UnprotectPassword returns as is.
            _configuration.GetSection("UserInfo").Bind(userInfo);
            userInfo.Password = UnprotectPassword(userInfo.Password);
            return userInfo;
        }
        private static string ProtectPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return password;
            }
            // Entropy is null, so decryption needs nothing beyond the same Windows account. Null
            // or empty input is returned unchanged, so no ciphertext is produced for it.
            var data = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }
        private static string UnprotectPassword(string stored)
        {
            if (string.IsNullOrEmpty(stored))
            {
                return stored;
            }
            // A value that isn't base64, or can't be decrypted under this account, is returned
            // exactly as stored. A plaintext password in the file therefore still loads as
            // written.
            try
            {
                var data = ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (FormatException)
            {
                return stored;
            }
            catch (CryptographicException)
            {
                return stored;
            }
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Hiển thị hộp thoại xác nhận
            bool isClose = PageNofication.NoficationComfirmWindow.ShowDialog("Bạn Thực Sự Muốn Thoát ?");
            // Only a confirmed dialog closes the window and shuts down the application; declining
            // leaves everything unchanged.
            if (isClose)
            {
                this.Close();
                Application.Current.Shutdown();
                GC.Collect();
            }
        }

        public bool IsLoginEnabled { get; set; } = true;

        private void chkRememberMe_Checked(object sender, RoutedEventArgs e)
        {
            isRemnber = true;
        }

        private void chkRememberMe_Unchecked(object sender, RoutedEventArgs e)
        {
            isRemnber = false;
        }

        public class UserInfo
        {
            public bool RememberMe { get; set; }
            public string Username { get; set; } = string.Empty;
            public string Password { get; set; } = string.Empty;
        }
    }
}
