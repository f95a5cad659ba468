/*
 * Lists the main window's apps in a window: on load it takes GetApps from the BradeZoMain given to
 * the constructor and adds each element to listMy in order.
 */
using BradeZo.Windows;
using System.Windows;
using System.Windows.Controls;

namespace BradeZo{

	public partial class MySoftwareList: Window{
   
		BradeZoMain originalForm = null;
		
		public MySoftwareList(BradeZoMain incomingForm){
			this.originalForm = incomingForm;
			this.InitializeComponent();
		}
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            var incoming = originalForm.GetApps();

            for (int i = 0; i < incoming.Count; i++)
            {
                this.listMy.Items.Add(incoming[i]);
            }
            
         }
        
    }
}
