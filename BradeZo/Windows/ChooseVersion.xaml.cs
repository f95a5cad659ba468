using System;
using System.Windows.Controls;
using System.Windows;

namespace BradeZo.Windows
{
    public class ChooseVersion : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        
        private string down32 = "";
        
        private string down64 = "";
        
        private string downloadLinkXP = "";
        
        private string downloadLink7 = "";
        
        private string fileName32;
        
        private string fileName64;
        
        private string fileNameXP;
        
        private string fileName7;
        
        internal System.Windows.Controls.RadioButton _32bit_version;
        
        internal System.Windows.Controls.RadioButton _64bit_version;
        
        internal System.Windows.Controls.RadioButton rbXP;
        
        internal System.Windows.Controls.RadioButton rb7;
        
        private bool _contentLoaded;
        
        public ChooseVersion()
        {
            this.InitializeComponent();
        }
        
        public string Down32
        {
            get
            {
                return this.down32;
            }
            set
            {
                this.down32 = value;
            }
        }
        
        public string Down64
        {
            get
            {
                return this.down64;
            }
            set
            {
                this.down64 = value;
            }
        }
        
        public string FileName32
        {
            get
            {
                return this.fileName32;
            }
            set
            {
                this.fileName32 = value;
            }
        }
        
        public string FileName64
        {
            get
            {
                return this.fileName64;
            }
            set
            {
                this.fileName64 = value;
            }
        }
        
        public string FileNameXP
        {
            get
            {
                return this.fileNameXP;
            }
            set
            {
                this.fileNameXP = value;
            }
        }
        
        public string FileName7
        {
            get
            {
                return this.fileName7;
            }
            set
            {
                this.fileName7 = value;
            }
        }
        
        public string DownloadLinkXP
        {
            get
            {
                return this.downloadLinkXP;
            }
            set
            {
                this.downloadLinkXP = value;
            }
        }
        
        public string DownloadLink7
        {
            get
            {
                return this.downloadLink7;
            }
            set
            {
                this.downloadLink7 = value;
            }
        }
        
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            Downloader Dw = new Downloader();
            
            if (this._32bit_version.IsChecked.Value)
            {
                Dw.Link = Down32;
                Dw.Filename = FileName32;
            }
            
            if (this._64bit_version.IsChecked.Value)
            {
                Dw.Link = Down64;
                Dw.Filename = FileName64;
            }
            
            if (this.rbXP.IsChecked.Value)
            {
                Dw.Link = DownloadLinkXP;
                Dw.Filename = FileNameXP;
            }
            
            if (this.rb7.IsChecked.Value)
            {
                Dw.Link = DownloadLink7;
                Dw.Filename = FileName7;
            }
            
            Dw.ShowDialog();
            this.Close();
        }
        
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

            if (Down32 == "")
            {
                this._32bit_version.IsEnabled = false;
            }
            if (Down64 == "")
            {
                this._64bit_version.IsEnabled = false;
            }
            if (DownloadLinkXP == "")
            {
                this.rbXP.IsEnabled = false;
            }
            if (DownloadLink7 == "")
            {
                this.rb7.IsEnabled = false;
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public void InitializeComponent()
        {
            if ((this._contentLoaded))
            {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/BradeZo;component/windows/chooseversion.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Windows\ChooseVersion.xaml"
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
                this.Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
                break;
            case 2:
                this._32bit_version = ((System.Windows.Controls.RadioButton)(target));
                break;
            case 3:
                this._64bit_version = ((System.Windows.Controls.RadioButton)(target));
                break;
            case 4:
                this.rbXP = ((System.Windows.Controls.RadioButton)(target));
                break;
            case 5:
                this.rb7 = ((System.Windows.Controls.RadioButton)(target));
                break;
            case 6:
                
                #line 831 "..\..\..\Windows\ChooseVersion.xaml"
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button_Click_1);
                
                #line default
                #line hidden
                break;
            case 7:
                
                #line 855 "..\..\..\Windows\ChooseVersion.xaml"
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button_Click);
                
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
