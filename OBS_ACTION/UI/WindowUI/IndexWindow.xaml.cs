using Microsoft.Extensions.DependencyInjection;
using OBS_ACTION.UI.PageUI;
using System;
using System.Windows;
using System.Windows.Controls;

namespace OBS_ACTION.UI.WindowUI;

/// <summary>
/// The main window: one button per page, each page taken from the container. Opening it starts
/// the connection to the live-event relay.
/// </summary>
public partial class IndexWindow : Window
{
    private readonly IServiceProvider _serviceProvider;

    public IndexWindow(IServiceProvider serviceProvider, WebSocketService webSocketService)
    {
        _serviceProvider = serviceProvider;
        InitializeComponent();
        Loaded += (s, e) => _ = webSocketService.StartConnection();
        MainFrame.Navigate(_serviceProvider.GetRequiredService<PageAction>());
    }

    private void PageButton_Click(object sender, RoutedEventArgs e)
    {
        MainFrame.Navigate(_serviceProvider.GetRequiredService((Type)((Button)sender).Tag));
    }

    /// <summary>
    /// Shows a new AddSourePage, so a source that was just given an action leaves the list.
    /// </summary>
    public void NavigateAddSoure()
    {
        MainFrame.Navigate(_serviceProvider.GetRequiredService<AddSourePage>());
    }
}
