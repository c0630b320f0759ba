// Stand-in for the BepInEx mod loader: its logging (sources, listeners, the console listener).
using System;
using System.Collections;
using System.Collections.Generic;

namespace BepInEx.Logging
{
    [Flags]
    public enum LogLevel
    {
        /// <summary>
        /// Only these four levels exist here; BepInEx's LogLevel also has None, Fatal, Debug and
        /// All, and ManualLogSource has matching LogFatal and LogDebug methods.
        /// </summary>
        Error = 2, Warning = 4, Message = 8, Info = 16
    }

    public interface ILogSource : IDisposable
    {
        string SourceName { get; }
        event EventHandler<LogEventArgs> LogEvent;
    }

    public interface ILogListener : IDisposable
    {
        void LogEvent(object sender, LogEventArgs eventArgs);
    }

    public class LogEventArgs : EventArgs
    {
        public object Data { get; }
        public LogLevel Level { get; }
        public ILogSource Source { get; }

        public LogEventArgs(object data, LogLevel level, ILogSource source) { Data = data; Level = level; Source = source; }

        public override string ToString() => $"[{Level,-7}:{Source?.SourceName,10}] {Data}";
    }

    public class ManualLogSource : ILogSource
    {
        public string SourceName { get; }
        public event EventHandler<LogEventArgs> LogEvent;

        public ManualLogSource(string sourceName) { SourceName = sourceName; }

        public void Log(LogLevel level, object data) => LogEvent?.Invoke(this, new LogEventArgs(data, level, this));
        public void LogError(object data) => Log(LogLevel.Error, data);
        public void LogWarning(object data) => Log(LogLevel.Warning, data);
        public void LogMessage(object data) => Log(LogLevel.Message, data);
        public void LogInfo(object data) => Log(LogLevel.Info, data);

        public void Dispose() => Logger.Sources.Remove(this);
    }

    /// <summary>A collection that may be changed from one thread while another enumerates it
    /// (each change publishes a new array; readers take the current one).</summary>
    public class SafeCollection<T> : ICollection<T>
    {
        readonly object _lk = new object();
        T[] _items = new T[0];
        internal Action<T> Added, Removed;

        internal T[] Snapshot => _items;
        public int Count => _items.Length;
        public bool IsReadOnly => false;

        public void Add(T item)
        {
            lock (_lk) { var a = new List<T>(_items) { item }; _items = a.ToArray(); }
            Added?.Invoke(item);
        }

        public bool Remove(T item)
        {
            bool removed;
            lock (_lk) { var a = new List<T>(_items); removed = a.Remove(item); _items = a.ToArray(); }
            if (removed) Removed?.Invoke(item);
            return removed;
        }

        public void Clear() { foreach (var x in _items) Remove(x); }
        public bool Contains(T item) => Array.IndexOf(_items, item) >= 0;
        public void CopyTo(T[] array, int index) => _items.CopyTo(array, index);
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)_items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The loader's log hub: every registered source's lines go to every listener.</summary>
    public static class Logger
    {
        static readonly SafeCollection<ILogListener> _listeners = new SafeCollection<ILogListener>();
        static readonly SafeCollection<ILogSource> _sources = new SafeCollection<ILogSource>
        {
            Added = s => s.LogEvent += Dispatch,
            Removed = s => s.LogEvent -= Dispatch,
        };

        public static ICollection<ILogListener> Listeners => _listeners;
        public static ICollection<ILogSource> Sources => _sources;

        public static ManualLogSource CreateLogSource(string sourceName)
        {
            var s = new ManualLogSource(sourceName);
            Sources.Add(s);
            return s;
        }

        static void Dispatch(object sender, LogEventArgs e)
        {
            foreach (var l in _listeners.Snapshot)
            {
                try { l.LogEvent(sender, e); } catch { /* a broken listener must not break the caller */ }
            }
        }
    }

    /// <summary>Prints every log line to standard output as "[Level  :    Source] text".</summary>
    public class ConsoleLogListener : ILogListener
    {
        static readonly object _lk = new object();

        public void LogEvent(object sender, LogEventArgs e)
        {
            lock (_lk) { Console.Out.WriteLine(e.ToString()); Console.Out.Flush(); }
        }

        public void Dispose() { }
    }
}
