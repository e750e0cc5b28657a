/*
 * Settings page for the stored user, bound to the shared ContextLocal.UserApp. Two buttons fill
 * the profile and scene boxes from what ObsService reports as active. Saving copies three text
 * boxes into UserApp, persists it through IUserAppService and shows success or failure in a
 * NoficationWindow.
 */
using OBS_ACTION.CORE.Models; // Namespace của class UserApp
using OBS_ACTION.Service;
using OBS_ACTION.SERVICE.DbLocal;
using OBS_ACTION.SERVICE.IService;
using OBS_ACTION.UI.PageNofication;
using System;
using System.Windows;
using System.Windows.Controls;

namespace OBS_ACTION.UI.PageUI
{
    public partial class UserConfigPage : Page
    {
        private ContextLocal _context;
        private readonly IUserAppService _userApp;
        private readonly ObsService _obsService;
        public UserConfigPage(ContextLocal contextLocal, IUserAppService userApp,ObsService obsService)
        {
            _obsService = obsService;
            _context = contextLocal;
            _userApp = userApp;
            // The page binds to the same UserApp object that saving later mutates and passes to
            // Update.
            DataContext = _context.UserApp;
            InitializeComponent();
        }

        private void ButtonSetprofile_Click(object sender, RoutedEventArgs e)
        {
            var profile = _obsService.GetProfileCurren();
            // A null result leaves the box's existing text unchanged.
            if (profile == null) return;
            TextBox_Profile.Text = profile;
        }

        private void ButtonSetScene_Click(object sender, RoutedEventArgs e)
        {
            var scene = _obsService.GetSceneCurren();
            if (scene == null) return;
            TextBox_Scene.Text = scene;
        }

        private async void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // UserApp is changed in place before Update, so if Update throws, the in-memory
                // values keep the new text even though the failure notice is shown.
                _context.UserApp.ProfileObs = TextBox_Profile.Text;
                _context.UserApp.Scene = TextBox_Scene.Text;
                _context.UserApp.IdTiktok = textBox_IdTik.Text;
                await _userApp.Update(_context.UserApp);
                new NoficationWindow("Cập Nhật Thông Tin Thành Công !!").ShowDialog();
            }
            catch (Exception )
            {
                new NoficationWindow("Có Lỗi Khi Cập Nhật Thông Tin!!").ShowDialog();
            }

        }
    }
}
