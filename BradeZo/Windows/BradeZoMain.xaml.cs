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
        private BackgroundWorker loadXml = new BackgroundWorker();

        private List<ApplicationItem> apps = new List<ApplicationItem>();
        private List<ApplicationItem> apps2 = new List<ApplicationItem>();

        private string link = "https://software.example/catalog/xmls/apps.xml";
        public string Link
        {
            get { return link; }
            set { link = value; }
        }

        string mxlPath = "apps.xml";
        public List<MySoftwareItem> listMy = new List<MySoftwareItem>();

        public String originalName = "";
            public BradeZoMain()
        {
            InitializeComponent();
            loadXml.DoWork += new DoWorkEventHandler(loadXml_DoWork);
            loadXml.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loadXml_RunWorkerCompleted);

        }

        void loadXml_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }


        private void PopulateApps()
        {

            for (int i = 0; i < apps2.Count; i++)
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(delegate
                {
                    apps2[i].Margin = new Thickness(apps2[i].Margin.Left + 10, apps2[i].Margin.Top + 10, apps2[i].Margin.Right, apps2[i].Margin.Bottom);
                    switch (apps2[i].Category)
                    {
                        case "Archivers":
                            archiverGrid.Children.Add(apps2[i]);
                            break;
                        case "Audio":
                            audioGrid.Children.Add(apps2[i]);
                            break;
                        case "Video":
                            videoGrid.Children.Add(apps2[i]);

                            break;
                        case "Chat":
                            chatGrid.Children.Add(apps2[i]);

                            break;
                        case "Internet":
                            internetGrid.Children.Add(apps2[i]);

                            break;
                        case "CD Burners":
                            cdGrid.Children.Add(apps2[i]);

                            break;
                        case "File Sharing":
                            fileGrid.Children.Add(apps2[i]);


                            break;
                        case "Graphic":
                            graphicGrid.Children.Add(apps2[i]);


                            break;
                        case "Text editors":
                            textGrid.Children.Add(apps2[i]);


                            break;
                        case "Office":
                            officeGrid.Children.Add(apps2[i]);

                            break;
                        case "Security":
                            securityGrid.Children.Add(apps2[i]);

                            break;
                        case "Utillities":
                            utilitiesGrid.Children.Add(apps2[i]);

                            break;
                        case "Developers tools":
                            devGrid.Children.Add(apps2[i]);

                            break;
                        case "Runtimes":
                            runGrid.Children.Add(apps2[i]);

                            break;

                    }
                    return null;
                }), null);


            }

        }

        private void LoadXML()
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(mxlPath);

            XmlNodeList PNodes = xDoc.GetElementsByTagName("app");
            foreach (XmlNode PNode in PNodes)

            {
                ApplicationItem item = new ApplicationItem();
                XmlElement PElement = (XmlElement)PNode;

                string aName = PElement.GetElementsByTagName("name")[0].InnerText;
                item.Name1 = aName;

                string aCategory = PElement.GetElementsByTagName("cat")[0].InnerText;
                item.Category = aCategory;

                string aInfo = PElement.GetElementsByTagName("info")[0].InnerText;
                item.Info= aInfo;

                string aVersion = PElement.GetElementsByTagName("version")[0].InnerText;
                item.Version = aVersion;
            
                string aIcon = PElement.GetElementsByTagName("icon")[0].InnerText;
                item.Icon = aIcon;

                string aDl32 = PElement.GetElementsByTagName("down32")[0].InnerText;
                item.DownloadLink32 = aDl32;

                string aDl64 = PElement.GetElementsByTagName("down64")[0].InnerText;
                item.DownloadLink64 = aDl64;

                string aDlXP = PElement.GetElementsByTagName("downXP")[0].InnerText;
                item.DownloadLinkXP = aDlXP;

                string aDl7 = PElement.GetElementsByTagName("down7")[0].InnerText;
                item.DownloadLink7 = aDl7;

                string aScreens = PElement.GetElementsByTagName("screenshots")[0].InnerText;
                item.Screenshots = aScreens;

                string aHomepage = PElement.GetElementsByTagName("website")[0].InnerText;
                item.Homepage = aHomepage;

                string afileName32 = PElement.GetElementsByTagName("file_name32")[0].InnerText;
                item.FileName32 = afileName32;

                string afileName64 = PElement.GetElementsByTagName("file_name64")[0].InnerText;
                item.FileName64 = afileName64;

                string afileNameXP = PElement.GetElementsByTagName("file_nameXP")[0].InnerText;
                item.FileNameXP = afileNameXP;

                string afileName7 = PElement.GetElementsByTagName("file_name7")[0].InnerText;
                item.FileName7 = afileName7;

                apps2.Add(item);
            }
        }


        private void loadXml_DoWork(object sender, DoWorkEventArgs e)
        {

            PopulateApps();
            
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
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
            String folderPath = System.IO.Path.GetDirectoryName(executingAssembly.CodeBase);
            Uri folderUri = new Uri(folderPath);
            String existFolderPath = folderUri.LocalPath;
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

            LoadMySoftware();
            loadXml.RunWorkerAsync();
        }

        private void CheckIfThereIsNewXml()
        {
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            String folderPath = System.IO.Path.GetDirectoryName(executingAssembly.CodeBase);
            Uri folderUri = new Uri(folderPath);
            String existFolderPath = folderUri.LocalPath;
            WebClient wc = new WebClient();
            Stream catalogStream = wc.OpenRead(link);
            long bytes = Convert.ToInt64(wc.ResponseHeaders["Content-Length"]);
            catalogStream.Close();

            if (File.Exists(existFolderPath + @"\apps.xml"))
            {
                FileInfo di = new FileInfo(existFolderPath + @"\apps.xml");
                BradeZo.Properties.Settings.Default.xmlBytes = di.Length;

                if (BradeZo.Properties.Settings.Default.xmlBytes != bytes)
                {
                    Uri uir = new Uri("https://www.software.example/catalog/xmls/apps.xml");
                    wc.DownloadFile(uir, existFolderPath + @"\apps.xml");
                    mxlPath = existFolderPath + @"\apps.xml";
                }
                else
                    mxlPath = (existFolderPath + @"\apps.xml");
            }

            else
            {
                Uri uir = new Uri("https://www.software.example/catalog/xmls/apps.xml");
                wc.DownloadFile(uir, existFolderPath + @"\apps.xml");
                mxlPath = existFolderPath + @"\apps.xml";
            }

        }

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

                XmlNodeList PNodes = xDoc.GetElementsByTagName("app");
                foreach (XmlNode PNode in PNodes)

                {
                    MySoftwareItem item = new MySoftwareItem(this);
                    XmlElement PElement = (XmlElement)PNode;
                   
                    string aName = PElement.GetElementsByTagName("name")[0].InnerText;
                    item.ProgramName = aName;
                    string aInfo = PElement.GetElementsByTagName("info")[0].InnerText;
                    item.Info = aInfo;
                    string aDl = PElement.GetElementsByTagName("download")[0].InnerText;
                    item.DownloadLink = aDl;
                    string aHomepage = PElement.GetElementsByTagName("homepage")[0].InnerText;
                    item.Homepage = aHomepage;
                    string aVersion = PElement.GetElementsByTagName("version")[0].InnerText;
                    item.Version = aVersion;
                    string aIcon = PElement.GetElementsByTagName("icon")[0].InnerText;
                    item.ImgI = aIcon;
              

                    listMy.Add(item);
                }

                        
            }

                    for (int i = 0; i < listMy.Count; i++)
                    {
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(delegate
                        {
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

        public void addItem(MySoftwareItem m)
        {
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            String folderPath = System.IO.Path.GetDirectoryName(executingAssembly.CodeBase);
            Uri folderUri = new Uri(folderPath);
            String existFolderPath = folderUri.LocalPath;

            
            XElement rootElement;

            rootElement = XElement.Load(existFolderPath + @"\mysof.xml");
            XElement appElement = new XElement("app", new XElement("name", m.ProgramName), new XElement("info", m.Info), new XElement("download", m.DownloadLink),new XElement("homepage", m.Homepage), new XElement("version", m.Version), new XElement("icon",m.ImgI));
           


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
            var q = from x in xDoc.Root.Elements("app")
                    where x.Element("name").Value == name
                    select x;
            XElement decision = q.FirstOrDefault();
            decision.Remove();
            xDoc.Save(existFolderPath + @"\mysof.xml");

            myGrid.Children.Clear();
            LoadMySoftware();
        }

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
                a.SetElementValue("icon", m.ImgI);
            }
            xelement.Save(existFolderPath + @"\mysof.xml");
        }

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

        public List<String> GetApps()
        {
            List<String> list = new List<string>();
            for (int i = 0; i < listMy.Count; i++)
            {
                list.Add(listMy[i].ProgramName);
            }

            return list;
        }

        public List<String> GetAppsDB()
        {
            List<String> list = new List<string>();
            for (int i = 0; i < apps2.Count; i++)
            {
                list.Add(apps2[i].Name1);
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
            myGrid.Children.Clear();
            LoadMySoftware();
        }


    }
}
