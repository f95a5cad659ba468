using System;
using System.Windows.Controls;
using System.Windows;


namespace BradeZo.Windows
{
    public class Options : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        internal System.Windows.Controls.TextBox txtFolder;
        private bool _contentLoaded;
        public Options()
        {
            this.InitializeComponent();
        }
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            txtFolder.Text = Properties.Settings.Default.downloadFolder;
        }
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = fbd.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK) {
                Properties.Settings.Default.downloadFolder = fbd.SelectedPath;
                txtFolder.Text = fbd.SelectedPath;
            }
            fbd.Dispose();
        }

        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            Properties.Settings.Default.Save();
            this.Close();
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if ((this._contentLoaded))
            {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/BradeZo;component/windows/options.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Windows\Options.xaml"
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
                this.txtFolder = ((System.Windows.Controls.TextBox)(target));
                break;
            case 3:

                #line 35 "..\..\..\Windows\Options.xaml"
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button_Click);

                #line default
                #line hidden
                break;
            case 4:
                
                #line 44 "..\..\..\Windows\Options.xaml"
                ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Button_Click_1);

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
