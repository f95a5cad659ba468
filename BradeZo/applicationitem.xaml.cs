/*
 * Displays one catalog program as a user control, using plain string properties that callers set
 * before it loads: name, description, version, icon location, per-platform download links and file
 * names, screenshot links and homepage. UserControl_Loaded queues the icon load at background
 * dispatcher priority and fills the header, info and version boxes straight away through
 * RePopulate. The download button copies the 32/64-bit and XP/7 links and file names into a
 * ChooseVersion dialog. The screenshots button hands the Screenshots string to a ScreenShots
 * dialog. The homepage button opens the Homepage address, but only when it resolves to an http or
 * https URL.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Diagnostics;

namespace BradeZo{
    public partial class ApplicationItem : UserControl{
        #region Variables
        /// <summary>
        /// Backing fields for the get/set properties below. None of them is validated, and the load
        /// and click handlers read them as they stand at the moment they run.
        /// </summary>
        string fileNameXP;
        string fileName7;
        string downloadLinkXP;
        string downloadLink7;
        string category;
        string name;
        string version;
        string info;
        string icon;
        string downloadLink32;
        string downloadLink64;
        string downloadLink;
        string screenshots;
        string homepage;
        string detectedVersion;
        //Properties:

        public string FileNameXP
        {
            get { return fileNameXP; }
            set { fileNameXP = value; }
        }
        public string FileName7
        {
            get { return fileName7; }
            set { fileName7 = value; }
        }

        public string DownloadLinkXP
        {
            get { return downloadLinkXP; }
            set { downloadLinkXP = value; }
        }

        public string DownloadLink7
        {
            get { return downloadLink7; }
            set { downloadLink7 = value; }
        }
        string fileName;
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        public string Category
        {
            get { return category; }
            set { category = value; }
        }
        /// <summary>
        /// Not Name, which UserControl already has and WPF uses; reusing that name would hide it.
        /// </summary>
        public string ProgramName
        {
            get { return name; }
            set { name = value; }
        }
        public string Version
        {
            get { return version; }
            set { version = value; }
        }
        public string Info
        {
            get { return info; }
            set { info = value; }
        }
        /// <summary>
        /// UserControl_Loaded passes this straight to new Uri, so it must be an absolute URI or a
        /// full file path.
        /// </summary>
        public string Icon
        {
            get { return icon; }
            set { icon = value; }
        }
        public string DownloadLink32
        {
            get { return downloadLink32; }
            set { downloadLink32 = value; }
        }
        public string DownloadLink64
        {
            get { return downloadLink64; }
            set { downloadLink64 = value; }
        }
        public string DownloadLink
        {
            get { return downloadLink; }
            set { downloadLink = value; }
        }
        /// <summary>
        /// This is a single string, given unchanged to ScreenShots.Links.
        /// </summary>
        public string Screenshots
        {
            get { return screenshots; }
            set { screenshots = value; }
        }

        public string Homepage
        {
            get { return homepage; }
            set { homepage = value; }
        }
        public string DetectedVersion
        {
            get { return detectedVersion; }
            set { detectedVersion = value; }
        }
        string fileName32;
        public string FileName32
        {
            get { return fileName32; }
            set { fileName32 = value; }
        }

        string fileName64;
        public string FileName64
        {
            get { return fileName64; }
            set { fileName64 = value; }
        }
        // End Properties


        #endregion
        public ApplicationItem(){
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ApplicationItem_Loaded);
        }

        private void ApplicationItem_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// The controls are not bound to the properties, so call this again after changing
        /// ProgramName, Info or Version on a loaded control.
        /// </summary>
        public void RePopulate()
        {
            prgCon.Header = this.ProgramName;
            txtInfo.Text = this.Info;
            txtVersion.Text = this.Version;
        }

        /// <summary>
        /// This handler reads Icon and the text properties, so they must be set before it runs.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e){
            //Asynchronous loading to boost performance
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
            {
                //Clear image in case of default image -> otherwise image won't be loaded
                imgIcon.Source = null;

                //Convert string to uri
                var uri = new Uri(Icon);

                //Load the new image
                var image = new BitmapImage();
                // BeginInit and EndInit bracket the UriSource assignment so that the bitmap loads
                // only once its source is set. A null or relative Icon throws at new Uri inside
                // the queued action, not in this handler.
                image.BeginInit();
                image.UriSource = uri;
                image.EndInit();
                imgIcon.Source = image;
            }));

            // This runs synchronously, before the queued icon load, so the text is filled in
            // before the picture appears.
            RePopulate();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var x = new BradeZo.Windows.ChooseVersion();

            // All eight link and file-name values are copied across, and any that were never set
            // go over as null.
            x.Down32 = this.DownloadLink32;
            x.Down64 = this.DownloadLink64;
            x.FileName64 = this.FileName64;
            x.FileName32 = this.FileName32;
            x.DownloadLinkXP = this.DownloadLinkXP;

            x.DownloadLink7 = this.DownloadLink7;

            x.FileName7 = this.FileName7;

            x.FileNameXP = this.FileNameXP;

            // ShowDialog blocks until the version chooser closes.
            x.ShowDialog();
        }

        private void sc_Click(object sender, RoutedEventArgs e)
        {
            BradeZo.ScreenShots ss = new ScreenShots();
            ss.Links = this.Screenshots;
            ss.ShowDialog();
        }

        private void hp_Click(object sender, RoutedEventArgs e)
        {
            OpenHomepage(this.Homepage);
        }

        private static void OpenHomepage(string homepage)
        {
            Uri uri;
            if (!Uri.TryCreate(homepage, UriKind.Absolute, out uri))
                Uri.TryCreate("http://" + homepage, UriKind.Absolute, out uri);
            if (uri != null && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                Process.Start(uri.AbsoluteUri);
        }
    }
}
