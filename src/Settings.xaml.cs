/*
 * A dialog for choosing the label template, the printer and two list options, prefilled from the
 * values passed to the constructor. OK and Cancel report the choice through DialogResult.
 */
using System;
using System.Drawing.Printing;
using System.Windows;

namespace PelsaRo.Labels
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : Window
    {
        public Settings(bool SortByCategory, bool ShowInactive, LabelTemplate SelectedTemplate, string SelectedPrinter)
        {
            InitializeComponent();

            // Lists every LabelTemplate value, so the template passed in can be selected as an
            // item.
            foreach (LabelTemplate tmpTemplate in Enum.GetValues(typeof(LabelTemplate)))
            {
                cmbSelectedTemplate.Items.Add(tmpTemplate);
            }
            // Printer names come from the printers installed on the machine, and SelectedPrinter
            // is matched against these strings.
            foreach (string tmpPrinter in PrinterSettings.InstalledPrinters)
            {
                cmbLabelPrinterName.Items.Add(tmpPrinter);
            }

            cbSortByCategory.IsChecked = SortByCategory;
            cbShowInactive.IsChecked = ShowInactive;
            cmbSelectedTemplate.SelectedItem = SelectedTemplate;
            cmbLabelPrinterName.SelectedItem = SelectedPrinter;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // In a window opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return this value.
            this.DialogResult = true;
            this.Hide();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }

}
