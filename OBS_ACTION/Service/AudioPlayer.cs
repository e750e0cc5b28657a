using NAudio.Wave;
using System;

namespace OBS_ACTION.Service
{
    /// <summary>
    /// The sound page's one shared player: a new Play stops what is playing.
    /// </summary>
    public class AudioPlayer
    {
        public static AudioPlayer Instance { get; } = new AudioPlayer();
        private WaveOutEvent waveOutDevice;
        private AudioFileReader audioFileReader;
        /// <summary>
        /// Kept outside the device so each new Play starts at the last volume set.
        /// </summary>
        private float volume = 1f;

        private AudioPlayer()
        {
        }

        public void Play(string filePath)
        {
            // Disposes the previous device and reader first, so at most one file plays at a time.
            Stop();
            try
            {
                // A missing file, or any playback error, plays nothing.
                if (!System.IO.File.Exists(filePath)) return;
                audioFileReader = new AudioFileReader(filePath);
                waveOutDevice = new WaveOutEvent();
                waveOutDevice.Init(audioFileReader);
                waveOutDevice.Volume = volume;
                waveOutDevice.Play();
            }
            catch (Exception)
            {
                Stop();
            }
        }

        public void SetVolume(float value)
        {
            volume = value;
            if (waveOutDevice != null)
                waveOutDevice.Volume = value;
        }

        public void Stop()
        {
            waveOutDevice?.Stop();
            waveOutDevice?.Dispose();
            audioFileReader?.Dispose();
            // Clearing both fields makes a second Stop do nothing.
            waveOutDevice = null;
            audioFileReader = null;
        }
    }
}
