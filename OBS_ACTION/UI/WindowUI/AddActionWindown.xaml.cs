/*
 * Lets the user define a new action, triggered by a gift (with an optional combo count) or by a
 * hotkey, and saves it for the logged-in user. The constructor pulls services from the provider
 * and binds a CompositeViewModel that pairs the ActionConfig being filled in with the gift list.
 * Checkbox handlers toggle which related controls are usable, and input handlers restrict what can
 * be typed. ButtonSave_Click validates the form, builds a fresh ActionConfig, and rejects
 * duplicates against the configs cached in ContextLocal. It then stores the config through
 * IActionConfigService and refreshes the cache and the action page before closing.
 */
using MaterialDesignThemes.Wpf;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using NAudio.Wave;
using OBS_ACTION.CORE.Models;
using OBS_ACTION.SERVICE.DbLocal;
using OBS_ACTION.SERVICE.IService;
using OBS_ACTION.UI.PageNofication;
using OBS_ACTION.UI.PageUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static OBS_ACTION.UI.WindowUI.LoginWindown;
using static OBS_ACTION.UI.WindowUI.UpdateActionWindow;

namespace OBS_ACTION.UI.WindowUI
{
    /// <summary>
    /// Interaction logic for AddActionWindown.xaml
    /// </summary>
    public partial class AddActionWindown : Window
    {
        public List<GiftAvalible> giftAvalibles { get; set; }
        private readonly CompositeViewModel _viewModel;
        private readonly ContextLocal _contextLocal;
        private readonly IActionConfigService _actionConfigService;
        private readonly IServiceProvider _serviceProvider;
        private readonly PageAction _pageAction;
        public AddActionWindown(IServiceProvider serviceProvider, ActionConfig action)
        {
            _serviceProvider = serviceProvider;
            _contextLocal = _serviceProvider.GetRequiredService<ContextLocal>();
            _actionConfigService = _serviceProvider.GetRequiredService<IActionConfigService>();
            _pageAction = _serviceProvider.GetRequiredService<PageAction>();
            // Gifts come from the ContextLocal cache sorted by Coin ascending, so the cheapest
            // gift is listed first.
            _viewModel = new CompositeViewModel
            {
                Config = action,
                GiftAvalibles = _contextLocal.GiftAvalibles.Values.OrderBy(e => e.Coin).ToList()
            };
            // The DataContext is assigned before InitializeComponent, so bindings created while
            // the XAML loads already see the Config and the gift list.
            DataContext = _viewModel;

            InitializeComponent();
        }
        private async void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is not CompositeViewModel vm)
            {
                ShowNotification("Lỗi: DataContext không hợp lệ!");
                return;
            }

            // Lấy ra các giá trị từ ViewModel và UI controls
            var config = vm.Config;
            // The gift is read from the combo box, not from Config. The check on its Name below
            // returns early when nothing is selected, so CreateNewActionConfig never reads GiftId
            // from null.
            var selectedGift = ComboBoxGift.SelectedItem as GiftAvalible;
            bool isMp3Checked = OnlyMp3CheckBox.IsChecked ?? false;
            // The play-audio flag is the DualPay checkbox, so checking either it or Only Mp3 makes
            // a media path mandatory.
            bool isPlayAudioChecked = DualPayChecker.IsChecked ?? false;


            // Validation 
            if ((isMp3Checked || isPlayAudioChecked) && string.IsNullOrWhiteSpace(config.PathMedia))
            {
                ShowNotification("Vui Lòng Nhập Path Mp3 !!!");
                return;
            }
            if (string.IsNullOrWhiteSpace(config.Name) || string.IsNullOrEmpty(selectedGift?.Name))
            {
                ShowNotification("Vui Lòng Nhập Đầy Đủ Thông Tin !!!");
                return;
            }

            // Tạo đối tượng config mới
            var newConfig = CreateNewActionConfig(config, selectedGift, isMp3Checked);

            // Kiểm tra trùng lặp 
            if (newConfig.IdGift != 1 && _contextLocal.ActionConfigs.Values.Any(e => e.IdGift == newConfig.IdGift && e.Combo == newConfig.Combo))
            {
                ShowNotification("Combo Với Quà Tặng Này Đã Được Đăng Kí !!!");
                return;
            }
            // An empty hotkey means none was set, so only non-empty hotkeys must be unique across
            // all cached configs.
            if (!string.IsNullOrEmpty(newConfig.Hotkey) && _contextLocal.ActionConfigs.Values.Any(e => e.Hotkey == newConfig.Hotkey))
            {
                ShowNotification("Nút HotKey Đã Được Đăng Kí !!!");
                return;
            }

            try
            {
                // A false result is shown as the source already having an action, and an exception
                // from any step below lands in the catch.
                bool isSuccess = await _actionConfigService.Add(newConfig);
                if (isSuccess)
                {
                    // The cache is rebuilt from the service, keeping the current gift list and
                    // user, and PageAction rereads it. After this window closes, the main window
                    // switches to its add-source view.
                    var actionConfigs = await _actionConfigService.GetByNameUser(_contextLocal.UserApp.UserName);
                    _contextLocal.ReloadData(actionConfigs, _contextLocal.GiftAvalibles.Values.ToList(), _contextLocal.UserApp);
                    _pageAction.LoadData();
                    this.Close();
                    var mainWindow = _serviceProvider.GetRequiredService<IndexWindow>();
                    mainWindow.NavigateAddSoure();
                }
                else
                {
                    ShowNotification("Soure Này Đã Tồn Tại Action !!!");
                }
            }
            catch
            {
                ShowNotification("Có Lỗi Trong Quá Trình Lưu !!!");
            }
        }


        /// <summary>
        /// Copies the editable fields from the bound config and fills the rest from context.
        /// UserName is the logged-in user and NameGift falls back to an empty string. With Only Mp3
        /// checked, the source name becomes the fixed marker Only_Mp3_No_Soure. The gift must be
        /// non-null because GiftId is read directly.
        /// </summary>
        private ActionConfig CreateNewActionConfig(ActionConfig config, GiftAvalible? selectedGift, bool isMp3Checked)
        {
            return new ActionConfig
            {
                Name = config.Name,
                Hotkey = config.Hotkey,
                Status = config.Status,
                UserName = _contextLocal.UserApp.UserName,
                Profile = config.Profile,
                SceneObs = config.SceneObs,
                OnlyMp3 = isMp3Checked,
                PathMedia = config.PathMedia,
                Volume = config.Volume,
                NameGift = selectedGift?.Name ?? "",
                UrlImgGift = selectedGift?.GiftUrl,
                IdGift = selectedGift.GiftId,
                SoureName = isMp3Checked ? "Only_Mp3_No_Soure" : config.SoureName,
                PlayMp3TimeDelay = config.PlayMp3TimeDelay,
                ComboGift = config.ComboGift,
                Combo = config.Combo,
                DelayTime = config.DelayTime,
                PlayTime = config.PlayTime,
                DualPlay = config.DualPlay,
                MutilPlay = config.MutilPlay
            };
        }

        private void ShowNotification(string message)
        {
            new NoficationWindow(message).Show();
        }

        /// <summary>
        /// While the source's mp3 is played, Only Mp3 can't be chosen and the path box opens for
        /// input. Unchecking re-enables only Only Mp3 and leaves the path box as it is.
        /// </summary>
        private void PlaySoureMp3CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            OnlyMp3CheckBox.IsEnabled = false;
            TextBoxMediaPath.IsEnabled = true;
        }

        private void PlaySoureMp3CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            OnlyMp3CheckBox.IsEnabled = true;
        }
        /// <summary>
        /// Only Mp3 excludes multi play and dual play: multi play is cleared and both are locked.
        /// Unchecking unlocks them and turns multi play back on.
        /// </summary>
        private void OnlyMp3CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            MutilPlayChecker.IsChecked = false;
            MutilPlayChecker.IsEnabled = false;
            DualPayChecker.IsEnabled = false;
        }
        private void OnlyMp3CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            DualPayChecker.IsEnabled = true;
            MutilPlayChecker.IsEnabled = true;
            MutilPlayChecker.IsChecked = true;
        }
        private void ComboGiftCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ComboCountTextBox.IsEnabled = true;
        }

        private void ComboGiftCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Without a combo the count returns to 1, the same value LostFocus restores for an
            // empty or zero count.
            ComboCountTextBox.IsEnabled = false;
            ComboCountTextBox.Text = "1";
        }

        private void ComboCountTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[0-9]+$");
            e.Handled = !regex.IsMatch(e.Text);
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Cho phep nhạp text trong textBox
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only numpad digits, F1 to F12, Tab, PageUp, PageDown and the left and right arrows
            // become a hotkey, and the box text is replaced by the key name, such as NumPad3 or
            // F5. Every other key, Backspace included, is swallowed, so the text can only be
            // replaced.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
         (e.Key >= Key.F1 && e.Key <= Key.F12) ||
         e.Key == Key.Tab || e.Key == Key.PageUp ||
         e.Key == Key.PageDown || e.Key == Key.Left ||
         e.Key == Key.Right)
            {
                string key = e.Key.ToString(); // Lấy tên phím
                (sender as TextBox).Text = key; // Đổi tên phím
                e.Handled = true;
            }
            else
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Mở textBox chọn file mp3
        /// </summary>
        private void TextBoxMediaPath_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Title = "Chọn file MP3",
                Filter = "MP3 Files (*.mp3)|*.mp3",
                Multiselect = false
            };
            if (openFileDialog.ShowDialog() == true)
            {
                TextBoxMediaPath.Text = openFileDialog.FileName;
                // The path is also written straight to the Config that ButtonSave_Click validates
                // and copies. Cancelling the dialog leaves both unchanged.
                _viewModel.Config.PathMedia = openFileDialog.FileName;
            }
        }

        private void PlayMedia_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = sender as TextBox;
            // The whole prospective text is validated, not just the typed character. This allows
            // at most one decimal digit: "2.5" passes and "2.55" is rejected. Typed text replaces
            // the selection.
            string newText = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text);

            // Regex cho phép số thập phân hợp lệ
            Regex regex = new Regex(@"^\d+(\.\d{0,1})?$");
            e.Handled = !regex.IsMatch(newText);
        }


        /// <summary>
        /// Whichever box loses focus, the three named boxes first get defaults: an empty delay
        /// becomes 0, an empty play time 5, and an empty or zero combo count 1. The sender is then
        /// reformatted to one decimal place, so 3 becomes 3.0, and text that doesn't parse becomes
        /// 0.0.
        /// </summary>
        private void PlayMediaTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            //Kiểm tra nếu người dùng xóa mà không nhập gì thì đưa về "0.0"
            if (string.IsNullOrWhiteSpace(DelayTimeSoure.Text))
            {
                DelayTimeSoure.Text = "0";
            }
            if (string.IsNullOrWhiteSpace(PlayTimeMedia.Text))
            {
                PlayTimeMedia.Text = "5";
            }
            if (string.IsNullOrWhiteSpace(ComboCountTextBox.Text) || ComboCountTextBox.Text == "0")
            {
                ComboCountTextBox.Text = "1";
            }
            var textBox = sender as TextBox;
            // Chuyển đổi và định dạng lại số thành "0.0"
            if (decimal.TryParse(textBox.Text, out decimal number))
            {
                textBox.Text = number.ToString("0.0");
            }
            else
            {
                textBox.Text = "0.0"; // Nếu nhập không hợp lệ, reset về "0.0"
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
    /// <summary>
    /// Binding source for the window: the ActionConfig the form edits and the gifts offered for
    /// selection.
    /// </summary>
    public class CompositeViewModel
    {
        public ActionConfig Config { get; set; }
        public List<GiftAvalible> GiftAvalibles { get; set; }
    }
}
