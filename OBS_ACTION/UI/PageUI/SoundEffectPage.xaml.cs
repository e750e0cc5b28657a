/*
 * Soundboard page: each effect or music button carries a file name in its Tag. That name becomes a
 * path under the Sound_Effect folder beside the executable and is played through the shared
 * AudioPlayer.Instance, while a slider sets the volume and a stop button halts playback.
 */
using OBS_ACTION.Request;
using OBS_ACTION.Service;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace OBS_ACTION.UI.PageUI
{
    /// <summary>
    /// Interaction logic for SoundEffectPage.xaml
    /// </summary>
    public partial class SoundEffectPage : Page
    {
        public SoundEffectPage()
        {
            InitializeComponent();
        }

        private void VolumeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            AudioPlayer.Instance.SetVolume((float)VolumeSlider.Value);
        }
        private void EffectButton_Click(object sender, RoutedEventArgs e)
        {
            // Buttons without a string Tag are ignored, so nothing plays.
            if (sender is Button button && button.Tag is string name)
            {
                var path = GetPathMusicWithName("HIEU UNG\\" + name);
                AudioPlayer.Instance.Play(path);
            }
        }
        private void MusicButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button && button.Tag is string name)
            {
                var path = GetPathMusicWithName("NHAC\\" + name);
                AudioPlayer.Instance.Play(path);
            }
        }
        /// <summary>
        /// For example, Tag boom.wav on an effect button gives BaseDirectory\Sound_Effect\HIEU
        /// UNG\boom.wav.
        /// </summary>
        private string GetPathMusicWithName(string name)
        {
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sound_Effect\\" + name);
        }
        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            AudioPlayer.Instance.Stop();
        }
    }
}
