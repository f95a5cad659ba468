using System;
using System.Windows.Controls;
using System.Windows;

namespace BradeZo
{
    public class About : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        
        internal BradeZo.About Window;
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        private bool _contentLoaded;
        
        public About()
        {
            this.InitializeComponent();
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if ((this._contentLoaded))
            {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/BradeZo;component/windows/about.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\Windows\About.xaml"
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
                this.Window = ((BradeZo.About)(target));
                break;
            case 2:
                this.LayoutRoot = ((System.Windows.Controls.Grid)(target));
                break;
            default:
                this._contentLoaded = true;
                break;
            }
        }
    }
}
