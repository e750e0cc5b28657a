/*
 * Lets the user drive a connected OBS from a page: it lists the current scene's sources with Open
 * and Close buttons and fills the scene and profile combo boxes. The constructor fills everything
 * once through UpdateSourceListInStackPanel, which waits briefly for a connection, rebuilds the
 * source rows and then calls InitComboBox. Picking a scene or profile asks ObsService to switch
 * and then refills the whole page, since the listed sources belong to the current scene. A
 * separate button asks ObsService to open the camera and shows a notification only when that call
 * returns true.
 */
using OBS_ACTION.Request;
using OBS_ACTION.Service;
using OBS_ACTION.UI.PageNofication;
using System.Windows;
using System.Windows.Controls;

namespace OBS_ACTION.UI.PageUI
{
    public partial class ControllObsPage : Page
    {

        /// <summary>
        /// Every OBS call made by this page goes through this service.
        /// </summary>
        private ObsService _obsService;
        private readonly LogApp _logApp;
        /// <summary>
        /// The selection handlers do nothing while this flag is true, so the first fill's setting of
        /// SelectedItem switches nothing. It is true only until the constructor finishes.
        /// </summary>
        private bool isPageLoading = true;
        public ControllObsPage(ObsService obsService,LogApp logApp)
        {
            _logApp = logApp;
            _obsService = obsService;
            InitializeComponent();

            UpdateSourceListInStackPanel();
            isPageLoading = false;
        }
        private void ButtonOpenCamera_Click(object sender, RoutedEventArgs e)
        {
            if (_obsService.IsConnected())
            {
                if (_obsService.OpenCamera())
                {
                    var nofication = new NoficationWindow("Open Camera In Obs Success !!!");
                    nofication.Show();
                }
            }
        }


        public async void UpdateSourceListInStackPanel()
        {
            // This is an async void method, so callers never wait for it. Every call rebuilds the
            // panel and both combo boxes again.

            int retryCount = 0;
            // Waits at most three times one second for a connection, and not at all if already
            // connected; a connection made after 1.5 s fails the check at 1 s, passes the check at
            // 2 s and ends the loop.
            while (!_obsService.IsConnected() && retryCount < 3)
            {
                await Task.Delay(1000);
                retryCount++;
            }

            // After the third failed wait the panel is emptied and the combo boxes keep whatever
            // they held before.
            if (!_obsService.IsConnected())
            {
                SourceStackPanel.Children.Clear();
                _logApp.AddLog(LogApp.LogType.Error, $"Open view controll OBS,But Can Not Connecting To OBS!!!");
                return;
            }

            var sources = _obsService.GetListSoureCurrenScene();
            // Cleared only after the sources are fetched, so old rows stay visible during the wait
            // above.
            SourceStackPanel.Children.Clear();
            if (sources != null && sources.Count > 0)
            {
                // Running number shown before each name, starting at 1: the third source reads "3.
                // " followed by its name.
                int stt = 1;
                foreach (var source in sources)
                {
                    var grid = new Grid { Margin = new Thickness(5) };
                    // The name column takes the spare width; the two button columns size to their
                    // buttons.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                    var textBlock = new TextBlock
                    {
                        Text = $"{stt}. {source.SourceName}",
                        FontSize = 14,
                        FontWeight = FontWeights.Bold,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    Grid.SetColumn(textBlock, 0);
                    grid.Children.Add(textBlock);

                    var openButton = new Button
                    {
                        Content = "Open",
                        Margin = new Thickness(5, 0, 5, 0),
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    // The foreach variable is fresh on each iteration, so each row's buttons act
                    // on that row's own source name.
                    openButton.Click += (sender, e) =>
                    {
                        _obsService.OpenSoure(source.SourceName);
                    };
                    Grid.SetColumn(openButton, 1);
                    grid.Children.Add(openButton);


                    var closeButton = new Button
                    {
                        Content = "Close",
                        Margin = new Thickness(0, 0, 5, 0),
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    closeButton.Click += (sender, e) =>
                    {
                        _obsService.CloseSoure(source.SourceName);
                    };
                    Grid.SetColumn(closeButton, 2);
                    grid.Children.Add(closeButton);

                    SourceStackPanel.Children.Add(grid);
                    // A separator follows every row, the last one included.
                    var separator = new Separator { Margin = new Thickness(0, 5, 0, 5) };
                    SourceStackPanel.Children.Add(separator);

                    stt++;
                }
            }
            else
            {
                // Shown when the list is null or empty, in place of any rows.
                var textBlock = new TextBlock
                {
                    Text = "No sources available.",
                    FontSize = 14,

                    FontWeight = FontWeights.Bold,
                    Margin = new Thickness(5)
                };
                SourceStackPanel.Children.Add(textBlock);
            }

            // The combo boxes are refilled on every rebuild, including the one after a scene or
            // profile change.
            InitComboBox();
        }
        private void InitComboBox()
        {
            if (_obsService.IsConnected())
            {
                var scenes = _obsService.GetListScene();
                var profiles = _obsService.GetListProfile();

                string sceneCurren = _obsService.GetSceneCurren();
                string profileCurren = _obsService.GetProfileCurren();
                // A null or empty list leaves that combo box with its earlier items.
                if (scenes != null && scenes.Any())
                {
                    SceneSelector.ItemsSource = scenes;
                    if (!string.IsNullOrEmpty(sceneCurren))
                    {
                        // Selects the entry equal to OBS's current scene name, so the box shows
                        // what is live.
                        SceneSelector.SelectedItem = sceneCurren;
                    }
                }

                if (profiles != null && profiles.Any())
                {
                    ProfileSelector.ItemsSource = profiles;
                    if (!string.IsNullOrEmpty(profileCurren))
                    {
                        ProfileSelector.SelectedItem = profileCurren;
                    }
                }

                SceneSelector.UpdateLayout();
                ProfileSelector.UpdateLayout();
            }
        }
        private void SceneSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (!isPageLoading)
            {
                if (_obsService.IsConnected())
                {
                    var selectedItem = SceneSelector.SelectedItem;
                    // Null when nothing is selected; then neither OBS nor the page is touched.
                    if (selectedItem != null)
                    {
                        _obsService.ChangeScene(selectedItem.ToString());
                        // Refills the source rows for the newly chosen scene, and the combo boxes
                        // with them.
                        UpdateSourceListInStackPanel();
                    }
                }
            }
        }
        private void ProfileSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isPageLoading)
            {
                if (_obsService.IsConnected())
                {
                    var selectedItem = ProfileSelector.SelectedItem;
                    if (selectedItem != null)
                    {
                        _obsService.ChangeProfile(selectedItem.ToString());
                        // Rebuilds the page the same way as a scene change does.
                        UpdateSourceListInStackPanel();
                    }
                }
            }
        }
    }
}
