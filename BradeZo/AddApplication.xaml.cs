using System;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using System.Windows.Threading;
using System.Reflection;
using System.IO;

namespace BradeZo
{
    public class AddApplication : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        private BradeZo.Windows.BradeZoMain originalForm;
        
        internal AddApplication Window;
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.Button btnAdd;
        
        internal System.Windows.Controls.Button btnCancel;
        
        internal System.Windows.Controls.TextBox txtName;
        
        internal System.Windows.Controls.TextBox txtInfo;
        
        internal System.Windows.Controls.TextBox txtDownload;
        
        internal System.Windows.Controls.TextBox txtHomepage;
        
        internal System.Windows.Controls.TextBox txtVersion;
        
        private bool _contentLoaded;
        
        public AddApplication(BradeZo.Windows.BradeZoMain incomingForm)
        {
            originalForm = incomingForm;
            this.InitializeComponent();
        }
        
        private void btnAdd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Assembly ass = Assembly.GetExecutingAssembly();
            string path = System.IO.Path.GetDirectoryName(ass.CodeBase);
            Uri pt = new Uri(path);
            string local = pt.LocalPath;
            
            if (txtName.Text.Length > 0)
            {
                if (txtInfo.Text.Length > 0)
                {
                    if (txtDownload.Text.Length > 0)
                    {
                        if (txtDownload.Text.EndsWith(".msi") || txtDownload.Text.EndsWith(".exe")) {

                            if (txtHomepage.Text.Length > 0)
                            {
                                if (txtVersion.Text.Length > 0)
                                {
                                    MySoftwareItem NewApp = new MySoftwareItem(originalForm);
                                    NewApp.ProgramName = txtName.Text;
                                    NewApp.Info = txtInfo.Text;
                                    NewApp.DownloadLink = txtDownload.Text;
                                    NewApp.Homepage = txtHomepage.Text;
                                    NewApp.Version = txtVersion.Text;
                                    NewApp.Icon = local + "\\Images\\def.png";
                                    originalForm.addItem(NewApp);
                                    this.Close();
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show("Enter program version.", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Enter program website(homepage).", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Download link must ends with .exe or .msi", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Enter program download link(direct).", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("Enter program description(info).", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Enter program name.", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }
        
        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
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
            System.Uri resourceLocater = new System.Uri("/BradeZo;component/windows/addapplication.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Windows\AddApplication.xaml"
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
                this.Window = ((BradeZo.AddApplication)(target));
                return;
            case 2:
                this.LayoutRoot = ((System.Windows.Controls.Grid)(target));
                return;
            case 3:
                this.btnAdd = ((System.Windows.Controls.Button)(target));
                
                #line 16 "..\..\..\Windows\AddApplication.xaml"
                this.btnAdd.Click += new System.Windows.RoutedEventHandler(this.btnAdd_Click);
                
                #line default
                #line hidden
                return;
            case 4:
                this.btnCancel = ((System.Windows.Controls.Button)(target));
                
                #line 17 "..\..\..\Windows\AddApplication.xaml"
                this.btnCancel.Click += new System.Windows.RoutedEventHandler(this.btnCancel_Click);
                
                #line default
                #line hidden
                return;
            case 5:
                this.txtName = ((System.Windows.Controls.TextBox)(target));
                return;
            case 6:
                this.txtInfo = ((System.Windows.Controls.TextBox)(target));
                return;
            case 7:
                this.txtDownload = ((System.Windows.Controls.TextBox)(target));
                return;
            case 8:
                this.txtHomepage = ((System.Windows.Controls.TextBox)(target));
                return;
            case 9:
                this.txtVersion = ((System.Windows.Controls.TextBox)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}
