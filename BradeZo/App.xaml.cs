using System;
using System.Windows;

namespace BradeZo
{
    public class App : System.Windows.Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            BradeZo.Properties.Settings.Default.started += 1;
            BradeZo.Properties.Settings.Default.Save();
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            
            #line 5 "..\..\App.xaml"
            this.Startup += new System.Windows.StartupEventHandler(this.Application_Startup);
            
            #line default
            #line hidden
            
            #line 5 "..\..\App.xaml"
            this.StartupUri = new System.Uri("Windows/BradeZoMain.xaml", System.UriKind.Relative);
            
            #line default
            #line hidden
        }
        
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
