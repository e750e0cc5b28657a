/*
 * One queued run of an ActionConfig, with its repeat target and runs done.
 */
using OBS_ACTION.CORE.Models;
using System;

namespace OBS_ACTION.Entity
{
    public class SourceTask
    {
        public ActionConfig Action { get; set; }
        public int RepeatCount { get; set; }
        public int PlayedCount { get; set; }
        public int TimePlay { get; set; }
    }
}
