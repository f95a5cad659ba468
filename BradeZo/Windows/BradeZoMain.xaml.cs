/*
 * Builds the main window's two lists: a downloadable catalog read from apps.xml and a user list
 * read from mysof.xml, both kept beside the executable. On load, the catalog is downloaded again
 * when its local size differs from the server's Content-Length. It is then parsed into
 * ApplicationItem controls, and a BackgroundWorker sorts them into per-category grids, marshalling
 * each add to the UI thread. The user list becomes MySoftwareItem controls in myGrid. addItem,
 * deleteApp and updateData edit mysof.xml directly, and the grid is rebuilt by clearing myGrid and
 * calling LoadMySoftware again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Xml;
using System.Xml.Linq;
using System.Net;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Windows.Threading;
namespace BradeZo.Windows
{
    /// <summary>
    /// Interaction logic for BradeZoMain.xaml
    /// </summary>
    public partial class BradeZoMain : Window
    {
        /// <summary>
        /// Runs PopulateApps off the UI thread; its handlers are attached in the constructor and it
        /// is started at the end of Window_Loaded.
        /// </summary>
        private BackgroundWorker populateAppsWorker = new BackgroundWorker();

        /// <summary>
        /// Catalog entries filled by LoadXML and read by PopulateApps and GetAppsDB; it stays empty
        /// if loading the catalog throws before any entry is parsed.
        /// </summary>
        private List<ApplicationItem> apps = new List<ApplicationItem>();

        /// <summary>
        /// Address whose response Content-Length CheckIfThereIsNewXml compares with the size of the
        /// local catalog file.
        /// </summary>
        private string link = "https://software.example/catalog/xmls/apps.xml";
        public string Link
        {
            get { return link; }
            set { link = value; }
        }

        /// <summary>
        /// Catalog path read by LoadXML; CheckIfThereIsNewXml replaces this relative default with
        /// the full path beside the executable.
        /// </summary>
        string xmlPath = "apps.xml";
        /// <summary>
        /// User list shown in myGrid, cleared and refilled from mysof.xml by each LoadMySoftware
        /// call.
        /// </summary>
        public List<MySoftwareItem> listMy = new List<MySoftwareItem>();

        /// <summary>
        /// Name an entry had before editing; updateData finds the mysof.xml entry by this value, so
        /// it must hold the old name when updateData runs.
        /// </summary>
        public String originalName = "";
            public BradeZoMain()
        {
            InitializeComponent();
            populateAppsWorker.DoWork += new DoWorkEventHandler(populateAppsWorker_DoWork);
            populateAppsWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(populateAppsWorker_RunWorkerCompleted);

        }

        /// <summary>
        /// Nothing is done on completion, since every grid update is already made inside
        /// PopulateApps.
        /// </summary>
        void populateAppsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }


        /// <summary>
        /// Runs on the worker thread, so each item is added inside Dispatcher.Invoke, which blocks
        /// until the UI thread has run the delegate. Because of that wait, the captured loop index
        /// i still has the current value when the delegate reads it.
        /// </summary>
        private void PopulateApps()
        {

            for (int i = 0; i < apps.Count; i++)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(delegate
                {
                    // Shifts the item 10 units right and down from its current margin, e.g. a
                    // margin of 0,0,0,0 becomes 10,10,0,0.
                    apps[i].Margin = new Thickness(apps[i].Margin.Left + 10, apps[i].Margin.Top + 10, apps[i].Margin.Right, apps[i].Margin.Bottom);
                    // The category text must equal one of these labels exactly, including case and
                    // spelling; an item with any other category is added to no grid.
                    switch (apps[i].Category)
                    {
                        case "Archivers":
                            archiverGrid.Children.Add(apps[i]);
                            break;
                        case "Audio":
                            audioGrid.Children.Add(apps[i]);
                            break;
                        case "Video":
                            videoGrid.Children.Add(apps[i]);

                            break;
                        case "Chat":
                            chatGrid.Children.Add(apps[i]);

                            break;
                        case "Internet":
                            internetGrid.Children.Add(apps[i]);

                            break;
                        case "CD Burners":
                            cdGrid.Children.Add(apps[i]);

                            break;
                        case "File Sharing":
                            fileGrid.Children.Add(apps[i]);


                            break;
                        case "Graphic":
                            graphicGrid.Children.Add(apps[i]);


                            break;
                        case "Text editors":
                            textGrid.Children.Add(apps[i]);


                            break;
                        case "Office":
                            officeGrid.Children.Add(apps[i]);

                            break;
                        case "Security":
                            securityGrid.Children.Add(apps[i]);

                            break;
                        case "Utillities":
                            utilitiesGrid.Children.Add(apps[i]);

                            break;
                        case "Developers tools":
                            devGrid.Children.Add(apps[i]);

                            break;
                        case "Runtimes":
                            runGrid.Children.Add(apps[i]);

                            break;

                    }
                    return null;
                }), null);


            }

        }

        /// <summary>
        /// Reads every app element and copies its child values into a new ApplicationItem. Each of
        /// the fifteen child tags must be present: for a missing one the [0] lookup returns null
        /// and InnerText throws, which Window_Loaded catches, leaving only the items parsed before
        /// it in apps.
        /// </summary>
        private void LoadXML()
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(xmlPath);

            XmlNodeList appNodes = xDoc.GetElementsByTagName("app");
            foreach (XmlNode appNode in appNodes)

            {
                ApplicationItem item = new ApplicationItem();
                XmlElement appElement = (XmlElement)appNode;

                item.ProgramName = appElement.GetElementsByTagName("name")[0].InnerText;

                item.Category = appElement.GetElementsByTagName("cat")[0].InnerText;

                item.Info = appElement.GetElementsByTagName("info")[0].InnerText;

                item.Version = appElement.GetElementsByTagName("version")[0].InnerText;
            
                item.Icon = appElement.GetElementsByTagName("icon")[0].InnerText;

                item.DownloadLink32 = appElement.GetElementsByTagName("down32")[0].InnerText;

                item.DownloadLink64 = appElement.GetElementsByTagName("down64")[0].InnerText;

                item.DownloadLinkXP = appElement.GetElementsByTagName("downXP")[0].InnerText;

                item.DownloadLink7 = appElement.GetElementsByTagName("down7")[0].InnerText;

                item.Screenshots = appElement.GetElementsByTagName("screenshots")[0].InnerText;

                item.Homepage = appElement.GetElementsByTagName("website")[0].InnerText;

                item.FileName32 = appElement.GetElementsByTagName("file_name32")[0].InnerText;

                item.FileName64 = appElement.GetElementsByTagName("file_name64")[0].InnerText;

                item.FileNameXP = appElement.GetElementsByTagName("file_nameXP")[0].InnerText;

                item.FileName7 = appElement.GetElementsByTagName("file_name7")[0].InnerText;

                apps.Add(item);
            }
        }


        /// <summary>
        /// The worker's only job; PopulateApps runs here on a thread-pool thread.
        /// </summary>
        private void populateAppsWorker_DoWork(object sender, DoWorkEventArgs e)
        {

            PopulateApps();
            
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Both steps share one try, so a failed download skips LoadXML and the catalog stays
            // empty after the message, while the rest of loading still runs.
            try
            {
                CheckIfThereIsNewXml();

                LoadXML();
            }
            catch (Exception)
            {
                MessageBox.Show("Error loading the application list.");
            }

            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            // CodeBase is a file URI; its directory part is turned back into a Uri so LocalPath
            // yields a plain folder path for the data files.
            String folderPath = System.IO.Path.GetDirectoryName(executingAssembly.CodeBase);
            Uri folderUri = new Uri(folderPath);
            String existFolderPath = folderUri.LocalPath;
            // On first run mysof.xml is created with one seeded app entry carrying the name, info,
            // download, homepage, version and icon children that LoadMySoftware reads.
            if (!File.Exists(existFolderPath + @"\mysof.xml"))
                {

                    XElement xEl =
                        new XElement("apps", 
                            new XElement("app",
                                new XElement("name", "BradeZo"),
                                new XElement("info", "One click download the application you want to install, BradeZo in its list contains more then 160 applications.All applications are freeware or open source, and you are free to download them."),
                                new XElement("download", @"https://software.example/catalog/v7/App17Setup.msi"),
                                new XElement("homepage", "http://blog.software.example/catalog/"),
                                new XElement("version", "1.7"),
                                new XElement("icon", "http://avatars.example/avatars/000/547/789/normal.png")
                                   
                                
                            

                            )
                    );
                    xEl.Save(existFolderPath + @"\mysof.xml");
                }

            // The user list is built on the UI thread before the worker starts filling the
            // category grids.
            LoadMySoftware();
            populateAppsWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Makes sure apps.xml beside the executable matches the server and points xmlPath at it.
        /// The server's Content-Length is read by opening and closing a response stream. The local
        /// file is downloaded again when it is missing or its byte size differs, e.g. a 20480-byte
        /// local file against a header of 20500 triggers a download. Network or file errors
        /// propagate to Window_Loaded.
        /// </summary>
        private void CheckIfThereIsNewXml()
        {
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            String folderPath = System.IO.Path.GetDirectoryName(executingAssembly.CodeBase);
            Uri folderUri = new Uri(folderPath);
            String existFolderPath = folderUri.LocalPath;
            WebClient wc = new WebClient();
            Stream catalogStream = wc.OpenRead(link);
            // A missing header gives a null string, which Convert.ToInt64 turns into 0, so any
            // non-empty local file then counts as different.
            long bytes = Convert.ToInt64(wc.ResponseHeaders["Content-Length"]);
            catalogStream.Close();

            if (File.Exists(existFolderPath + @"\apps.xml"))
            {
                FileInfo xmlFile = new FileInfo(existFolderPath + @"\apps.xml");
                // The local file size is kept in the xmlBytes setting and then compared with the
                // server's length.
                BradeZo.Properties.Settings.Default.xmlBytes = xmlFile.Length;

                if (BradeZo.Properties.Settings.Default.xmlBytes != bytes)
                {
                    Uri uri = new Uri("https://www.software.example/catalog/xmls/apps.xml");
                    wc.DownloadFile(uri, existFolderPath + @"\apps.xml");
                    xmlPath = existFolderPath + @"\apps.xml";
                }
                else
                    xmlPath = (existFolderPath + @"\apps.xml");
            }

            else
            {
                Uri uri = new Uri("https://www.software.example/catalog/xmls/apps.xml");
                wc.DownloadFile(uri, existFolderPath + @"\apps.xml");
                xmlPath = existFolderPath + @"\apps.xml";
            }

        }

        /// <summary>
        /// Rebuilds listMy from mysof.xml and appends each item to myGrid. It does not clear myGrid
        /// itself, so callers clear it first to avoid duplicates. Any error, including a missing
        /// child tag in an entry, is shown in a message box instead of being thrown.
        /// </summary>
        public void LoadMySoftware()
        {
           try
        {
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            String folderPath = System.IO.Path.GetDirectoryName(executingAssembly.CodeBase);
            Uri folderUri = new Uri(folderPath);
            String existFolderPath = folderUri.LocalPath;
            listMy.Clear();
            if (File.Exists(existFolderPath + @"\mysof.xml") == true)
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(existFolderPath + @"\mysof.xml");

                XmlNodeList appNodes = xDoc.GetElementsByTagName("app");
                foreach (XmlNode appNode in appNodes)

                {
                    MySoftwareItem item = new MySoftwareItem(this);
                    XmlElement appElement = (XmlElement)appNode;
                   
                    item.ProgramName = appElement.GetElementsByTagName("name")[0].InnerText;
                    item.Info = appElement.GetElementsByTagName("info")[0].InnerText;
                    item.DownloadLink = appElement.GetElementsByTagName("download")[0].InnerText;
                    item.Homepage = appElement.GetElementsByTagName("homepage")[0].InnerText;
                    item.Version = appElement.GetElementsByTagName("version")[0].InnerText;
                    item.Icon = appElement.GetElementsByTagName("icon")[0].InnerText;
              

                    listMy.Add(item);
                }

                        
            }

                    // Called here on the UI thread, so Dispatcher.Invoke runs each delegate
                    // synchronously and i is read before the loop moves on.
                    for (int i = 0; i < listMy.Count; i++)
                    {
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(delegate
                        {
                            // Same 10-unit right and down offset as in PopulateApps.
                            listMy[i].Margin = new Thickness(listMy[i].Margin.Left + 10, listMy[i].Margin.Top + 10, listMy[i].Margin.Right, listMy[i].Margin.Bottom);
                            myGrid.Children.Add(listMy[i]);
                            return null;
                        }), null);
                    }

        }

           catch (Exception)
           {
               MessageBox.Show("Error loading my software.");
           }
        }

        /// <summary>
        /// Appends m as a new app element at the end of mysof.xml and saves it. The list on screen
        /// only changes after LoadMySoftware runs again.
        /// </summary>
        public void addItem(MySoftwareItem m)
        {
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            String folderPath = System.IO.Path.GetDirectoryName(executingAssembly.CodeBase);
            Uri folderUri = new Uri(folderPath);
            String existFolderPath = folderUri.LocalPath;

            
            XElement rootElement;

            rootElement = XElement.Load(existFolderPath + @"\mysof.xml");
            XElement appElement = new XElement("app", new XElement("name", m.ProgramName), new XElement("info", m.Info), new XElement("download", m.DownloadLink),new XElement("homepage", m.Homepage), new XElement("version", m.Version), new XElement("icon",m.Icon));
           


            rootElement.Add(appElement);
            rootElement.Save(existFolderPath + @"\mysof.xml");
        }

        public void deleteApp(String name)
        {

            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            String folderPath = System.IO.Path.GetDirectoryName(executingAssembly.CodeBase);
            Uri folderUri = new Uri(folderPath);
            String existFolderPath = folderUri.LocalPath;

            XDocument xDoc = XDocument.Load(existFolderPath + @"\mysof.xml");
            // Matches by exact name text, and only the first match is removed, so entries with a
            // duplicate name stay. If none matches, app is null and Remove throws before anything
            // is saved.
            var q = from x in xDoc.Root.Elements("app")
                    where x.Element("name").Value == name
                    select x;
            XElement app = q.FirstOrDefault();
            app.Remove();
            xDoc.Save(existFolderPath + @"\mysof.xml");

            // Clearing first keeps LoadMySoftware from adding the rebuilt items next to the old
            // ones.
            myGrid.Children.Clear();
            LoadMySoftware();
        }

        /// <summary>
        /// Rewrites every app element at any depth whose name equals originalName with m's values;
        /// SetElementValue adds any child that is missing. If no name matches, the file is saved
        /// unchanged. The list on screen is not reloaded here.
        /// </summary>
        public void updateData(MySoftwareItem m)
        {
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            String folderPath = System.IO.Path.GetDirectoryName(executingAssembly.CodeBase);
            Uri folderUri = new Uri(folderPath);
            String existFolderPath = folderUri.LocalPath;

            XElement xelement = XElement.Load(existFolderPath + @"\mysof.xml");
            IEnumerable<XElement> adds =
                from el in xelement.Descendants("app")
                where el.Element("name").Value == originalName
                select el;
            foreach (XElement a in adds)
            {
                a.SetElementValue("name",m.ProgramName);
                a.SetElementValue("info", m.Info);
                a.SetElementValue("download", m.DownloadLink);
                a.SetElementValue("homepage", m.Homepage);
                a.SetElementValue("version", m.Version);
                a.SetElementValue("icon", m.Icon);
            }
            xelement.Save(existFolderPath + @"\mysof.xml");
        }

        /// <summary>
        /// After the modal dialog closes, myGrid is rebuilt so that any entry written to mysof.xml
        /// meanwhile appears.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            AddApplication ad = new AddApplication(this);
            ad.ShowDialog();
            myGrid.Children.Clear();
            LoadMySoftware();
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            Stats s = new Stats(this);
            s.ShowDialog();
        }

        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            Options op = new Options();
            op.ShowDialog();
        }

        private void MenuItem_Click_3(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void MenuItem_Click_4(object sender, RoutedEventArgs e)
        {
            MySoftwareList msf = new MySoftwareList(this);
            msf.ShowDialog();
        }

        /// <summary>
        /// Names from the user list, in the order they were loaded.
        /// </summary>
        public List<String> GetApps()
        {
            List<String> list = new List<string>();
            for (int i = 0; i < listMy.Count; i++)
            {
                list.Add(listMy[i].ProgramName);
            }

            return list;
        }

        /// <summary>
        /// Names from the downloaded catalog; the list is empty if the catalog failed to load.
        /// </summary>
        public List<String> GetAppsDB()
        {
            List<String> list = new List<string>();
            for (int i = 0; i < apps.Count; i++)
            {
                list.Add(apps[i].ProgramName);
            }

            return list;
        } 

        private void MenuItem_Click_5(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.software.example");
        }

        private void MenuItem_Click_6(object sender, RoutedEventArgs e)
        {
            About s = new About();
            s.ShowDialog();
        }

        private void MenuItem_Click_7(object sender, RoutedEventArgs e)
        {
            // Manual refresh using the same clear-then-reload pair as after adding and deleting.
            myGrid.Children.Clear();
            LoadMySoftware();
        }


    }
}
