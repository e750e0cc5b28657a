/*
 * Plays an audio file for a whole number of seconds on its own output device; SourceManager uses
 * it alongside a source display.
 */
using NAudio.Wave;
using System;
using System.Threading.Tasks;

namespace OBS_ACTION.Service
{
    public class PlayMp3ForSoure
    {
        private IWavePlayer waveOutDevice;
        private AudioFileReader audioFileReader;

        /// <summary>
        /// As async void, this cannot be awaited by callers, so SourceManager's call returns at the
        /// first await and the sound overlaps the source. A timeplay of 3 plays 3000 ms; 0 or less
        /// stops right after starting. The finally block also disposes the fields, which are still
        /// null if the file check fails on a fresh instance.
        /// </summary>
        public async void Play(string filePath,double volume,int timeplay)
        {
            try
            {
                if (!System.IO.File.Exists(filePath)) return;

                using (waveOutDevice = new WaveOutEvent())
                using (audioFileReader = new AudioFileReader(filePath))
                {
                    waveOutDevice.Init(audioFileReader);
                    waveOutDevice.Volume = (float)volume;
                    waveOutDevice.Play();
                    if (timeplay > 0)
                        await Task.Delay(timeplay * 1000);
                    waveOutDevice.Stop();
                }
            }
            catch(Exception)
            {
                return;
            }
            finally 
            {
                waveOutDevice?.Dispose(); // Giải phóng tài nguyên thiết bị phát âm thanh
                audioFileReader?.Dispose();
            }
        }
    }
}
