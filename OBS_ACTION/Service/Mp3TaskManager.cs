/*
 * Plays sound-only actions one at a time in arrival order. EnqueueMp3Task adds to a concurrent
 * queue and starts a background worker if none is running. The worker awaits each playback before
 * taking the next task and exits once the queue is empty.
 */
using NAudio.Wave;
using OBS_ACTION.CORE.Models;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace OBS_ACTION.Service
{
    public class Mp3TaskManager
    {
        private readonly ConcurrentQueue<ActionConfig> taskQueue = new();
        private bool isProcessing = false;
        public void EnqueueMp3Task(ActionConfig task)
        {
            // Disabled actions are dropped before they reach the queue.
            if (!task.Status) return;
            // A worker is started only when none is running. The worker clears the flag under the
            // same lock once it finds the queue empty.
            lock (taskQueue)
            {
                taskQueue.Enqueue(task);
                if (!isProcessing)
                {
                    isProcessing = true;
                    Task.Run(() => ProcessQueue());
                }
            }
        }
        private async Task ProcessQueue()
        {
            while(true) 
            {
                ActionConfig task;
                lock (taskQueue)
                {
                    if (!taskQueue.TryDequeue(out task))
                    {
                        isProcessing = false;
                        break;
                    }
                }
                // Awaiting here keeps plays from overlapping: the next sound starts only after
                // this one's delay and play time.
                await PlayMp3(task);
            }
        }
        /// <summary>
        /// Times are seconds floored to milliseconds, so DelayTime 1.5 waits 1500 ms between
        /// initialising the device and Play. With PlayTime 0 or less, Stop follows Play with no
        /// wait. A missing file is skipped and any exception is swallowed. An escaping exception
        /// would end ProcessQueue with isProcessing still true, and no new worker would start.
        /// </summary>
        private async Task PlayMp3(ActionConfig task)
        {
            try
            {
                if (!System.IO.File.Exists(task.PathMedia)) return;
                using (var waveOutDevice = new WaveOutEvent())
                using (var audioFileReader = new AudioFileReader(task.PathMedia))
                {
                    waveOutDevice.Init(audioFileReader);
                    waveOutDevice.Volume = (float)task.Volume;
                    if(task.DelayTime > 0)
                    {
                        await Task.Delay((int)Math.Floor(task.DelayTime * 1000));
                    }
                    waveOutDevice.Play();
                    if(task.PlayTime > 0)
                    {
                        await Task.Delay((int)Math.Floor(task.PlayTime* 1000));
                    }
                    waveOutDevice.Stop();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
