/*
 * Edits one MySoftwareItem in a dialog window. The item that opens it fills the text boxes and
 * originalName and then shows it modally. Save validates the fields, builds a new MySoftwareItem
 * tied to the same main window from the edited text and the old icon, and passes it to that
 * window's updateData before closing. The main window's originalName is set to the pre-edit name
 * just before updateData, in the same order chooseImage_Click uses.
 */
using BradeZo.Windows;
using System.Windows;
using System.Windows.Controls;

namespace BradeZo{
    
    public partial class EditApplication: Window{
        /// <summary>
        /// Always the item whose Edit button opened this window; btnAdd_Click reads its
        /// originalForm and Icon, so a null here fails on Save.
        /// </summary>
        MySoftwareItem item = null;
        /// <summary>
        /// Holds the name the item had when the dialog opened. It stays "" if the opener never sets
        /// it.
        /// </summary>
        public string originalName = "";
        string acName;
        public EditApplication(MySoftwareItem incomingItem)
        {
            this.item = incomingItem;
            this.InitializeComponent();
        }

        public string AcName
        {
            get { return acName; }
            set { acName = value; }
        }

        /// <summary>
        /// Each check shows its own message and stops at the first empty field, in the order name,
        /// info, link, homepage, version.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (txtName.Text.Length > 0)
            {
                if (txtInfo.Text.Length > 0)
                {
                    if (txtDownload.Text.Length > 0)
                    {
                        // EndsWith is case-sensitive and checks the very end of the text.
                        // "setup.exe" passes, but "SETUP.EXE" and "setup.exe?x=1" are rejected.
                        if (txtDownload.Text.EndsWith(".msi") || txtDownload.Text.EndsWith(".exe"))
                        {
                            if (txtHomepage.Text.Length > 0)
                            {
                                if (txtVersion.Text.Length > 0)
                                {
                                    // A fresh item is built rather than changing `item`. The icon
                                    // is carried over because this form has no icon field.
                                    MySoftwareItem updatedItem = new MySoftwareItem(item.originalForm);
                                    updatedItem.ProgramName =txtName.Text;
                                    updatedItem.Info = txtInfo.Text;
                                    updatedItem.DownloadLink = txtDownload.Text;
                                    updatedItem.Homepage = txtHomepage.Text;
                                    updatedItem.Version = txtVersion.Text;
                                    updatedItem.Icon = item.Icon;
                                    item.originalForm.originalName = originalName;
                                    item.originalForm.updateData(updatedItem);
                                    // The dialog closes only after a successful save. On any
                                    // failed check it stays open with the entries kept.
                                    this.Close();
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show("Enter program version.", "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Enter program website(homepage).", "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Download link must ends with .exe or .msi", "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Enter program download link(direct).", "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("Enter program description(info).", "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Enter program name.", "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Closes without calling updateData. MySoftwareItem.btnEdit_Click still clears and reloads
        /// the list after either button.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
