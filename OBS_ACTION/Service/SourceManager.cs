/*
 * Schedules source actions in OBS. AddTask checks that the action is enabled and that its source
 * is in the current scene, then wraps it in a SourceTask. Actions with MutilPlay false share one
 * global queue and run strictly one after another. The rest get a queue per source name, so
 * different sources run at the same time while one source's tasks stay in order. Each queue has at
 * most one worker, started on enqueue and stopped when its queue is empty.
 */
using OBS_ACTION.CORE.Models;
using OBS_ACTION.Entity;
using OBS_ACTION.Profile;
using OBS_ACTION.Request;
using OBS_ACTION.SERVICE.DbLocal;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OBS_ACTION.Service
{
    public class SourceManager
    {
        /// <summary>
        /// Per-source task queues keyed by SoureName; this dictionary is also the lock object for
        /// every access to them.
        /// </summary>
        private readonly ConcurrentDictionary<string, Queue<SourceTask>> sourceQueues = new();
        /// <summary>
        /// True while a worker is draining that source's queue; it is read and written only under
        /// the sourceQueues lock.
        /// </summary>
        private readonly ConcurrentDictionary<string, bool> sourceStates = new();
        private readonly ConcurrentDictionary<string, Queue<SourceTask>> Mp3Soure = new();
        /// <summary>
        /// Holds MutilPlay false tasks for all sources; it is guarded by locking on itself,
        /// together with isSpecialProcessing.
        /// </summary>
        private readonly Queue<SourceTask> globalSpecialQueue = new();
        private bool isSpecialProcessing = false;
        private LogApp _logApp;
        private ObsService _obsService;
        public SourceManager(ObsService obsService, LogApp logApp)
        {
            _logApp = logApp;
            _obsService = obsService;
        }
        /// <summary>
        /// An empty scene item list, which is what ObsService returns when offline, drops the task
        /// silently. A sound-only action is kept even if its source is absent. Its show step then
        /// fails at once, leaving only the delay and any DualPlay sound.
        /// </summary>
        public void AddTask(ActionConfig action,int repeatCount) 
        {
            if(action.Status == false) return;
            var listSoure = _obsService.GetListSoureCurrenScene();
            if (listSoure.Count < 1)
                return;
            var getSource = listSoure.FirstOrDefault(e=>e.SourceName == action.SoureName);
            if (getSource == null && !action.OnlyMp3)
            {
                _logApp.AddLog(LogApp.LogType.Error, $"Event Run Action. Have Action but dont see soure in OBS !!!");
                return;
            }
            if (action.Status == false)
                return;
            var task = new SourceTask
            {
                Action = action,
                RepeatCount = repeatCount,
                PlayedCount = 0
            };
            if (action.MutilPlay==false)
            {
                AddToSpecialQueue(task);
            }
            else
            {
                AddToNormalQueue(task);
            }
        }
        private void AddToNormalQueue(SourceTask newTask)
        {
            lock (sourceQueues)
            {
                if (!sourceQueues.ContainsKey(newTask.Action.SoureName))
                {
                    sourceQueues[newTask.Action.SoureName] = new Queue<SourceTask>();
                }

                sourceQueues[newTask.Action.SoureName].Enqueue(newTask);

                // A worker is started only when none is running for this source. The worker sets
                // the flag back to false under the same lock when it finds its queue empty.
                if (!sourceStates.ContainsKey(newTask.Action.SoureName) || !sourceStates[newTask.Action.SoureName])
                {
                    sourceStates[newTask.Action.SoureName] = true;
                    Task.Run(() => ProcessSourceQueue(newTask.Action, sourceQueues, sourceStates));
                }
            }
        }
        private void AddToSpecialQueue(SourceTask newTask)
        {
            lock(globalSpecialQueue)
            {
                globalSpecialQueue.Enqueue(newTask);
                if(isSpecialProcessing == false) 
                {
                    isSpecialProcessing = true;
                    Task.Run(ProcessGlobalSpecialQueue);
                }
            }
        }
        /// <summary>
        /// queueDict and stateDict are the fields passed in, and locking queueDict takes the same
        /// lock as AddToNormalQueue. So a task added just as the queue empties is either seen here
        /// or starts a new worker.
        /// </summary>
        private async Task ProcessSourceQueue(ActionConfig action, ConcurrentDictionary<string, Queue<SourceTask>> queueDict, ConcurrentDictionary<string, bool> stateDict)
        {
            while (true)
            {
                SourceTask task;
                lock (queueDict)
                {
                    if (queueDict[action.SoureName].Count == 0)
                    {
                        stateDict[action.SoureName] = false;
                        break;
                    }
                    task = queueDict[action.SoureName].Dequeue();
                }
                // Each repeat waits DelayTime, optionally starts the sound, then awaits the full
                // display, so repeats run back to back; a RepeatCount of 0 or less runs nothing.
                // For example, DelayTime 0.5, PlayTime 2 and RepeatCount 3 take about 3 × (0.5 +
                // 0.1 + 2) seconds plus OBS request time.
                while (task.PlayedCount < task.RepeatCount)
                {
                    if (task.Action.DelayTime != 0)
                    {
                        await Task.Delay((int)Math.Floor(task.Action.DelayTime * 1000));
                    }
                    if (task.Action.DualPlay)
                    {
                        var playMp3ForSoure = new PlayMp3ForSoure();
                        // Play is not awaited. PlayTime is floored to whole seconds for the sound,
                        // so 2.7 gives 2 s of sound against 2700 ms of display.
                        playMp3ForSoure.Play(task.Action.PathMedia, task.Action.Volume, (int)Math.Floor(task.Action.PlayTime));
                    }
                    await _obsService.OpenSoureCountDonw(task.Action.SoureName, task.Action.PlayTime);
                    task.PlayedCount++;
                }
            }
        }
        /// <summary>
        /// Runs the same repeat loop as ProcessSourceQueue, but over the single global queue, so a
        /// long task here holds back every other MutilPlay false action on any source.
        /// </summary>
        private async Task ProcessGlobalSpecialQueue()
        {
            while (true)
            {
                SourceTask task;

                lock (globalSpecialQueue)
                {
                    if (globalSpecialQueue.Count == 0)
                    {
                        isSpecialProcessing = false;
                        break;
                    }
                    task = globalSpecialQueue.Dequeue();
                }

                while (task.PlayedCount < task.RepeatCount)
                {
                    // Nếu có DelayTime, nghỉ trước khi chơi
                    if (task.Action.DelayTime != 0)
                    {
                        await Task.Delay((int)Math.Floor(task.Action.DelayTime * 1000));
                    }
                    if (task.Action.DualPlay)
                    {
                        var playMp3ForSoure = new PlayMp3ForSoure();
                        playMp3ForSoure.Play(task.Action.PathMedia, task.Action.Volume, (int)Math.Floor(task.Action.PlayTime));
                    }
                    await _obsService.OpenSoureCountDonw(task.Action.SoureName, task.Action.PlayTime);
                    task.PlayedCount++;
                }
            }
        }
    }
}
