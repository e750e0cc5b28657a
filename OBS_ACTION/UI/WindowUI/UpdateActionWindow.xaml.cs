/*
 * Edits an existing action in a window whose bindings work on a mapped copy, so the cached action
 * changes only through a successful save. Checkbox handlers enable and disable related inputs, but
 * they do nothing until the window has loaded, so binding the initial values does not trigger
 * them. Save validates the form and checks that no other action holds the same gift-combo pair or
 * hotkey. It then builds a new ActionConfig, writes it through the action service, and reloads the
 * local cache and the action page before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using OBS_ACTION.CORE.Models;
using OBS_ACTION.SERVICE.DbLocal;
using OBS_ACTION.SERVICE.IService;
using OBS_ACTION.UI.PageUI;

namespace OBS_ACTION.UI.WindowUI;

public partial class UpdateActionWindow : Window
{
    /// <summary>
    /// Window DataContext; Config is a copy of the ActionConfig passed in, so bindings never edit
    /// the cached action, and closing without saving leaves it as it was.
    /// </summary>
    private readonly CompositeViewModelUpate _viewModel;
    private readonly ContextLocal _contextLocal;
    private readonly IActionConfigService _actionConfigService;
    private readonly IServiceProvider _serviceProvider;
    private readonly PageAction _pageAction;
    /// <summary>
    /// The instance passed in. Duplicate checks compare against it by reference, so the action
    /// being edited never conflicts with itself.
    /// </summary>
    private readonly ActionConfig action;
    public List<GiftAvalible> giftAvalibles { get; set; }


    /// <summary>
    /// DataContext is set before InitializeComponent so the XAML bindings resolve against the copy
    /// on first load; gifts are listed by ascending Coin.
    /// </summary>
    public UpdateActionWindow(IServiceProvider serviceProvider, ActionConfig config)
    {
        action = config;
        _serviceProvider = serviceProvider;
        _contextLocal = _serviceProvider.GetRequiredService<ContextLocal>();
        _actionConfigService = _serviceProvider.GetRequiredService<IActionConfigService>();
        _pageAction = _serviceProvider.GetRequiredService<PageAction>();
        _viewModel = new CompositeViewModelUpate
        {
            Config = _serviceProvider.GetRequiredService<IMapper>().Map<ActionConfig>(action),
            GiftAvalibles = _contextLocal.GiftAvalibles.Values.OrderBy(e => e.Coin).ToList()
        };

        DataContext = _viewModel;

        InitializeComponent();
    }

    /// <summary>
    /// True from construction until Window_Loaded runs; while it is set, the checkbox and focus
    /// handlers return early.
    /// </summary>
    private bool _isLoading = true;
    #region Event Handler


    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        _isLoading = false;
    }

    private async void ButtonSave_Click(object sender, RoutedEventArgs e)
    {
        if (DataContext is not CompositeViewModelUpate viewModel)
        {
            ShowNotification("Lỗi: DataContext không hợp lệ!");
            return;
        }

        var config = viewModel.Config;
        var selectedGift = ComboBoxGift.SelectedItem as GiftAvalible;
        var selectedGiftId = ComboBoxGift.SelectedValue?.ToString();
        var isMp3Checked = OnlyMp3CheckBox.IsChecked ?? false;

        
        // A media path is required when OnlyMp3 or DualPlay is checked; this reads the checkboxes
        // directly, not Config.
        if ((isMp3Checked || (DualPayChecker.IsChecked ?? false)) && string.IsNullOrWhiteSpace(config.PathMedia))
        {
            ShowNotification("Vui Lòng Nhập Path Mp3 !!!");
            return;
        }

        // Passing this check guarantees that selectedGift is not null, which CreateNewActionConfig
        // relies on when it reads GiftId.
        if (string.IsNullOrWhiteSpace(config.Name) || string.IsNullOrEmpty(selectedGift?.Name))
        {
            ShowNotification("Vui Lòng Nhập Đầy Đủ Thông Tin !!!");
            return;
        }


        var configUpdate = CreateNewActionConfig(config, selectedGift, selectedGiftId,isMp3Checked);
        // Gift id 1 is exempt, since new actions are created with it. Otherwise, if another action
        // uses gift 5 with combo 3, saving gift 5 combo 3 is refused, while gift 5 combo 4 is
        // allowed.
        if (configUpdate.IdGift != 1 && _contextLocal.ActionConfigs.Values.Any(e => e.IdGift == configUpdate.IdGift && e.Combo == configUpdate.Combo && e != action))
        {
            ShowNotification("Combo Với Quà Tặng Này Đã Được Đăng Kí !!!");
            return;
        }

        // Several actions may share an empty hotkey, but a non-empty one must be unique across the
        // cached actions.
        if (!string.IsNullOrEmpty(configUpdate.Hotkey)&&_contextLocal.ActionConfigs.Values.Any(e => e.Hotkey == configUpdate.Hotkey && e != action))
        {
            ShowNotification("Nút HotKey Đã Được Đăng Kí !!!");
            return;
        }

       
        try
        {
            // The outer catch covers a failed write. The inner catch covers the cache and page
            // reload, which run only after the write has succeeded.
            await _actionConfigService.Update(configUpdate.Id, configUpdate);
            try
            {
                // Rebuilds the cache from the user's stored actions while keeping the current
                // gifts and user.
                _contextLocal.ReloadData(await _actionConfigService.GetByNameUser(_contextLocal.UserApp.UserName),
                    _contextLocal.GiftAvalibles.Values.ToList(), _contextLocal.UserApp);
                _pageAction.LoadData();
                Close();
                ShowNotification("Lưu Thành Công !!!");
            }
            catch
            {
                ShowNotification("Có Vấn Đề Khi Lưu Action !!!");
            }
        }
        catch 
        {
            ShowNotification("Có Lỗi Trong Quá Trình Lưu !!!");
        }
    }

    private void ShowNotification(string message)
    {
        var notification = new UI.PageNofication.NoficationWindow(message);
        notification.Show();
    }


    private void PlaySoureMp3CheckBox_Checked(object sender, RoutedEventArgs e)
    {
        if (_isLoading)
            return;
        OnlyMp3CheckBox.IsEnabled = false;
        TextBoxMediaPath.IsEnabled = true;
    }

    private void PlaySoureMp3CheckBox_Unchecked(object sender, RoutedEventArgs e)
    {
        if (_isLoading)
            return;
        OnlyMp3CheckBox.IsEnabled = true;
    }

    private void OnlyMp3CheckBox_Checked(object sender, RoutedEventArgs e)
    {
        if (_isLoading)
            return;
        MutilPlayChecker.IsChecked = false;
        MutilPlayChecker.IsEnabled = false;
        PlayTimeMedia.IsEnabled = false;
        DualPayChecker.IsEnabled = false;
        DelayTimeSoure.IsEnabled = false;
    }

    private void OnlyMp3CheckBox_Unchecked(object sender, RoutedEventArgs e)
    {
        if (_isLoading)
            return;
        PlayTimeMedia.IsEnabled = true;
        DualPayChecker.IsEnabled = true;
        MutilPlayChecker.IsEnabled = true;
        MutilPlayChecker.IsChecked = true;
        DelayTimeSoure.IsEnabled = true;
    }

    private void ComboGiftCheckBox_Checked(object sender, RoutedEventArgs e)
    {
        if (_isLoading)
            return;
        ComboCountTextBox.IsEnabled = true;
    }

    private void ComboGiftCheckBox_Unchecked(object sender, RoutedEventArgs e)
    {
        if (_isLoading)
            return;
        ComboCountTextBox.IsEnabled = false;
        ComboCountTextBox.Text = "1";
    }

    /// <summary>
    /// Rejects any typed text that contains a non-digit, so the combo count takes only whole
    /// numbers.
    /// </summary>
    private void ComboCountTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        var regexOnlyNumbers = new Regex("^[0-9]+$");
        e.Handled = !regexOnlyNumbers.IsMatch(e.Text);
    }

    private void Window_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Left)
        {
            DragMove();
        }
    }

    /// <summary>
    /// Each accepted key replaces the whole text with the key's enum name, e.g. NumPad5 or F3.
    /// Every other key, Backspace included, is swallowed, so a hotkey cannot be typed freely.
    /// </summary>
    private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Chỉ nhận phím số NumPad, phím F1 - F12 và một số phím điều hướng
        if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || // Số trên NumPad
            (e.Key >= Key.F1 && e.Key <= Key.F12) || // Phím chức năng
            (e.Key == Key.Tab || e.Key == Key.PageUp || e.Key == Key.PageDown ||
             e.Key == Key.Left || e.Key == Key.Right))
        {
            string keyString = e.Key.ToString(); // Lấy tên phím
            (sender as TextBox).Text = keyString; // Hiển thị trên UI
            e.Handled = true; // Chặn xử lý mặc định để tránh nhập thêm ký tự
        }
        else
        {
            e.Handled = true;
        }
    }

    #endregion End EventHandel


    #region Helper
    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }



    /// <summary>
    /// Copies the edited fields into a new instance rather than returning the bound copy. When
    /// OnlyMp3 is checked, the source name is replaced by a fixed marker; the gift name and image
    /// fall back to empty strings.
    /// </summary>
    private ActionConfig CreateNewActionConfig(ActionConfig config, GiftAvalible selectedGift, string selectedGiftId, bool isMp3Checked) =>
      new()
      {
          Id = config.Id,
          Name = config.Name,
          Hotkey = config.Hotkey,
          Status = config.Status,
          UserName = _contextLocal.UserApp.UserName,
          Profile = config.Profile,
          SceneObs = config.SceneObs,
          OnlyMp3 = isMp3Checked,
         
          PathMedia = config.PathMedia,
          Volume = config.Volume,
          NameGift = selectedGift?.Name??"",
          UrlImgGift = selectedGift?.GiftUrl??"",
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

    private void PlayMedia_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        var textBox = sender as TextBox;
        // Tests the text as it would be after the insert, which replaces the selection, so "12.3"
        // is accepted and "12.34" is rejected.
        string newText = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text);
        // In an empty box, typing "." gives ".", which fails because at least one digit must come
        // before the point.
        var regex = new Regex(@"^\d+(\.\d{0,1})?$"); // Chỉ cho phép số + tối đa 1 chữ số sau dấu .
        e.Handled = !regex.IsMatch(newText);
    }




    /// <summary>
    /// Whichever box lost focus, blank delay, play time and combo fields are first refilled with
    /// their defaults. The sender is then parsed with the current culture and reformatted: 7
    /// becomes 7.0, and unparsable text becomes 0.0.
    /// </summary>
    private void PlayMediaTextBox_LostFocus(object sender, RoutedEventArgs e)
    {

        if (_isLoading)
            return;
        if (string.IsNullOrWhiteSpace(DelayTimeSoure.Text))
            DelayTimeSoure.Text = "0";
        if (string.IsNullOrWhiteSpace(PlayTimeMedia.Text))
            PlayTimeMedia.Text = "5";
        if (string.IsNullOrWhiteSpace(ComboCountTextBox.Text)|| ComboCountTextBox.Text=="0")
            ComboCountTextBox.Text = "1";

        var textBox = sender as TextBox;
        if (decimal.TryParse(textBox.Text, out decimal value))
        {
            textBox.Text = value.ToString("0.0"); // Định dạng với 1 chữ số thập phân
        }
        else
        {
            textBox.Text = "0.0"; // Nếu giá trị không hợp lệ, đặt lại thành 0.0
        }
    }


    private void TextBoxMediaPath_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Cancelling the dialog leaves both the box and Config unchanged.
        var openFileDialog = new OpenFileDialog
        {
            Title = "Chọn file MP3",
            Filter = "MP3 Files (*.mp3)|*.mp3",
            Multiselect = false
        };

        if (openFileDialog.ShowDialog() == true)
        {
            TextBoxMediaPath.Text = openFileDialog.FileName;
            // Config is also set directly, so it holds the chosen path regardless of when the
            // binding pushes the text.
            _viewModel.Config.PathMedia = openFileDialog.FileName;
        }
    }

    #endregion End Helper

}

/// <summary>
/// Pairs the editable action copy with the gift list for the window's bindings.
/// </summary>
public class CompositeViewModelUpate
{
    public ActionConfig Config { get; set; }
    public List<GiftAvalible> GiftAvalibles { get; set; }
}
