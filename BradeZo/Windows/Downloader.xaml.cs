using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using BradeZo.Updater;
using System.Diagnostics;
using System.Windows.Threading;

namespace BradeZo.Windows
{
    public class Downloader : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        string link;
        string filename;
        System.Diagnostics.Process installProcess = null;
        bool installAfterDownload;

        public event EventHandler FinishedDownloading;
        void OnFinishedDownloading()
        {
            if (FinishedDownloading != null)
                FinishedDownloading(this, new EventArgs());

            installAfterDownload = rbInstall.IsChecked.Value;

            if (installAfterDownload)
                InstallApplication();
            else
                this.Close();
        }

        public event EventHandler FinishedInstalling;
        void OnFinishedInstalling()
        {
            if (FinishedInstalling != null)
                FinishedInstalling(this, new EventArgs());       

            System.Windows.MessageBox.Show("Installed is finished.");
            this.Close();
        }

        FileDownloader downloader = new FileDownloader(true);
        
        internal System.Windows.Controls.TextBox txtUrl;
        
        internal System.Windows.Controls.Button btnDownload;

        internal System.Windows.Controls.TextBlock txtStatus;

        internal System.Windows.Controls.TextBlock txtFileSize;

        internal System.Windows.Controls.TextBlock txtSaveTo;

        internal System.Windows.Controls.ProgressBar fileProgress;

        internal System.Windows.Controls.TextBlock txtFileProgress;

        internal System.Windows.Controls.RadioButton rbInstall;

        internal System.Windows.Controls.RadioButton rbClose;

        internal System.Windows.Controls.Button btnPause;

        internal System.Windows.Controls.Button btnCancel;

        internal System.Windows.Controls.Button btnResume;

        internal System.Windows.Controls.Button btnBack;

        private bool _contentLoaded;

        public string Link
        {
            get
            {
                return link;
            }
            set
            {
                link = value;
            }
        }
        public string Filename
        {
            get
            {
                return filename;
            }
            set
            {
                filename = value;
            }
        }

        public Downloader()
        {
            InitializeComponent();

            downloader.StateChanged += new EventHandler(downloader_StateChanged);
            downloader.CalculatingFileSize += new FileDownloader.CalculatingFileSizeEventHandler(downloader_CalculatingFileSize);
            downloader.ProgressChanged += new EventHandler(downloader_ProgressChanged);
            downloader.FileDownloadAttempting += new EventHandler(downloader_FileDownloadAttempting);
            downloader.FileDownloadStarted += new EventHandler(downloader_FileDownloadStarted);
            downloader.Completed += new EventHandler(downloader_Completed);
            downloader.CancelRequested += new EventHandler(downloader_CancelRequested);
            downloader.DeletingFilesAfterCancel += new EventHandler(downloader_DeletingFilesAfterCancel);
            downloader.Canceled += new EventHandler(downloader_Canceled);
        }

        void downloader_Completed(object sender, EventArgs e)
        {
            txtStatus.Text = string.Format("Download complete, downloaded {0} files.", downloader.Files.Count);
            txtFileProgress.Text = "-";
            txtFileSize.Text = "-";
            txtSaveTo.Text = "-";
            fileProgress.Value = 0;
            BradeZo.Properties.Settings.Default.numberOfDownloads += 1;
            BradeZo.Properties.Settings.Default.Save();
            OnFinishedDownloading();
        }

        void downloader_StateChanged(object sender, EventArgs e)
        {
            btnDownload.IsEnabled = downloader.CanStart;
            btnCancel.IsEnabled = downloader.CanStop;
            btnBack.IsEnabled = downloader.CanStart;
            btnResume.IsEnabled = downloader.CanResume;
            btnPause.IsEnabled = downloader.CanPause;
            txtUrl.IsReadOnly = downloader.IsBusy;
        }

        void downloader_ProgressChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
            {               
                fileProgress.Value = downloader.TotalPercentage();
            });
        }

        void downloader_FileDownloadStarted(object sender, EventArgs e)
        {
            txtStatus.Text = string.Format("Downloading {0}", downloader.CurrentFile.Path);
            txtFileSize.Text = string.Format("File size: {0}", FileDownloader.FormatSizeBinary(downloader.CurrentFileSize));
            txtSaveTo.Text = string.Format("Saving to {0}\\{1}", downloader.LocalDirectory, downloader.CurrentFile.Name);
        }

        void downloader_FileDownloadAttempting(object sender, EventArgs e)
        {
            txtStatus.Text = string.Format("Preparing {0}", downloader.CurrentFile.Path);
        }

        void downloader_CalculatingFileSize(object sender, int fileNr)
        {
            txtStatus.Text = string.Format("Calculating file size - file {0}", fileNr);
        }

        void downloader_CancelRequested(object sender, EventArgs e)
        {
            txtStatus.Text = "Canceling download...";
        }

        void downloader_DeletingFilesAfterCancel(object sender, EventArgs e)
        {
            txtStatus.Text = "Canceling downloads - deleting file...";
        }

        void downloader_Canceled(object sender, EventArgs e)
        {
            txtStatus.Text = "Download canceled";
            fileProgress.Value = 0;
            txtFileProgress.Text = "-";
            txtFileSize.Text = "-";
            txtSaveTo.Text = "-";
        }

        private void InstallApplication()
        {
            AsyncInstall(null);    
        }

        private void AsyncInstall(object data)
        {
            ProcessStartInfo psi = new ProcessStartInfo(downloader.LocalDirectory + "\\" + downloader.CurrentFile.Name);
            psi.Arguments = string.Format("{0} {1}", psi.Arguments, Filename);

            installProcess = new Process();
            installProcess.StartInfo = psi;
            installProcess.EnableRaisingEvents = true;
            installProcess.Exited += new EventHandler(installProcess_Exited);
            try
            {       
                installProcess.Start();                          
                txtStatus.Text = "Installing application....";
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Couldn't install: \n"+ ex.Message, "Error", System.Windows.MessageBoxButton.OK, MessageBoxImage.Hand);
                OnFinishedInstalling();
            }
        }

        void installProcess_Exited(object sender, EventArgs e)
        {
            if (installProcess != null) {
                Dispatcher.BeginInvoke((Action)OnFinishedInstalling);
            }
        }
        
        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {

            if (Properties.Settings.Default.downloadFolder == string.Empty)
            {
                System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
                System.Windows.Forms.DialogResult result = fbd.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK) {
                    Properties.Settings.Default.downloadFolder = fbd.SelectedPath;
                    BradeZo.Properties.Settings.Default.Save();
                }
                fbd.Dispose();
            }

            downloader.LocalDirectory = Properties.Settings.Default.downloadFolder;
            downloader.Files.Clear();
            downloader.Files.Add(new FileDownloader.FileInfo(txtUrl.Text));
            downloader.Start();
            btnCancel.IsEnabled = true;
            btnPause.IsEnabled = true;
            btnResume.IsEnabled = false;
        }      

        void btnState_Click(object sender, RoutedEventArgs e)
        {
            downloader.Pause();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            downloader.Stop();
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
          txtUrl.Text = this.Link;
          btnCancel.IsEnabled = false;
          btnPause.IsEnabled = false;
          btnResume.IsEnabled = false;
        }

        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            downloader.Pause();
        }
        
        private void btnResume_Click(object sender, RoutedEventArgs e)  {
                downloader.Resume();
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if ((this._contentLoaded))
            {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/BradeZo;component/windows/downloader.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Windows\Downloader.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
            case 1:
                ((BradeZo.Windows.Downloader)(target)).Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
                break;
            case 2:
                this.txtUrl = ((System.Windows.Controls.TextBox)(target));
                break;
            case 3:
                this.btnDownload = ((System.Windows.Controls.Button)(target));
                
                #line 30 "..\..\..\Windows\Downloader.xaml"
                this.btnDownload.Click += new System.Windows.RoutedEventHandler(this.btnDownload_Click);
                
                #line default
                #line hidden
                break;
            case 4:
                this.txtStatus = ((System.Windows.Controls.TextBlock)(target));
                break;
            case 5:
                this.txtFileSize = ((System.Windows.Controls.TextBlock)(target));
                break;
            case 6:
                this.txtSaveTo = ((System.Windows.Controls.TextBlock)(target));
                break;
            case 7:
                this.fileProgress = ((System.Windows.Controls.ProgressBar)(target));
                break;
            case 8:
                this.txtFileProgress = ((System.Windows.Controls.TextBlock)(target));
                break;
            case 9:
                this.rbInstall = ((System.Windows.Controls.RadioButton)(target));
                break;
            case 10:
                this.rbClose = ((System.Windows.Controls.RadioButton)(target));
                break;
            case 11:
                this.btnPause = ((System.Windows.Controls.Button)(target));
                
                #line 163 "..\..\..\Windows\Downloader.xaml"
                this.btnPause.Click += new System.Windows.RoutedEventHandler(this.btnPause_Click);
                
                #line default
                #line hidden
                break;
            case 12:
                this.btnCancel = ((System.Windows.Controls.Button)(target));
                
                #line 167 "..\..\..\Windows\Downloader.xaml"
                this.btnCancel.Click += new System.Windows.RoutedEventHandler(this.btnCancel_Click);
                
                #line default
                #line hidden
                break;
            case 13:
                this.btnResume = ((System.Windows.Controls.Button)(target));
                
                #line 168 "..\..\..\Windows\Downloader.xaml"
                this.btnResume.Click += new System.Windows.RoutedEventHandler(this.btnResume_Click);
                
                #line default
                #line hidden
                break;
            case 14:
                this.btnBack = ((System.Windows.Controls.Button)(target));
                
                #line 177 "..\..\..\Windows\Downloader.xaml"
                this.btnBack.Click += new System.Windows.RoutedEventHandler(this.btnBack_Click);
                
                #line default
                #line hidden
                break;
            default:
                this._contentLoaded = true;
                break;
            }
        }
    }
}
