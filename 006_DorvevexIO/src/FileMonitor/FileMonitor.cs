/*
 * Watches one or more directory trees with a FileSystemWatcher each, keeps only events whose file
 * name passes the module's include and exclude patterns, and queues them. A background loop
 * started by StartListening wakes every Delay milliseconds and raises ContentChanged once with
 * everything drained from the queue. A watcher error disposes and recreates that watcher; a buffer
 * overflow is reported as a single "All" event with name "*", and other errors go to
 * SousModuleError. StopListening swaps in fresh disabled watchers, waits one Delay, then clears
 * IsListening so the loop ends.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Dorvevex.Integration;

namespace Dorvevex.IO.FileMonitor {
    public class ModuleInfo {
        private Regex _inclusions;
        private Regex _exclusions;

        public string Name { get; }
        public ModuleType BaseType { get; }
        public string Code { get; }

        public ModuleInfo(string sName, string sCode, ModuleType oBaseType, Regex inclusion, Regex exclusion) {
            this.Name = sName;
            this.BaseType = oBaseType;
            this.Code = sCode;
            this._inclusions = inclusion;
            this._exclusions = exclusion;
        }

        public bool IsValidFile(string name) {
            // Inclusion must match and exclusion, if present, must not; only the bare file name is
            // tested, since the caller strips the directory.
            return _inclusions.IsMatch(name) && (_exclusions == null || !_exclusions.IsMatch(name));
        }
    }


    /// <summary>
    /// The file actions that our agent sees.
    /// </summary>
    public class SousModuleEventInfo {
        public string Directory { get; }
        public long Timestamp { get; }
        public string Changement { get; }
        public string NomFichier { get; }

        /// <summary>
        /// For "renames" only.
        /// </summary>
        public string OldNomFichier { get; }

        /// <summary>
        /// Changement holds the enum name as text, e.g. "Created"; OldNomFichier is empty for
        /// anything but a rename.
        /// </summary>
        public SousModuleEventInfo(string directory, long lTimeStamp, WatcherChangeTypes oChangeType, string sNomFichier) {
            this.Directory = directory;
            Timestamp = lTimeStamp;
            Changement = oChangeType.ToString();
            NomFichier = sNomFichier;
            OldNomFichier = string.Empty;
        }

        public SousModuleEventInfo(string directory, long lTimeStamp, string sNomFichier, string sOldNomFichier) {
            Directory = directory;
            Timestamp = lTimeStamp;
            Changement = WatcherChangeTypes.Renamed.ToString();
            NomFichier = sNomFichier;
            OldNomFichier = sOldNomFichier;
        }

    }



    public class ContentChangedEventArgs : EventArgs {
        private List<SousModuleEventInfo> eventList;

        public ContentChangedEventArgs(List<SousModuleEventInfo> oSousModuleEvents) {
            eventList = oSousModuleEvents;
        }

        /// <summary>
        /// Each call returns a new list, so a handler that edits it does not change what other
        /// handlers see; the event objects themselves are shared.
        /// </summary>
        public List<SousModuleEventInfo> GetSousModuleEvents() => new List<SousModuleEventInfo>(eventList);
    }


    public class SousModuleErrorEventArgs : EventArgs {
        public readonly string SousModulePath;

        private Exception innerException;

        public SousModuleErrorEventArgs(string sSousModulePath, Exception oEx) {
            SousModulePath = sSousModulePath;
            innerException = oEx;
        }

        public Exception GetException() => innerException;
    }


    public class ModuleWatcher {
        private Dictionary<string, FileSystemWatcher> _watchers;
        private ConcurrentQueue<SousModuleEventInfo> _eventQueue;

        /// <summary>
        /// Delay after change event and treat.
        /// </summary>
        public int Delay { get; set; } = 5000;

        /// <summary>
        /// Dictionary.Add throws on a duplicate directory, and each watcher is created disabled, so
        /// no events arrive before StartListening.
        /// </summary>
        public ModuleWatcher(ModuleInfo oModuleInfo, IEnumerable<string> oSousModules) {
            this.ModuleInfo = oModuleInfo;
            this._eventQueue = new ConcurrentQueue<SousModuleEventInfo>();
            this._watchers = new Dictionary<string, FileSystemWatcher>();
            foreach (string sousModule in oSousModules) {
                this._watchers.Add(sousModule, LoadNewWatcher(sousModule));
            }
        }

        private FileSystemWatcher LoadNewWatcher(string path) {
            // DirectoryName makes folder creates, deletes and renames visible; LastWrite produces
            // the Changed events.
            var oWatcher = new FileSystemWatcher(path) {
                NotifyFilter = NotifyFilters.DirectoryName | NotifyFilters.FileName | NotifyFilters.LastWrite,
                IncludeSubdirectories = true
            };
            oWatcher.Changed += Submodule_FileSysEvent;
            oWatcher.Created += Submodule_FileSysEvent;
            oWatcher.Deleted += Submodule_FileSysEvent;
            oWatcher.Renamed += Submodule_FileSysEvent;
            oWatcher.Error += Submodule_Error;

            return oWatcher;
        }

        public event EventHandler<ContentChangedEventArgs> ContentChanged;
        public event EventHandler<SousModuleErrorEventArgs> SousModuleError;

        public bool IsListening { get; private set; }
        public ModuleInfo ModuleInfo { get; }

        public void StartListening() {
            if (!IsListening) {
                this.IsListening = true;
                // The delivery loop starts before the watchers are enabled, so the first event
                // always finds the loop running.
                Task.Run(() => Listen());
                foreach (FileSystemWatcher watcher in this._watchers.Values) {
                    watcher.EnableRaisingEvents = true;
                }
            }
        }

        private void Listen() {
            while (IsListening) {
                // Events arriving during one Delay window are grouped into one batch; a burst of
                // writes to one file gives several entries, not one.
                Task.Delay(this.Delay).Wait();

                var oEvents = new List<SousModuleEventInfo>();
                while (true) {
                    // Drains until the queue is empty; events enqueued while draining may join
                    // this batch.
                    if (!this._eventQueue.TryDequeue(out var oEvent)) {
                        break;
                    }

                    oEvents.Add(oEvent);
                }

                if (oEvents.Count > 0) {
                    // A failing handler must not end the loop, or no later batch is delivered.
                    try {
                        this.ContentChanged?.Invoke(this, new ContentChangedEventArgs(oEvents));
                    } catch (Exception ex) {
                        Trace.WriteLine(ex);
                    }
                }
            }
        }

        public void StopListening() {
            // Each disposed watcher is replaced by a new one, so StartListening can enable it again.
            foreach (string sousModule in this._watchers.Keys.ToList()) {
                FileSystemWatcher fileWatcher = this._watchers[sousModule];
                fileWatcher.EnableRaisingEvents = false;
                fileWatcher.Dispose();
                this._watchers[sousModule] = LoadNewWatcher(sousModule);
            }

            // IsListening stays true during this wait, so the loop can still deliver batches; once
            // cleared, it exits after finishing its current pass, and events queued later stay in
            // the queue.
            Task.Delay(this.Delay).Wait();
            this.IsListening = false;
        }

        private void Submodule_FileSysEvent(object sender, FileSystemEventArgs e) {
            // The time is taken on the watcher's thread before the work moves to a task, so
            // Timestamp reflects when the event arrived; since each event is enqueued from its own
            // task, queue order can differ from arrival order.
            long timestamp = DateTime.Now.Ticks;
            string directory = ((FileSystemWatcher)sender).Path;
            Trace.WriteLine($"{e.ChangeType}: {e.FullPath}");
            Task.Run(() => {
                // A Changed event on a directory, raised when its contents change, is dropped
                // rather than reported.
                if (e.ChangeType.Equals(WatcherChangeTypes.Changed) && Directory.Exists(e.FullPath)) return;
                // For a rename FullPath is the new path, so a rename is kept or dropped by its new
                // name only; Name is relative to the watched directory.
                if (this.ModuleInfo.IsValidFile(Path.GetFileName(e.FullPath))) {
                    SousModuleEventInfo oEvent;
                    if (e.ChangeType.Equals(WatcherChangeTypes.Renamed)) {
                        var ren = (RenamedEventArgs)e;
                        oEvent = new SousModuleEventInfo(directory, timestamp, ren.Name, ren.OldName);
                    } else {
                        oEvent = new SousModuleEventInfo(directory, timestamp, e.ChangeType, e.Name);
                    }
                    this._eventQueue.Enqueue(oEvent);
                }
            });
        }

        private void Submodule_Error(object sender, ErrorEventArgs e) {
            string submodulePath = ((FileSystemWatcher)sender).Path;
            this._watchers[submodulePath].EnableRaisingEvents = false;
            long timestamp = DateTime.Now.Ticks;
            ContentChangedEventArgs args;
            // An overflow means events were lost, so one "All" event with name "*" for the whole
            // directory is raised directly on a task, bypassing the queue and the batching delay.
            if (e.GetException() is InternalBufferOverflowException) {
                args = new ContentChangedEventArgs(new List<SousModuleEventInfo> {
                    new SousModuleEventInfo(submodulePath, timestamp, WatcherChangeTypes.All, "*")
                });
                Task.Run(() => this.ContentChanged?.Invoke(this, args));
            } else {
                // Other errors are raised synchronously on the watcher's callback thread.
                this.SousModuleError?.Invoke(this, new SousModuleErrorEventArgs(submodulePath, e.GetException()));
            }

            this._watchers[submodulePath].Dispose();
            this._watchers[submodulePath] = LoadNewWatcher(submodulePath);
            // The replacement watcher is enabled only if the module is listening, matching the
            // state the failed one had.
            this._watchers[submodulePath].EnableRaisingEvents = this.IsListening;
        }
    }
}
