/*
 * Tests FileDownloader against a real HttpListener on a free loopback port, whose Listen loop
 * serves byte arrays registered by Serve. Each test builds a downloader aimed at a fresh temporary
 * folder, subscribes to its events with ManualResetEventSlim signals and waits on them with a 20
 * second limit. Paths under /slow/ let a test stop a download halfway, and PumpingContext stands
 * in for a UI thread to check which thread handlers run on. Dispose releases any held response,
 * closes the listener and removes the temporary tree.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BradeZo.Updater;
using Xunit;

public class FileDownloaderTests : IDisposable
{
    static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, byte[]> served = new Dictionary<string, byte[]>();
    readonly ManualResetEventSlim releaseSlow = new ManualResetEventSlim();
    /// <summary>
    /// The GUID folder is the parent, and Dispose deletes it together with the "Temp" folder the
    /// downloader creates inside.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Temp");
    readonly string root;

    public FileDownloaderTests()
    {
        // Binding to port 0 lets the system pick a free port, which is released right away so
        // HttpListener can take it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        root = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(root);
        listener.Start();
        new Thread(Listen) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        releaseSlow.Set();
        listener.Close();
        if (Directory.Exists(folder))
            Directory.Delete(Path.GetDirectoryName(folder), true);
    }

    // Files whose path starts with /slow/ send their first half, then wait for releaseSlow.
    void Listen()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            // GetContext throws once Dispose closes the listener, which ends this thread.
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            // Each request runs on the thread pool so a held /slow/ response does not block later
            // requests.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    string path = context.Request.Url.AbsolutePath;
                    byte[] body;
                    if (!served.TryGetValue(path, out body))
                    {
                        context.Response.StatusCode = 404;
                        context.Response.Close();
                        return;
                    }
                    // The length is set for HEAD requests too, so the downloader's size pass sums
                    // the real body lengths.
                    context.Response.ContentLength64 = body.Length;
                    if (context.Request.HttpMethod == "GET")
                    {
                        int half = body.Length / 2;
                        context.Response.OutputStream.Write(body, 0, half);
                        // The first half is flushed before any wait, so the client can read and
                        // report progress on it; for 300000 bytes that is 150000.
                        context.Response.OutputStream.Flush();
                        if (path.StartsWith("/slow/"))
                            releaseSlow.Wait(Timeout);
                        context.Response.OutputStream.Write(body, half, body.Length - half);
                    }
                    context.Response.Close();
                }
                catch (Exception) { }
            });
        }
    }

    byte[] Serve(string path, int length)
    {
        byte[] body = new byte[length];
        // Seeding with the length makes the body the same on every run for a given size.
        new Random(length).NextBytes(body);
        served[path] = body;
        return body;
    }

    FileDownloader NewDownloader(params string[] paths)
    {
        FileDownloader downloader = new FileDownloader(true);
        downloader.LocalDirectory = folder;
        foreach (string path in paths)
            downloader.Files.Add(new FileDownloader.FileInfo(root + path.TrimStart('/')));
        return downloader;
    }

    // xunit runs each test under a SynchronizationContext of its own; the downloader is to take
    // the given one, and with none it raises its events on its worker.
    static void Start(FileDownloader downloader, SynchronizationContext context = null)
    {
        SynchronizationContext testContext = SynchronizationContext.Current;
        // Passing null makes the downloader raise its events inline on its worker thread; the
        // test's own context is restored afterwards.
        SynchronizationContext.SetSynchronizationContext(context);
        downloader.Start();
        SynchronizationContext.SetSynchronizationContext(testContext);
    }

    static void Wait(ManualResetEventSlim signal)
    {
        Assert.True(signal.Wait(Timeout), "the downloader raised no such event in time");
    }

    [Fact]
    public void Start_DownloadsEveryFileWholeIntoANewFolder()
    {
        byte[] first = Serve("/files/first.bin", 3000);
        byte[] second = Serve("/files/second.exe", 200000);
        FileDownloader downloader = NewDownloader("/files/first.bin", "/files/second.exe?mirror=1");
        List<int> sizeCalls = new List<int>();
        ManualResetEventSlim completed = new ManualResetEventSlim();
        downloader.CalculatingFileSize += (s, nr) => sizeCalls.Add(nr);
        downloader.Completed += (s, e) => completed.Set();

        Start(downloader);
        Wait(completed);

        // The HEAD pass numbers files from 1, and the query on second.exe is stripped from its
        // saved name.
        Assert.Equal(new[] { 1, 2 }, sizeCalls);
        // Both sizes come from the HEAD pass: 3000 + 200000 = 203000, and after the GETs
        // TotalPercentage reaches 100.
        Assert.Equal(first.Length + second.Length, downloader.TotalSize);
        Assert.Equal(100, downloader.TotalPercentage());
        Assert.Equal("second.exe", downloader.CurrentFile.Name);
        Assert.Equal(first, File.ReadAllBytes(Path.Combine(folder, "first.bin")));
        Assert.Equal(second, File.ReadAllBytes(Path.Combine(folder, "second.exe")));
        Assert.True(downloader.CanStart);
    }

    [Fact]
    public void Stop_DeletesTheUnfinishedAndTheCompletedFiles()
    {
        Serve("/done.bin", 1000);
        Serve("/slow/part.bin", 300000);
        FileDownloader downloader = NewDownloader("/done.bin", "/slow/part.bin");
        downloader.DeleteCompletedFilesAfterCancel = true;
        List<string> events = new List<string>();
        ManualResetEventSlim partArriving = new ManualResetEventSlim();
        ManualResetEventSlim canceled = new ManualResetEventSlim();
        // ProgressChanged for part.bin can only fire after done.bin is saved, and the server then
        // holds the rest of part.bin, so Stop hits a blocked read.
        downloader.ProgressChanged += (s, e) => { if (downloader.CurrentFile.Name == "part.bin") partArriving.Set(); };
        downloader.CancelRequested += (s, e) => events.Add("CancelRequested");
        downloader.DeletingFilesAfterCancel += (s, e) => events.Add("DeletingFilesAfterCancel");
        downloader.Completed += (s, e) => events.Add("Completed");
        downloader.Canceled += (s, e) => { events.Add("Canceled"); canceled.Set(); };

        Start(downloader);
        Wait(partArriving);
        Assert.True(File.Exists(Path.Combine(folder, "done.bin")));
        downloader.Stop();
        Wait(canceled);

        // Completed must not appear, and the two cancel events come before Canceled.
        Assert.Equal(new[] { "CancelRequested", "DeletingFilesAfterCancel", "Canceled" }, events);
        // With DeleteCompletedFilesAfterCancel on, both the partial part.bin and the finished
        // done.bin are removed.
        Assert.Empty(Directory.GetFiles(folder));
        Assert.False(downloader.IsBusy);
    }

    [Fact]
    public void PauseThenResume_HoldsTheTransferAndLosesNoByte()
    {
        byte[] body = Serve("/big.bin", 4 * 1024 * 1024);
        FileDownloader downloader = NewDownloader("/big.bin");
        ManualResetEventSlim paused = new ManualResetEventSlim();
        ManualResetEventSlim completed = new ManualResetEventSlim();
        downloader.ProgressChanged += (s, e) =>
        {
            // With no context the handler runs on the worker, so Pause takes effect before the
            // next chunk is read.
            if (downloader.CanPause && !paused.IsSet)
            {
                downloader.Pause();
                paused.Set();
            }
        };
        downloader.Completed += (s, e) => completed.Set();

        Start(downloader);
        Wait(paused);
        long heldAt = downloader.TotalProgress;
        Assert.True(downloader.CanResume);
        // The 300 ms window checks that a paused transfer neither finishes nor gains bytes.
        Assert.False(completed.Wait(300));
        Assert.Equal(heldAt, downloader.TotalProgress);
        Assert.True(heldAt < body.Length);
        downloader.Resume();
        Wait(completed);

        Assert.Equal(body, File.ReadAllBytes(Path.Combine(folder, "big.bin")));
    }

    [Fact]
    public void Start_OnAMissingFile_EndsCanceledWithoutCompleted()
    {
        FileDownloader downloader = NewDownloader("/missing.exe");
        ManualResetEventSlim canceled = new ManualResetEventSlim();
        bool completed = false;
        downloader.Canceled += (s, e) => canceled.Set();
        downloader.Completed += (s, e) => completed = true;

        Start(downloader);
        // The 404 makes GetResponse throw in the HEAD pass, so the run ends canceled before any
        // GET.
        Wait(canceled);

        Assert.False(completed);
        Assert.True(downloader.CanStart);
    }

    [Fact]
    public void Events_ReachTheThreadThatCalledStart()
    {
        Serve("/app.msi", 100000);
        FileDownloader downloader = NewDownloader("/app.msi");
        PumpingContext pump = new PumpingContext();
        int startThread = Environment.CurrentManagedThreadId;
        List<int> handlerThreads = new List<int>();
        bool completed = false;
        EventHandler record = (s, e) => handlerThreads.Add(Environment.CurrentManagedThreadId);
        downloader.StateChanged += record;
        downloader.CalculatingFileSize += (s, nr) => record(s, EventArgs.Empty);
        downloader.FileDownloadAttempting += record;
        downloader.FileDownloadStarted += record;
        downloader.ProgressChanged += record;
        downloader.Completed += (s, e) => { record(s, e); completed = true; };

        Start(downloader, pump);
        pump.RunUntil(() => completed);

        // At least StateChanged twice, CalculatingFileSize, FileDownloadAttempting,
        // FileDownloadStarted, ProgressChanged and Completed are expected; the first StateChanged
        // runs inline because Start is called on this thread.
        Assert.True(handlerThreads.Count >= 6);
        Assert.All(handlerThreads, id => Assert.Equal(startThread, id));
    }

    [Fact]
    public void FormatSizeBinary_UsesBinaryUnits()
    {
        // The invariant culture fixes '.' as the decimal separator in "1.5 MiB".
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal("512 B", FileDownloader.FormatSizeBinary(512));
        Assert.Equal("1 KiB", FileDownloader.FormatSizeBinary(1024));
        Assert.Equal("1.5 MiB", FileDownloader.FormatSizeBinary(1536 * 1024));
        Assert.Equal("2 GiB", FileDownloader.FormatSizeBinary(2L * 1024 * 1024 * 1024));
        // 2048 GiB stays in GiB because there is no larger unit.
        Assert.Equal("2048 GiB", FileDownloader.FormatSizeBinary(2048L * 1024 * 1024 * 1024));
    }

    // Runs what other threads send to it on the thread that calls RunUntil, as a UI thread would.
    class PumpingContext : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        public override void Send(SendOrPostCallback d, object state)
        {
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                // The callback is queued for the pumping thread, and Send waits until it has run,
                // as a UI thread's Send would.
                queue.Add(() => { d(state); done.Set(); });
                done.Wait();
            }
        }

        public void RunUntil(Func<bool> finished)
        {
            while (!finished())
            {
                Action action;
                // TryTake fails the test if nothing is queued within the timeout instead of
                // blocking forever.
                Assert.True(queue.TryTake(out action, Timeout), "nothing reached the context in time");
                action();
            }
        }
    }
}
