using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace PerfWatcher
{
    // Writer for perf-YYYYMMDD-HHMMSS.jsonl. A plain background thread with a queue; the main thread
    // only ever enqueues strings.
    internal sealed class SessionLog
    {
        // Path of the file the last closed instance wrote to. An instance that closes before it ever
        // opened its own file appends to that one instead of starting a new file.
        private static string _previousPath;

        private readonly string _plannedPath;
        private readonly Runner _r;
        private bool _open;                 // OpenFile() has been called (may have failed or been handed a shared file)
        private long _bytes;
        private readonly long _maxBytes;
        private Thread _thread;
        private volatile bool _stop;
        private StreamWriter _writer;
        private string _path;
        private int _patchErrors;
        public string FileName { get; private set; }
        public bool LimitHit { get; private set; }
        public readonly Json J = new Json();

        private readonly List<string> _early = new List<string>();
        private readonly Queue<string> _queue = new Queue<string>();
        private readonly object _lk = new object();
        private readonly AutoResetEvent _signal = new AutoResetEvent(false);

        public SessionLog(Runner r)
        {
            _r = r;
            FileName = "perf-" + DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture) + ".jsonl";
            _plannedPath = Path.Combine(Dir, FileName);
            // Floor of 0.1 MB, so a setting of 0 gives 104857 bytes.
            _maxBytes = (long)(Math.Max(0.1f, Cfg.MaxFileSizeMB.Value) * 1024 * 1024);
        }

        public static readonly string Dir = Path.Combine(BepInEx.Paths.BepInExRootPath, "PerfWatcher");
        private static readonly Regex OwnFile = new Regex(@"^perf-\d{8}-\d{6}\.jsonl$", RegexOptions.IgnoreCase);

        // ------------------------------------------------------------------ enqueue (any thread)

        // Droppable lines are the per-poll ones only. Everything else always goes in, even past the
        // size cap.
        public void Write(string line, bool droppable)
        {
            if (line == null) return;
            if (LimitHit && droppable) return;
            // Counts UTF-8 bytes plus one for the line break; lines held before the file opens
            // count too.
            _bytes += Encoding.UTF8.GetByteCount(line) + 1;
            // Runs once: the limit note goes in ahead of the line that crossed the cap, and that
            // line is kept only if it is not droppable.
            if (!LimitHit && _bytes > _maxBytes)
            {
                LimitHit = true;
                // Reports the cap back in MB, e.g. 104857 bytes prints as 0.1.
                Push(J.Begin("limit", _r.Now).N("mb", _maxBytes / 1048576.0).S("note", "MaxFileSizeMB reached: summaries stop, events continue").End());
                if (droppable) return;
            }
            Push(line);
        }

        private void Push(string line)
        {
            if (!_open)
            {
                _early.Add(line);
                // Lines are held back until ten seconds in; the first write after that opens the file.
                if (_r.Now >= 10) OpenFile(_plannedPath, false);
                return;
            }
            lock (_lk) _queue.Enqueue(line);
        }

        // ------------------------------------------------------------------ writer thread

        private void OpenFile(string path, bool append)
        {
            try
            {
                Directory.CreateDirectory(Dir);
                // Pruning happens only for a new file, never when appending to the previous one.
                if (!append) Cleanup();
                // No BOM, so the first line parses as JSON; FileShare.Read lets the file be read
                // while the session runs.
                _writer = new StreamWriter(new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Read), new UTF8Encoding(false), 65536);
                _path = path; _open = true;
                // Held lines are queued before the thread starts, keeping them ahead of anything
                // written later.
                lock (_lk) foreach (var l in _early) _queue.Enqueue(l);
                _early.Clear();
                _thread = new Thread(Loop) { IsBackground = true, Name = "PerfWatcher log writer" };
                _thread.Start();
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning("PerfWatcher couldn't open its log file: " + e.Message);
                _open = true;      // stop the retry loop; nothing more to do
                _early.Clear();
            }
        }

        private void Loop()
        {
            var batch = new List<string>(64);
            while (true)
            {
                // The loop ends only after a drain that followed the stop request; the drain below
                // picks up lines queued after that, before the writer is disposed.
                bool stopping = _stop;
                // Without a Flush or Close signal, queued lines reach disk within about five
                // seconds.
                _signal.WaitOne(5000);
                lock (_lk)
                    while (_queue.Count > 0) batch.Add(_queue.Dequeue());
                // Write errors are swallowed and that batch is discarded.
                try { foreach (var s in batch) _writer.WriteLine(s); _writer.Flush(); } catch { }
                batch.Clear();
                if (stopping || _stop) break;
            }
            lock (_lk)
                while (_queue.Count > 0) batch.Add(_queue.Dequeue());
            try { foreach (var s in batch) _writer.WriteLine(s); _writer.Flush(); _writer.Dispose(); } catch { }
        }

        public string Close()
        {
            // A session closed before its file opened still gets its held lines onto disk,
            // appended to the previous file if that still exists.
            if (!_open) { bool cont = _previousPath != null && File.Exists(_previousPath); OpenFile(cont ? _previousPath : _plannedPath, cont); }
            _stop = true;
            _signal.Set();
            // Waits at most three seconds; _thread is null if opening failed.
            try { _thread?.Join(3000); } catch { }
            // Only a file actually opened becomes the append target for the next early close.
            if (_path != null) _previousPath = _path;
            return _path != null ? Path.GetFileName(_path) : FileName;
        }

        // Wakes the writer thread so queued lines land on disk now, not within five seconds.
        public void Flush() { _signal.Set(); }

        private static void Cleanup()
        {
            try
            {
                // With MaxSessionFiles 5, four existing files stay and the new one makes five;
                // values below 1 act as 1, leaving none of the old files.
                int keep = Math.Max(1, Cfg.MaxSessionFiles.Value) - 1;      // leave room for the one about to be created
                var files = new List<string>();
                // The regex drops files that match the wildcard but not the exact timestamp shape.
                foreach (var f in Directory.GetFiles(Dir, "perf-*.jsonl")) if (OwnFile.IsMatch(Path.GetFileName(f))) files.Add(f);
                files.Sort(StringComparer.OrdinalIgnoreCase);     // timestamped names sort oldest-first
                for (int i = 0; i < files.Count - keep; i++) { try { File.Delete(files[i]); } catch { } }
            }
            catch { }
        }

        // ------------------------------------------------------------------ convenience writers called from the main thread

        public void Context(string kind, string fields, Context ctx)
        {
            // fields is inserted as-is, so it must be ready-made JSON members; building by hand
            // leaves J untouched.
            string j = "{\"t\":\"context\",\"ts\":" + Json.N(_r.Now) + ",\"ev\":\"" + kind + "\"" + (string.IsNullOrEmpty(fields) ? "" : "," + fields) + "}";
            Write(j, false);
        }

        public void PatchError(string method, string error)
        {
            // Only the first 20 patch errors are logged per instance.
            if (++_patchErrors > 20) return;
            Write(J.Begin("patch_err", _r.Now).S("m", method).S("err", error).End(), false);
        }
    }
}
