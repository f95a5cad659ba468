/*
 * Downloads a list of URLs over HTTP into a local folder on a background worker thread, with
 * pause, resume and stop requested from other threads. Start captures the caller's
 * SynchronizationContext and thread, then the worker optionally sums sizes with HEAD requests
 * before GETting each file in turn and copying it in 64 KiB chunks. Shared volatile fields and the
 * resumed event carry control requests to the worker, which is the only code that clears IsBusy.
 * Every event goes through Invoke, which blocks the worker until the handler has run. If the run
 * does not complete, the partial file and optionally the finished ones are deleted before
 * Canceled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

namespace BradeZo.Updater
{
    /// <summary>
    /// Downloads the files of Files, in order, over HTTP into LocalDirectory on a worker thread.
    /// Every event is raised on the thread that called Start, through its SynchronizationContext.
    /// </summary>
    public class FileDownloader
    {
        /// <summary>
        /// fileNr counts from 1, so the first file is reported as 1.
        /// </summary>
        public delegate void CalculatingFileSizeEventHandler(object sender, int fileNr);

        public event EventHandler StateChanged;
        public event CalculatingFileSizeEventHandler CalculatingFileSize;
        public event EventHandler FileDownloadAttempting;
        public event EventHandler FileDownloadStarted;
        public event EventHandler ProgressChanged;
        public event EventHandler Completed;
        public event EventHandler CancelRequested;
        public event EventHandler DeletingFilesAfterCancel;
        public event EventHandler Canceled;

        /// <summary>
        /// A file to download: Path is its URL, Name the last segment of that URL, under which it
        /// is saved.
        /// </summary>
        public class FileInfo
        {
            public FileInfo(string path)
            {
                Path = path;
                string withoutQuery = path.Split('?', '#')[0];
                Name = withoutQuery.Substring(withoutQuery.LastIndexOf('/') + 1);
            }

            public string Path { get; set; }

            public string Name { get; set; }
        }

        private SynchronizationContext context;
        private Thread startThread;
        private bool paused;
        private volatile bool stopRequested;
        private volatile HttpWebRequest currentRequest;
        private volatile WebResponse currentResponse;
        /// <summary>
        /// Signaled means running; Pause resets it and the copy loop blocks on it, while Stop sets
        /// it so a paused worker wakes up and sees the stop.
        /// </summary>
        private readonly ManualResetEvent resumed = new ManualResetEvent(true);

        public FileDownloader(bool supportsProgress)
        {
            SupportsProgress = supportsProgress;
            Files = new List<FileInfo>();
        }

        public bool SupportsProgress { get; set; }

        public bool DeleteCompletedFilesAfterCancel { get; set; }

        public string LocalDirectory { get; set; }

        public List<FileInfo> Files { get; set; }

        public FileInfo CurrentFile { get; private set; }

        public long CurrentFileSize { get; private set; }

        public long TotalSize { get; private set; }

        public long TotalProgress { get; private set; }

        /// <summary>
        /// Bytes per second over the current file, pauses left out.
        /// </summary>
        public double DownloadSpeed { get; private set; }

        public bool IsBusy { get; private set; }

        public bool CanStart
        {
            get { return !IsBusy; }
        }

        public bool CanStop
        {
            get { return IsBusy; }
        }

        public bool CanPause
        {
            get { return IsBusy && !paused; }
        }

        public bool CanResume
        {
            get { return IsBusy && paused; }
        }

        public int TotalPercentage()
        {
            // A total of 0 comes from SupportsProgress being off or from servers sending no
            // Content-Length, and returns 0 rather than dividing by zero.
            if (TotalSize <= 0)
                return 0;
            // Integer division truncates, so 1500 of 3000 bytes gives 50 and 2999 of 3000 gives
            // 99.
            return (int)(TotalProgress * 100 / TotalSize);
        }

        public static string FormatSizeBinary(long size)
        {
            string[] units = { "B", "KiB", "MiB", "GiB" };
            double value = size;
            int unit = 0;
            // Division stops at GiB, so 2048 GiB stays "2048 GiB"; 1536*1024 bytes divides twice
            // to 1.5 and prints "1.5 MiB".
            while (value >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            // "0.##" drops trailing zeros and uses the current culture's decimal separator.
            return string.Format("{0:0.##} {1}", value, units[unit]);
        }

        public void Start()
        {
            if (IsBusy)
                return;
            context = SynchronizationContext.Current;
            startThread = Thread.CurrentThread;
            stopRequested = false;
            paused = false;
            // The event is set again in case an earlier run ended while paused.
            resumed.Set();
            // IsBusy is set before StateChanged so handlers already see CanStop and CanPause.
            IsBusy = true;
            Raise(StateChanged);
            Thread worker = new Thread(Download);
            worker.IsBackground = true;
            worker.Start();
        }

        public void Pause()
        {
            if (!CanPause)
                return;
            paused = true;
            resumed.Reset();
            Raise(StateChanged);
        }

        public void Resume()
        {
            if (!CanResume)
                return;
            paused = false;
            resumed.Set();
            Raise(StateChanged);
        }

        /// <summary>
        /// Ends the transfer; the worker then raises CancelRequested, deletes the files and raises
        /// Canceled.
        /// </summary>
        public void Stop()
        {
            if (!IsBusy)
                return;
            // Stop only raises flags and interrupts I/O; IsBusy stays true until the worker
            // finishes its cleanup and clears it.
            stopRequested = true;
            resumed.Set();
            // The fields are read into locals first because the worker may replace or clear them
            // at any moment; aborting the request or closing the response breaks a blocked
            // GetResponse or Read with an exception.
            HttpWebRequest request = currentRequest;
            if (request != null)
                request.Abort();
            WebResponse response = currentResponse;
            if (response != null)
                response.Close();
        }

        private void Download()
        {
            List<string> savedFiles = new List<string>();
            // Holds the file path from the moment its FileStream opens until the file is fully
            // written, so cleanup can remove a partial file.
            string unfinishedFile = null;
            bool completed = false;
            try
            {
                Directory.CreateDirectory(LocalDirectory);
                TotalSize = 0;
                TotalProgress = 0;
                if (SupportsProgress)
                {
                    for (int i = 0; i < Files.Count; i++)
                    {
                        int fileNr = i + 1;
                        Invoke(delegate
                        {
                            if (CalculatingFileSize != null)
                                CalculatingFileSize(this, fileNr);
                        });
                        // A response without Content-Length reports -1, which Math.Max turns into
                        // 0 rather than a negative total.
                        using (WebResponse response = Open(Files[i], "HEAD"))
                        {
                            TotalSize += Math.Max(0, response.ContentLength);
                        }
                    }
                }
                foreach (FileInfo file in Files)
                {
                    CurrentFile = file;
                    Raise(FileDownloadAttempting);
                    using (WebResponse response = Open(file, "GET"))
                    using (Stream input = response.GetResponseStream())
                    {
                        CurrentFileSize = Math.Max(0, response.ContentLength);
                        Raise(FileDownloadStarted);
                        // FileMode.Create overwrites any file of the same name already in the
                        // folder.
                        using (FileStream output = new FileStream(Path.Combine(LocalDirectory, file.Name), FileMode.Create))
                        {
                            unfinishedFile = output.Name;
                            Copy(input, output);
                        }
                    }
                    savedFiles.Add(unfinishedFile);
                    unfinishedFile = null;
                }
                completed = true;
            }
            catch (Exception)
            {
                // A stop, a missing host or an HTTP error all end the run as canceled.
            }
            // Cleared so that a Stop arriving after the run cannot act on an old request or
            // response.
            currentRequest = null;
            currentResponse = null;
            if (!completed)
            {
                Raise(CancelRequested);
                Raise(DeletingFilesAfterCancel);
                if (unfinishedFile != null)
                    File.Delete(unfinishedFile);
                if (DeleteCompletedFilesAfterCancel)
                    savedFiles.ForEach(File.Delete);
            }
            // IsBusy is cleared before the final events so their handlers can call Start again.
            IsBusy = false;
            Raise(StateChanged);
            Raise(completed ? Completed : Canceled);
        }

        private WebResponse Open(FileInfo file, string method)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(file.Path);
            request.Method = method;
            // The request is published before stopRequested is checked, so a concurrent Stop
            // either sees it and aborts it or has already set the flag that throws here.
            currentRequest = request;
            if (stopRequested)
                throw new OperationCanceledException();
            // For an HTTP error status such as 404, GetResponse throws, which ends the run as
            // canceled.
            currentResponse = request.GetResponse();
            return currentResponse;
        }

        private void Copy(Stream input, Stream output)
        {
            byte[] buffer = new byte[65536];
            long fileProgress = 0;
            Stopwatch fileTime = Stopwatch.StartNew();
            while (true)
            {
                // The zero-timeout check avoids touching the stopwatch unless paused; stopping it
                // during the wait keeps pauses out of DownloadSpeed.
                if (!resumed.WaitOne(0))
                {
                    fileTime.Stop();
                    resumed.WaitOne();
                    fileTime.Start();
                }
                if (stopRequested)
                    throw new OperationCanceledException();
                int read = input.Read(buffer, 0, buffer.Length);
                if (read == 0)
                    break;
                output.Write(buffer, 0, read);
                fileProgress += read;
                TotalProgress += read;
                // The 0.001 second floor avoids dividing by zero; 65536 bytes after 0.5 seconds
                // gives 131072 bytes per second.
                DownloadSpeed = fileProgress / Math.Max(fileTime.Elapsed.TotalSeconds, 0.001);
                Raise(ProgressChanged);
            }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
                Invoke(delegate { handler(this, EventArgs.Empty); });
        }

        private void Invoke(Action action)
        {
            // With no captured context, or when already on the starting thread, the handler runs
            // inline; otherwise Send blocks the worker until the context has run it.
            if (context == null || Thread.CurrentThread == startThread)
                action();
            else
                context.Send(delegate { action(); }, null);
        }
    }
}
