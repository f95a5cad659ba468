/*
 * Shows usage numbers in a window: on load it fills four text boxes with the settings values
 * started and numberOfDownloads and with the counts returned by the main window's GetApps and
 * GetAppsDB.
 */
using BradeZo.Windows;
using System.Windows;
using System.Windows.Controls;

namespace BradeZo{

	public partial class Stats: Window{
   
		BradeZo.Windows.BradeZoMain originalForm = null;
		
		public Stats(BradeZo.Windows.BradeZoMain incomingForm){
			this.originalForm = incomingForm;
			this.InitializeComponent();
		}
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtLaunch.Text = BradeZo.Properties.Settings.Default.started.ToString();
            txtMy.Text = originalForm.GetApps().Count.ToString();
            txtDowns.Text =  BradeZo.Properties.Settings.Default.numberOfDownloads.ToString();
            txtDB.Text = originalForm.GetAppsDB().Count.ToString();
        }
        
    }
}
