/*
 * Keeps a short log of timestamped Error, Event and Action entries in an ObservableCollection, so
 * each Add or Clear is announced to listeners; replacing the whole Logs collection also raises
 * PropertyChanged. ObsService adds entries through the WPF dispatcher.
 */
using System;
using System.Collections.ObjectModel;

namespace OBS_ACTION.Request
{
    public class LogApp: System.ComponentModel.INotifyPropertyChanged
    {
        public ObservableCollection<LogEvent> _logs { get; private set; } = new ObservableCollection<LogEvent>();
        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
        public ObservableCollection<LogEvent> Logs { 
            get => _logs; 
            set
            {
                _logs = value;
                OnPropertyChanged("Logs");
            } 
        }
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        public enum LogType
        {
            Error,
            Event,
            Action
        }
        public class LogEvent
        {
            public DateTime Timestamp { get; set; }
            public LogType Type { get; set; }
            public string Message { get; set; } = string.Empty;
        }
        public void AddLog(LogType type,string message)
        {
            // The size is checked before adding. At 31 entries the next call empties the list and
            // then adds one, so the list never holds more than 31 entries and the whole history is
            // dropped at once rather than the oldest entry.
            if (Logs.Count > 30)
                ClearLog();
            Logs.Add(new LogEvent
            {
                Timestamp = DateTime.Now,
                Type = type,
                Message = message
            });
        }
        public void ClearLog()
        {
            Logs.Clear();
        }
    }
}
