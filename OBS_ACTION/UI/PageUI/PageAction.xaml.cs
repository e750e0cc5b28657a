/*
 * Lists every stored action configuration as a row with a number, name, gift image, on/off toggle,
 * hotkey, OBS source name and edit, delete and play buttons. The rows come from the in-memory
 * _context.ActionConfigs dictionary, and LoadData clears and rebuilds them after a failed toggle
 * or a delete. Changes go to IActionConfigService and are mirrored in the dictionary; playing
 * hands the action to Mp3TaskManager and SourceManager, while editing and adding open other
 * windows. Two buttons flip the shared auto-run and hotkey flags on _context and color themselves
 * red for off and light green for on.
 */
using MaterialDesignThemes.Wpf;
using Microsoft.Extensions.DependencyInjection;
using OBS_ACTION.CORE.Models;
using OBS_ACTION.SERVICE.DbLocal;
using OBS_ACTION.SERVICE.IService;
using OBS_ACTION.Service;
using OBS_ACTION.UI.PageNofication;
using OBS_ACTION.UI.WindowUI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OBS_ACTION.UI.PageUI;

public partial class PageAction : Page
{
    private ObsService _obsService;
    private ContextLocal _context;
    private readonly SourceManager _sourceManager;
    private readonly Mp3TaskManager _mp3TaskManager;
    /// <summary>
    /// Last edit window opened from this page; EditAction closes it before opening another.
    /// </summary>
    private UpdateActionWindow _updateActionWindow;
    private IndexWindow _indexWindow;
    private readonly HotkeyRunActionService _hotKey;
    private readonly IServiceProvider _serviceProvider;
    private readonly IActionConfigService _actionService;
    public PageAction(IActionConfigService configService, Mp3TaskManager mp3TaskManager, HotkeyRunActionService hotkey, ObsService obsService, ContextLocal context, SourceManager sourceManager, IServiceProvider serviceProvider)
    {
        _hotKey = hotkey;

        _mp3TaskManager = mp3TaskManager;
        _serviceProvider = serviceProvider;
        _sourceManager = sourceManager;
        _actionService = configService;
        _obsService = obsService;
        _context = context;
        InitializeComponent();
        // The list is built once here; later rebuilds happen only through LoadData.
        LoadData();
    }
    public void LoadData()
    {
        // Rows are ordered by IdGift, highest first, and numbered 1, 2, 3 in that order, so the
        // shown number is a position, not an Id.
        var data = _context.ActionConfigs.Values.OrderByDescending(e => e.IdGift).ToList();

        SourceStackPanel.Children.Clear();
        int stt = 1;
        foreach (var item in data)
        {
            var grid = new Grid
            {
                Margin = new Thickness(5, 5, 5, 5),
                VerticalAlignment = VerticalAlignment.Center
            };


            // Seven columns: number 50, name star, image 100, toggle 60, hotkey 80, source star,
            // buttons 200; the two star columns split the spare width equally.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200) });
            var idTextBlock = new TextBlock
            {
                Text = stt.ToString(),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                FontWeight = FontWeights.Bold,
                FontSize = 15
            };
            Grid.SetColumn(idTextBlock, 0);
            grid.Children.Add(idTextBlock);

            var nameTextBlock = new TextBlock
            {
                FontWeight = FontWeights.Bold,
                Text = item.Name,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5, 0, 0, 0),
                FontSize = 15
            };
            Grid.SetColumn(nameTextBlock, 1);
            grid.Children.Add(nameTextBlock);

            var image = new Image
            {
                Source = new BitmapImage(new Uri(item.UrlImgGift)),
                Width = 40,
                Height = 40,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetColumn(image, 2);
            grid.Children.Add(image);


            var statusToggleButton = new ToggleButton
            {

                IsChecked = item.Status,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center

            };
            // Both handlers capture this iteration's item, so each toggle changes only its own
            // action's Id.
            statusToggleButton.Checked += (s, e) => ToggleStatus(item.Id, true);
            statusToggleButton.Unchecked += (s, e) => ToggleStatus(item.Id, false);
            Grid.SetColumn(statusToggleButton, 3);
            grid.Children.Add(statusToggleButton);

            var hotkeyTextBlock = new TextBlock
            {
                Text = item.Hotkey,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                FontWeight = FontWeights.Bold
            };
            Grid.SetColumn(hotkeyTextBlock, 4);

            grid.Children.Add(hotkeyTextBlock);

            var sourceRunOBS = new TextBlock
            {
                Text = item.SoureName,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5, 0, 100, 0),
                FontSize = 14,
            };
            Grid.SetColumn(sourceRunOBS, 5);
            grid.Children.Add(sourceRunOBS);


            var actionLayout = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            var editButton = new Button
            {
                Content = new PackIcon { Kind = PackIconKind.PencilOutline, Width = 20, Height = 20 },
                Margin = new Thickness(5, 0, 5, 0)
            };
            // Edit, delete and play each capture this row's item and pass it on whole.
            editButton.Click += (s, e) => EditAction(item);

            var deleteButton = new Button
            {
                Content = new PackIcon { Kind = PackIconKind.DeleteOutline, Width = 20, Height = 20 },
                Margin = new Thickness(5, 0, 5, 0)
            };
            deleteButton.Click += (s, e) => DeleteAction(item);

            var playButton = new Button
            {
                Content = new PackIcon { Kind = PackIconKind.PlayOutline, Width = 20, Height = 20 },
                Margin = new Thickness(5, 0, 5, 0)
            };
            playButton.Click += (s, e) => PlayAction(item);

            actionLayout.Children.Add(editButton);
            actionLayout.Children.Add(deleteButton);
            actionLayout.Children.Add(playButton);
            Grid.SetColumn(actionLayout, 6);
            grid.Children.Add(actionLayout);
            SourceStackPanel.Children.Add(grid);
            var separator = new Separator { Margin = new Thickness(0, 5, 0, 5) };
            separator.Background = Brushes.LightGray;
            separator.Height = 1;
            SourceStackPanel.Children.Add(separator);
            stt++;
        }
    }
    private async void ToggleStatus(string id, bool isActive)
    {
        try
        {
            // The in-memory Status changes only after the service reports success. On failure, the
            // list is rebuilt, so the toggle shows the stored value again.
            var isSuccess = await _actionService.ChangeStatus(id, isActive);
            if (!isSuccess)
            {
                var nofication = new NoficationWindow("Không Thể Thay Đổi Status Action Này!!!");
                nofication.Show();
                LoadData();
                return;
            }
            // The entry is found by its Id, not by dictionary key, and its Status is updated so
            // later rebuilds show the new value.
            var data = _context.ActionConfigs.Values.FirstOrDefault(e => e.Id == id);
            data.Status = isActive;

        }
        catch (Exception)
        {
            // Any exception from the service also ends in a notice and a rebuild from the
            // dictionary, which still holds the old Status.
            var nofication = new NoficationWindow("Có Lỗi Xảy Ra Khi Thay Đổi Status Action!!!");
            nofication.Show();
            LoadData();
        }
    }
    private void DeleteAction(ActionConfig item)
    {

        // Nothing is removed unless the user confirms in the modal dialog.
        if (NoficationComfirmWindow.ShowDialog("Bạn Có Muốn Xóa Action Này !!!"))
        {
            if (item != null)
            {
                // The key is found by matching stored values against this item; the entry leaves
                // the dictionary first and then goes through the service by its Id.
                var key = _context.ActionConfigs.FirstOrDefault(e => e.Value == item).Key;
                if (key != null)
                {
                    _context.ActionConfigs.TryRemove(key, out _);
                    _actionService.Remove(item.Id);
                }
                // The list is rebuilt whether or not a key matched.
                LoadData();
            }
        }
    }
    private void EditAction(ActionConfig action)
    {

        // Keeps at most one edit window from this page open: a visible earlier one is closed
        // first.
        if (_updateActionWindow != null && _updateActionWindow.IsVisible)
        {
            _updateActionWindow.Close();
            _updateActionWindow = null;
        }

        _updateActionWindow = new UpdateActionWindow(_serviceProvider, action);

        _updateActionWindow.Show();
    }
    private void PlayAction(ActionConfig item)
    {
        // Mp3-only items are also queued for audio; every item, Mp3-only or not, is then given to
        // _sourceManager.
        if (item.OnlyMp3)
        {
            _mp3TaskManager.EnqueueMp3Task(item);
        }
        _sourceManager.AddTask(item, 1);
    }
    private void ButtonAddAction_Click(object sender, RoutedEventArgs e)
    {

        // The window comes from the service provider; whether it is a new or shared instance
        // depends on its registration.
        _indexWindow = _serviceProvider.GetRequiredService<IndexWindow>();
        _indexWindow.NavigateAddSoure();

    }

    private void ButtonSetAutoAction_Click(object sender, RoutedEventArgs e)
    {
        // Each click flips the flag and colors the button to match its new state.
        if (_context.IsActiveAutoRunAction)
        {
            _context.IsActiveAutoRunAction = false;
            AutoPlayButton.Background = new SolidColorBrush(Colors.Red);
        }
        else
        {
            _context.IsActiveAutoRunAction = true;
            AutoPlayButton.Background = new SolidColorBrush(Colors.LightGreen);

        }
    }

    private void ButtonHotkeyActive_Click(object sender, RoutedEventArgs e)
    {
        // Turning hotkeys off disposes the hotkey service, and turning them on calls
        // RegisterService on that same instance; the flag is set before either call.
        if (_context.IsActiveHotKey)
        {
            _context.IsActiveHotKey = false;
            _hotKey.Dispose();
            HotKeyActive.Background = new SolidColorBrush(Colors.Red);
        }
        else
        {
            _context.IsActiveHotKey = true;
            _hotKey.RegisterService();
            HotKeyActive.Background = new SolidColorBrush(Colors.LightGreen);
        }
    }
}
