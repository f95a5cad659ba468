using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;

namespace BradeZo
{
    public class ScreenShots : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        string links;
        internal ScreenShots Window;
        internal System.Windows.Controls.Grid LayoutRoot;
        internal System.Windows.Controls.StackPanel picPanel;
        private bool _contentLoaded;

        public ScreenShots()
        {
            this.InitializeComponent();
        }

        void LoadImages(string links)
        {
            string[] result = links.Split(';');

            for (int i = 0; i < result.Length; i++)
            {
                ScreenshotPicture pic = new ScreenshotPicture();
                pic.Link = result[i];
                pic.Margin = new Thickness(pic.Margin.Left + 10, pic.Margin.Top + 10, pic.Margin.Right, pic.Margin.Bottom + 10);
                Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
                {
                    picPanel.Children.Add(pic);
                });
            }
        }

        public string Links
        {
            get
            {
                return links;
            }
            set
            {
                links = value;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadImages(this.Links);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Links = null;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if ((this._contentLoaded))
            {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/BradeZo;component/windows/screenshots.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Windows\ScreenShots.xaml"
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
                this.Window = ((BradeZo.ScreenShots)(target));
                
                #line 6 "..\..\..\Windows\ScreenShots.xaml"
                this.Window.Loaded += new System.Windows.RoutedEventHandler(this.Window_Loaded);
                
                #line default
                #line hidden
                
                #line 6 "..\..\..\Windows\ScreenShots.xaml"
                this.Window.Closing += new System.ComponentModel.CancelEventHandler(this.Window_Closing);
                
                #line default
                #line hidden
                break;
            case 2:
                this.LayoutRoot = ((System.Windows.Controls.Grid)(target));
                break;
            case 3:
                this.picPanel = ((System.Windows.Controls.StackPanel)(target));
                break;
            case 4:
                
                #line 25 "..\..\..\Windows\ScreenShots.xaml"
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button_Click);
                
                #line default
                #line hidden
                break;
            default:
                this._contentLoaded = true;
                break;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
