/*
 * Shows one entry of the user's own software list, holding its name, icon path, description,
 * download link, homepage and version, plus the main window that created it. On load it fills the
 * header and text boxes and shows the icon, falling back to Images\def.png next to the executable.
 * The buttons start a Downloader for the link, open the homepage, ask the main window to delete by
 * ProgramName, or open EditApplication and then rebuild the main window's grid. The image button
 * copies a chosen file into the Images folder and sends an updated copy of this item through
 * updateData.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Diagnostics;
using BradeZo.Windows;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.IO;
using Microsoft.Win32;
using System.Windows.Controls.Primitives;

namespace BradeZo{
    public partial class MySoftwareItem : UserControl{
        private string programName;
        private string icon;
        private string info;
        private string downloadLink;
        private string homepage;
        private string version;

        public string ProgramName
        {
            get { return programName; }
            set { programName = value; }
        }

        public string Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        public string Info
        {
            get { return info; }
            set { info = value; }
        }

        public string DownloadLink
        {
            get { return downloadLink; }
            set { downloadLink = value; }
        }

        public string Homepage
        {
            get { return homepage; }
            set { homepage = value; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Every action that changes the stored list goes through this window (deleteApp,
        /// updateData, LoadMySoftware). The constructor sets it and nothing here checks it for
        /// null.
        /// </summary>
        public BradeZoMain originalForm;
        public MySoftwareItem(BradeZoMain incomingForm)
        {
            this.originalForm = incomingForm;
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // CodeBase is a URI string. Wrapping its directory part in a Uri and taking LocalPath
            // turns it back into a file-system folder for building the Images paths.
            Assembly asb = System.Reflection.Assembly.GetExecutingAssembly();
            string p = Path.GetDirectoryName(asb.CodeBase);
            Uri u = new Uri(p);
            string path = u.LocalPath;

            mysofPrg.Header = ProgramName;
                // An empty, null or malformed Icon makes new Uri throw, and the default image is
                // used instead.
                try
                {
                    imgIcon.Source = new BitmapImage(new Uri(Icon));
                }
                catch (Exception)
                {
                    imgIcon.Source = new BitmapImage(new Uri(path + @"\Images\def.png"));
                }
                txtInfo.Text = Info;
                txtVersion.Text = Version;
            
        }

        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            // Only Link carries data, and Filename is passed empty.
            Downloader d = new Downloader();
            d.Link = this.DownloadLink;
            d.Filename = "";
            d.ShowDialog();
        }

        private void btnHomepage_Click(object sender, RoutedEventArgs e)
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

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Deletion is requested by ProgramName alone, and this control does not remove itself
            // from the grid here.
            this.originalForm.deleteApp(this.ProgramName);
            
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            EditApplication ea = new EditApplication(this);
            ea.txtName.Text = this.ProgramName;
            ea.txtInfo.Text = this.Info;
            ea.txtDownload.Text = this.DownloadLink;
            ea.txtHomepage.Text = this.Homepage;
            ea.txtVersion.Text = this.Version;
            ea.originalName = this.ProgramName;
            ea.ShowDialog();
            // ShowDialog blocks, so the clear and reload run after the editor closes, whether it
            // saved or was cancelled. Clear also removes this control from myGrid.
            this.originalForm.myGrid.Children.Clear();
            this.originalForm.LoadMySoftware();
        }

        private void chooseImage_Click(object sender, RoutedEventArgs e)
        {
            // This is the same CodeBase-to-folder conversion as in UserControl_Loaded.
            Assembly asb = System.Reflection.Assembly.GetExecutingAssembly();
            string p = Path.GetDirectoryName(asb.CodeBase);
            Uri u = new Uri(p);
            string path = u.LocalPath;

            OpenFileDialog fd = new OpenFileDialog();
            fd.DefaultExt = ".png"; // Required file extension 
            fd.Filter = "Image Files|*.jpg;*.gif;*.bmp;*.png;*.jpeg|All Files|*.*";// Optional file extensions
            Nullable<bool> result = fd.ShowDialog();

            if (result == true)
            {
                // The counter is incremented and saved before the copy, so each chosen image gets
                // a new number even if a later step throws.
                Properties.Settings.Default.counter += 1;
                Properties.Settings.Default.Save();
                string filename = fd.FileName;
                 // The extension is the text after the last '.', taken from the whole path.
                 string[] spl= filename.Split('.');
                imgIcon.Source = new BitmapImage(new Uri(filename));
                // For example, "C:\pics\logo.png" for ProgramName "Foo", Version "1.2" and counter
                // 5 becomes "<exe folder>\Images\Foo1.25.png".
                string dest = path + @"\Images\" + this.ProgramName + this.Version + Properties.Settings.Default.counter + "." + spl[spl.Length - 1];
                // File.Copy without the overwrite flag throws if dest already exists.
                File.Copy(filename, dest);
                this.Icon = dest;
                // The name is unchanged here, so originalName and the new item's ProgramName are
                // equal when updateData runs.
                this.originalForm.originalName = this.ProgramName;
                MySoftwareItem updatedItem = new MySoftwareItem(this.originalForm);
                updatedItem.ProgramName = this.ProgramName;
                updatedItem.Info = this.Info;
                updatedItem.DownloadLink = this.DownloadLink;
                updatedItem.Version = this.Version;
                updatedItem.Homepage = this.Homepage;
                updatedItem.Icon = this.Icon;
                this.originalForm.updateData(updatedItem);
               

            }
        }

        private void Image_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            

        }
    }
}
