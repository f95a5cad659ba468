/*
 * Checks a remote version manifest when the window loads and, if the version differs from the
 * running one, downloads the listed files into a Temp folder beside the assembly. Window_Loaded
 * first checks that a test request succeeds, then DoWork reads version.xml. A matching MAIN
 * version launches BradeZo.exe and exits; a differing one calls AddLinks. AddLinks reads
 * files.xml, keeps only entries whose https link and file name pass its checks, and queues them on
 * the shared FileDownloader while recording them in filesForUpdate. When the downloader raises
 * Completed, MoveReplaceAndDeleteFiles copies the MAIN files into the app folder, then launches
 * BradeZo.exe and exits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using BradeZo.Updater;
using System.Windows.Shapes;
using System.IO;
using System.Diagnostics;

namespace SydaLin
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private string myVersion = "1.7.0.0";
        private string xmlLinkVer = "https://updates.example/app/xmls/version.xml";
        private string xmlLinkFiles = "https://updates.example/app/xmls/files.xml";
        /// <summary>
        /// Null until DoWork reads the manifest, so the check in Window_Loaded always passes on the
        /// first load.
        /// </summary>
        private string currentVersion;
        private FileDownloader downloader = new FileDownloader(true);

        /// <summary>
        /// Filled by AddLinks and read by MoveReplaceAndDeleteFiles once the downloader reports
        /// Completed; entries are added only for files that were also queued on the downloader.
        /// </summary>
        List<FileForUpdate> filesForUpdate = new List<FileForUpdate>();

        public MainWindow()
        {
          
            InitializeComponent();

            // Get this assembly info.
            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            // The code base is a file URI, so the directory part is turned back into a Uri and its
            // LocalPath gives a normal folder path for the Temp directory.
            string codeBaseFolder = System.IO.Path.GetDirectoryName(asm.CodeBase);
            Uri uri = new Uri(codeBaseFolder);
            string appFolder = uri.LocalPath;

            // Attach to events of the FileDownloader
            downloader.StateChanged += new EventHandler(downloader_StateChanged);
            // All handlers are attached before any download is started, so no early event is
            // missed.
            downloader.CalculatingFileSize += new FileDownloader.CalculatingFileSizeEventHandler(downloader_CalculatingFileSize);
            downloader.ProgressChanged += new EventHandler(downloader_ProgressChanged);
            downloader.FileDownloadAttempting += new EventHandler(downloader_FileDownloadAttempting);
            downloader.FileDownloadStarted += new EventHandler(downloader_FileDownloadStarted);
            downloader.Completed += new EventHandler(downloader_Completed);
            downloader.CancelRequested += new EventHandler(downloader_CancelRequested);
            downloader.DeletingFilesAfterCancel += new EventHandler(downloader_DeletingFilesAfterCancel);
            downloader.Canceled += new EventHandler(downloader_Canceled);
            // Downloads land in a Temp folder under the app folder; AddLinks builds each FilePath
            // from this same folder.
            downloader.LocalDirectory = appFolder+"\\Temp";
        }



        private void DoWork()
        {           
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, loading the manifest does not fetch external DTDs or entities.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(xmlLinkVer);

            XmlNodeList nodes = xmlDocument.GetElementsByTagName("version");

            foreach (XmlNode node in nodes)
            {
                XmlElement versionElem = (XmlElement)node;
                if (versionElem.HasAttributes)
                {
                  
                        // Elements with attributes but no app attribute fail here with a null
                        // reference; the exception is not a WebException, so Window_Loaded does
                        // not catch it.
                        string app = versionElem.Attributes["app"].InnerText;
                        string version = versionElem.GetElementsByTagName("ver")[0].InnerText;
                    // Set for every version element that has attributes, not only MAIN, but the
                    // MAIN comparison below uses the value assigned just before it.
                    currentVersion = version;


                    if (app == "MAIN")
                    {
                        if (myVersion != currentVersion)
                        {
                          
                            // A differing version starts the download; the window stays open until
                            // Completed or a failure.
                            AddLinks();
                        }
                        else
                        {
                            // Same version: hand control to BradeZo.exe with the fixed argument
                            // and close this window without downloading.
                            ProcessStartInfo startInfo = new ProcessStartInfo("BradeZo.exe");
                            startInfo.Arguments += "b89687OK";                           
                            Process process = new Process();
                            process.StartInfo = startInfo;
                            process.Start();
                           
                            System.Windows.Application.Current.Shutdown();
                        }
                    }
                 

                }

            }

           

        }
        private void AddLinks()
        {
            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            string codeBaseFolder = System.IO.Path.GetDirectoryName(asm.CodeBase);
            Uri uri = new Uri(codeBaseFolder);
            string appFolder = uri.LocalPath;

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            // Loaded the same way as the version manifest, with external resolution turned off.
            xmlDocument.Load(xmlLinkFiles);

            XmlNodeList nodes = xmlDocument.GetElementsByTagName("file");

            foreach (XmlNode node in nodes)
            {
                FileForUpdate fileForUpdate = new FileForUpdate();
                XmlElement fileElement = (XmlElement)node;
                string title = fileElement.GetElementsByTagName("name")[0].InnerText;
                string link = fileElement.GetElementsByTagName("link")[0].InnerText;
                string fileName = fileElement.GetElementsByTagName("fileName")[0].InnerText;
                string id = fileElement.Attributes["id"].InnerText;
                // An entry is skipped unless its link uses https and its file name resolves under
                // both the Temp folder and the app folder. The Temp check guards where the
                // download is stored, and the app-folder check guards where
                // MoveReplaceAndDeleteFiles later copies it.
                if (!link.StartsWith("https://", StringComparison.OrdinalIgnoreCase) || !IsInsideFolder(appFolder + "\\Temp", fileName) || !IsInsideFolder(appFolder, fileName))
                {
                    continue;
                }
                // The expected download location that MoveReplaceAndDeleteFiles copies from.
                fileForUpdate.FilePath = appFolder + "\\Temp\\" + fileName;
                fileForUpdate.ID = id;
           

                fileForUpdate.FileName = fileName;
                filesForUpdate.Add(fileForUpdate);


                // Queued in the same order as filesForUpdate, and only for accepted entries.
                downloader.Files.Add(new FileDownloader.FileInfo(link));


            }
            // These options are set after the queue is filled and before Start.
            downloader.DeleteCompletedFilesAfterCancel = true;
            downloader.SupportsProgress = true;
            downloader.Start();

        }

        /// <summary>
        /// Returns true only when fileName, combined with baseFolder and fully resolved, stays
        /// beneath it. Example: base C:\app\Temp and name ..\x.dll resolve to C:\app\x.dll, which
        /// does not start with C:\app\Temp\, so the result is false. A rooted name such as D:\x.dll
        /// replaces the base in Combine and also fails.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string fileName)
        {
            // The trailing separator stops a sibling such as C:\app\TempX from passing as inside
            // C:\app\Temp.
            string root = System.IO.Path.GetFullPath(baseFolder).TrimEnd('\\', '/') + "\\";
            string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, fileName));
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }


        private void downloader_StateChanged(object sender, EventArgs e)
        {

        }




        
        /// <summary>
        /// Fired when the FileDownloader will check the sizes of the file to download (once the SupportsProgress boolean is true)
        /// </summary>
        private void downloader_CalculatingFileSize(object sender, int fileNr)
        {
            txtStatus.Text = string.Format("Calculating file sizes(file {0} of {1})...", fileNr, downloader.Files.Count);
        }

        /// <summary>
        /// Fired when download progress has changed.
        /// </summary>
        private void downloader_ProgressChanged(object sender, EventArgs e)
        {
            // The overall percentage across all queued files drives both the bar and the text
            // below.
            progressBarStatus.Value = downloader.TotalPercentage();
          

            txtStatus.Text = string.Format(
                    "Downloaded {0} of {1} ({2}% - {3}/s)",
                    FileDownloader.FormatSizeBinary(downloader.TotalProgress),
                    FileDownloader.FormatSizeBinary(downloader.TotalSize),
                    downloader.TotalPercentage(),
                    FileDownloader.FormatSizeBinary((long)downloader.DownloadSpeed));
        }

        /// <summary>
        /// Fired when we're about to download a specific file
        /// </summary>
        private void downloader_FileDownloadAttempting(object sender, EventArgs e)
        {
            txtStatus.Text = string.Format("Preparing {0}", downloader.CurrentFile.Path);
        }

        /// <summary>
        /// Fired when a download actually starts (not to be confused with FileDownloadAttempting)
        /// </summary>
        private void downloader_FileDownloadStarted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Fired when all files of the downloader are completed
        /// </summary>
        private void downloader_Completed(object sender, EventArgs e)
        {
            // This is the only path that applies the downloaded files.
            MoveReplaceAndDeleteFiles();

        }

        private void MoveReplaceAndDeleteFiles()
        {
            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            string codeBaseFolder = System.IO.Path.GetDirectoryName(asm.CodeBase);
            Uri uri = new Uri(codeBaseFolder);
            string appFolder = uri.LocalPath;
            
            //MoveReplaceAndDelete Files
            for (int i = 0; i < filesForUpdate.Count; i++)
            {
                // Only the last file name stays visible, because the loop does not yield to the UI
                // between copies.
                txtStatus.Text = "Copying " + filesForUpdate[i].FileName + "...";
                // Only entries with ID MAIN are applied; other downloads remain in Temp.
                if (filesForUpdate[i].ID == "MAIN")
                {
                    string fileName = filesForUpdate[i].FileName;
                    string sourceFile = filesForUpdate[i].FilePath;
                    string destFile = System.IO.Path.Combine(appFolder, fileName);

                    // Overwrites the existing file in the app folder. The Temp copy is deleted
                    // only after the copy succeeds, because a failed copy throws first.
                    System.IO.File.Copy(sourceFile, destFile, true);
                    File.Delete(sourceFile);
                }
            }

            // Runs even when no MAIN entry was copied, so the app always hands over to BradeZo.exe
            // after a completed download.
            ProcessStartInfo startInfo = new ProcessStartInfo("BradeZo.exe");
            startInfo.Arguments += "b89687OK";
            Process process = new Process();
            process.StartInfo = startInfo;
            process.Start();
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Fired when the downloader has been requested to cancel the actual operation
        /// </summary>
        private void downloader_CancelRequested(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Fired when the FileDownloader is deleting the old, incomplete files
        /// </summary>
        private void downloader_DeletingFilesAfterCancel(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Fired when the FileDownloader has stopped downloading
        /// </summary>
        private void downloader_Canceled(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Any exception from the test request, such as DNS, timeout or HTTP error, counts as no
        /// connection.
        /// </summary>
        public bool IsConnectedToInternet()
        {
            Uri Url = new Uri("http://google.com");
            WebRequest WebReq;
            WebResponse Resp;
            WebReq = System.Net.WebRequest.Create(Url);

            try
            {
                Resp = WebReq.GetResponse();
                // The response is closed so the connection is released; only reachability matters.
                Resp.Close();
                return true;
            }
            catch
            {
                return false;
            }
        } //End of Function


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsConnectedToInternet())
            {
             

                // currentVersion is still null here on a normal load, so DoWork always runs when
                // the test request succeeds.
                if (myVersion != currentVersion)
                {
                    try
                    {
                        DoWork();
                    }
                    catch (WebException)
                    {
                        MessageBox.Show("Can't reach the update server!", "No update server", MessageBoxButton.OK, MessageBoxImage.Information);
                        System.Windows.Application.Current.Shutdown();
                    }
                }
            }
            else
            {
                MessageBox.Show("You don't have internet connection!", "No internet connection", MessageBoxButton.OK, MessageBoxImage.Information);
                System.Windows.Application.Current.Shutdown();
            }
        }
        public string ID;

    }

    /// <summary>
    /// Holds the per-file data read from files.xml; ID decides whether the file is copied into the
    /// app folder, and FilePath is its Temp location.
    /// </summary>
    class FileForUpdate
    {
        private string _ID;
        private string _filePath;
        private string _fileName;

        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
    }
}
