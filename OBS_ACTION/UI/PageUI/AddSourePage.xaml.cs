/*
 * Lists the OBS sources in the current scene that no saved action uses yet, each with an ADD
 * button that opens an action editor for that source. The constructor gets the local cache, the
 * OBS service and the log from the service provider. It then starts the list refresh without
 * awaiting it. The refresh waits briefly for an OBS connection, filters the scene's sources
 * against the source names of the cached actions, and rebuilds the stack panel. Clicking ADD
 * builds a default action for that source and passes it to a single tracked editor window, closing
 * any earlier one that is still visible.
 */
using Microsoft.Extensions.DependencyInjection;
using OBS_ACTION.Request;
using OBS_ACTION.CORE.Models;
using OBS_ACTION.SERVICE.DbLocal;
using OBSWebsocketDotNet.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using OBS_ACTION.UI.WindowUI;
using System.Threading.Tasks;
namespace OBS_ACTION.UI.PageUI;

public partial class AddSourePage : Page
{
    private OBS_ACTION.Service.ObsService _obsService;
    private readonly ContextLocal _context;
    private readonly IServiceProvider _serviceProvider;
    private AddActionWindown _addActionWindow;
    private LogApp _logApp;
    public AddSourePage(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
        _context = _serviceProvider.GetRequiredService<ContextLocal>();
        _obsService = _serviceProvider.GetRequiredService<Service.ObsService>();
        _logApp = _serviceProvider.GetRequiredService<LogApp>();
        InitializeComponent();
        UpdateSourceListInStackPanel();
    }

    /// <summary>
    /// Is async void, so the constructor returns before the list appears. Each call clears and
    /// rebuilds the panel, so it can also be used to refresh the list.
    /// </summary>
    public async void UpdateSourceListInStackPanel()
    {
        // Polls up to three times, one second apart, so the wait is at most about three seconds;
        // if OBS is already connected, there is no delay.
        for (int retryCount = 0; !_obsService.IsConnected() && retryCount < 3; retryCount++)
        {
            await Task.Delay(1000);
        }
      
        if (!_obsService.IsConnected())
        {
            SourceStackPanel.Children.Clear();
            _logApp.AddLog(LogApp.LogType.Error,"Open view AddSSoure,But Can Not Connecting To OBS!!!");
            return;
        }

        List<SceneItemDetails> sources = [];

        try
        {
            // Source names that a cached action already uses; blank names are skipped so they
            // filter nothing out.
            var listSoureUser = _context.ActionConfigs.Values
           .Where(e => !string.IsNullOrWhiteSpace(e.SoureName))
           .Select(e => e.SoureName)
           .ToList();
            // Keeps only unused sources: with scene sources A, B and C and an action on B, the
            // result is A and C. If an exception is thrown, sources stays empty and the
            // placeholder text is shown.
            sources = _obsService.GetListSoureCurrenScene()
              .Where(source => !listSoureUser.Contains(source.SourceName))
              .ToList();
        }
        catch (Exception ex)
        {
            _logApp.AddLog(LogApp.LogType.Error,$"Can not get soure form OBS!!!Error :{ex}");
        }
      
        SourceStackPanel.Children.Clear();

        if (sources != null && sources.Any())
        {
            int index = 1;
            foreach (var source in sources)
            {
                Grid sourceGrid = new Grid { Margin = new Thickness(5) };
                sourceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                sourceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                TextBlock sourceName = new TextBlock
                {
                    Text = $"{index}. {source.SourceName}",
                    FontSize = 14,
                    FontWeight = FontWeights.Bold,
                    VerticalAlignment = VerticalAlignment.Center
                };
                Grid.SetColumn(sourceName, 0);
                sourceGrid.Children.Add(sourceName);

                Button addButton = new Button
                {
                    Content = "ADD",
                    Margin = new Thickness(0, 0, 5, 0),
                    VerticalAlignment = VerticalAlignment.Center
                };

                // The handler captures this iteration's source, but reads the profile and scene
                // when the button is clicked, not when the list was built.
                addButton.Click += (sender, e) =>
                {
                    // Defaults for a new action: no hotkey, half volume, gift id 1, combo 1 and a
                    // play time of 5.
                    var action = new ActionConfig
                    {
                        Name = source.SourceName,
                        Hotkey = "",
                        Status = true,
                        UserName = _context.UserApp.UserName,
                        Profile = _obsService.GetProfileCurren(),
                        SceneObs = _obsService.GetSceneCurren(),
                        SoureName = source.SourceName,
                        OnlyMp3 = false,
                       
                        PathMedia = "",
                        Volume = 0.5,
                        DelayTime = 0,
                        NameGift = "",
                        IdGift = 1,
                        ComboGift = false,
                        Combo = 1,
                        PlayTime = 5,
                        MutilPlay = true,
                        PlayMp3TimeDelay = 0,
                        DualPlay = false,
                       
                    };
                    ShowOrReplaceAddActionWindow(action);
                };
                Grid.SetColumn(addButton, 2);

                sourceGrid.Children.Add(addButton);
                SourceStackPanel.Children.Add(sourceGrid);

                Separator separator = new Separator { Margin = new Thickness(0, 5, 0, 5) };
                SourceStackPanel.Children.Add(separator);

                index++;
            }
        }
        else
        {
            TextBlock noSourcesText = new TextBlock
            {
                Text = "No sources available.",
                FontSize = 14,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(5)
            };
            SourceStackPanel.Children.Add(noSourcesText);
        }
    }


    /// <summary>
    /// Tracks at most one editor. A visible one is closed before the new one is shown, so a second
    /// ADD replaces the first form and its unsaved input.
    /// </summary>
    public void ShowOrReplaceAddActionWindow(ActionConfig action)
    {
        if (_addActionWindow != null && _addActionWindow.IsVisible)
        {
            _addActionWindow.Close();
            _addActionWindow = null;
        }

        _addActionWindow = new AddActionWindown(_serviceProvider, action);
        _addActionWindow.Show();
    }
}
