/*
 * Watches one legacy server's process on a five-second timer and keeps the latest samples of CPU
 * percent, private memory and working set. FindProcess finds the process by the application's name
 * and full path. Sample updates the running flag and the histories under one lock, then hands any
 * change of running state to the callback outside that lock. The public properties return copies
 * made under the same lock, so readers never enumerate a list while the timer thread is changing
 * it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Events;
using CalvaTra.Core.Modules.Configuration.LegacyServers.Models;

namespace CalvaTra.Core.Modules.Configuration.LegacyServers.Services
{
    /// <summary>
    /// Watches the process of one legacy server: every few seconds it records whether the
    /// application of the server's install folder runs and, while it does, its CPU use, private
    /// memory and working set. A change of the running state is reported through the callback.
    /// </summary>
    public class ServerService
    {
        private static readonly TimeSpan SampleInterval = TimeSpan.FromSeconds(5);
        /// <summary>
        /// At one sample per five seconds, 120 entries cover ten minutes of a running process; no
        /// samples are added while it is not running.
        /// </summary>
        private const int HistoryLength = 120;

        private readonly LegacyServer server;
        private readonly Func<LegacyServerStatusEvent, Task> statusChanged;
        private readonly Timer timer;
        private readonly object sync = new object();
        private readonly List<ResourceUsage> cpuPercentHistory = new List<ResourceUsage>();
        private readonly List<ResourceUsage> memoryHistory = new List<ResourceUsage>();
        private readonly List<ResourceUsage> workingSetHistory = new List<ResourceUsage>();
        /// <summary>
        /// Null when there is no previous sample of a running process, so the first sample after a
        /// start adds no CPU entry.
        /// </summary>
        private TimeSpan? lastProcessorTime;
        private DateTime lastSample;
        private bool isRunning;

        internal ServerService(LegacyServer server, string webServerUri, Func<LegacyServerStatusEvent, Task> statusChanged)
        {
            this.server = server;
            this.statusChanged = statusChanged;
            WebServerUri = webServerUri;
            // Sampling once before the timer starts makes IsRunning correct as soon as the
            // constructor returns; if the process is already running, this first call reports a
            // change and publishes a status event.
            Sample();
            timer = new Timer(_ => Sample(), null, SampleInterval, SampleInterval);
        }

        public bool IsRunning
        {
            get { lock (sync) return isRunning; }
        }

        public IEnumerable<ResourceUsage> CpuPercentHistory
        {
            get { lock (sync) return cpuPercentHistory.ToList(); }
        }

        public IEnumerable<ResourceUsage> MemoryHistory
        {
            get { lock (sync) return memoryHistory.ToList(); }
        }

        public IEnumerable<ResourceUsage> WorkingSetHistory
        {
            get { lock (sync) return workingSetHistory.ToList(); }
        }

        /// <summary>
        /// The address of this web server, which the legacy server is given to reach it.
        /// </summary>
        public string WebServerUri { get; }

        private void Sample()
        {
            var now = DateTime.Now;
            // FindProcess reads only the server record, so the slow process search stays outside
            // the lock.
            var process = FindProcess();
            bool changed;
            lock (sync)
            {
                changed = isRunning != (process != null);
                isRunning = process != null;
                if (process == null)
                {
                    // Reset so that after a restart the new process's CPU time is not compared
                    // with the old process's total.
                    lastProcessorTime = null;
                }
                else
                {
                    process.Refresh();
                    var processorTime = process.TotalProcessorTime;
                    if (lastProcessorTime.HasValue)
                    {
                        // Wall time is multiplied by the core count, so 100 means every core was
                        // busy: 5000 ms on 4 cores gives 20000, and 1000 ms of CPU time over that
                        // gives 5.
                        var elapsed = (now - lastSample).TotalMilliseconds * Environment.ProcessorCount;
                        var used = (processorTime - lastProcessorTime.Value).TotalMilliseconds;
                        Add(cpuPercentHistory, now, elapsed > 0 ? Math.Round(used / elapsed * 100, 2) : 0);
                    }

                    lastProcessorTime = processorTime;
                    lastSample = now;
                    Add(memoryHistory, now, process.PrivateMemorySize64);
                    Add(workingSetHistory, now, process.WorkingSet64);
                    process.Dispose();
                }
            }

            if (changed)
            {
                // Not awaited, so the timer thread doesn't wait for publishing; the manager's
                // callback catches and logs its own failures.
                _ = statusChanged(new LegacyServerStatusEvent { ServerId = server.Id, IsRunning = process != null });
            }
        }

        /// <summary>
        /// The running process of the server's application; a process whose path cannot be read is
        /// taken by its name alone.
        /// </summary>
        private Process FindProcess()
        {
            var path = Path.GetFullPath(Path.Combine(server.Directory ?? string.Empty, server.Application ?? string.Empty));
            var candidates = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(server.Application ?? string.Empty));
            Process found = null;
            foreach (var candidate in candidates)
            {
                string candidatePath;
                try
                {
                    candidatePath = candidate.MainModule?.FileName;
                }
                catch (Exception)
                {
                    candidatePath = null;
                }

                // The first candidate whose path matches, or whose path could not be read, is
                // kept; every other candidate is disposed here.
                if (found == null && (candidatePath == null || string.Equals(candidatePath, path, StringComparison.OrdinalIgnoreCase)))
                {
                    found = candidate;
                }
                else
                {
                    candidate.Dispose();
                }
            }

            return found;
        }

        private static void Add(List<ResourceUsage> history, DateTime date, double value)
        {
            history.Add(new ResourceUsage { Date = date, Value = value });
            if (history.Count > HistoryLength)
            {
                // Drops the oldest entry, so at most HistoryLength samples are kept.
                history.RemoveAt(0);
            }
        }
    }
}
