/*
 * Code-behind for a sales production dialog whose refresh handlers each clear one input: combo
 * boxes lose their selection and vendor lookups lose their text. Each handler touches only its own
 * control, except the coating handler, which clears two. Apart from the controls built from XAML,
 * the class holds no state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace BELTATRO.Module.Production.Views
{
    public partial class SalesProductionDialog : UserControl
    {
        public SalesProductionDialog()
        {
            InitializeComponent();
        }

        private void onMaterial1BackSheetTypeRefresh(object sender, RoutedEventArgs e)
        {
            // Setting SelectedItem to null leaves the combo box with no item selected rather than
            // picking a default entry.
            Material1BacksheetTypeComboBox.SelectedItem = null;
        }

        private void onMaterial1AdhesiveTypeRefresh(object sender, RoutedEventArgs e)
        {
            Material1AdhesiveTypeComboBox.SelectedItem = null;
        }

        private void onMaterial1VendorRefresh(object sender, RoutedEventArgs e)
        {
            // The vendor lookup is reset through its Text property rather than a selection, so
            // clearing it means assigning null text.
            Material1VendorLookup.Text = null;
        }

        private void onMaterial2TypeRefresh(object sender, RoutedEventArgs e)
        {
            Material2TypeComboBox.SelectedItem = null;
        }

        private void onMaterial2BackSheetTypeRefresh(object sender, RoutedEventArgs e)
        {
            Material2BacksheetTypeComboBox.SelectedItem = null;
        }

        private void onMaterial2AdhesiveTypeRefresh(object sender, RoutedEventArgs e)
        {
            Material2AdhesiveTypeComboBox.SelectedItem = null;
        }

        private void onMaterial2VendorRefresh(object sender, RoutedEventArgs e)
        {
            Material2VendorLookup.Text = null;
        }

        private void onCoatingTypeRefresh(object sender, RoutedEventArgs e)
        {
            // The coating type is cleared together with its free-text others box, so no custom
            // coating text is left behind once the type is reset.
            CoatingTypeComboBox.SelectedItem = null;
            CoatingOthersTextBox.Text = null;
        }

        private void onPaperTubeTypeRefresh(object sender, RoutedEventArgs e)
        {
            PaperTubeTypeComboBox.SelectedItem = null;
        }

        private void onEngravingTypeRefresh(object sender, RoutedEventArgs e)
        {
            EngravingTypeComboBox.SelectedItem = null;
        }

        private void onPrintingResolutionRefresh(object sender, RoutedEventArgs e)
        {
            PrintingResolutionComboBox.SelectedItem = null;
        }

        private void onDotDensityRefresh(object sender, RoutedEventArgs e)
        {
            DotDensityComboBox.SelectedItem = null;
        }
    }
}
