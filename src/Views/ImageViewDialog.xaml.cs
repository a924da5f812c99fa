/*
 * Image view dialog control whose code-behind only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BELTATRO.Module.Production.Views
{
    /// <summary>
    /// Interaction logic for ImageViewDialog.xaml
    /// </summary>
    public partial class ImageViewDialog : UserControl
    {
        public ImageViewDialog()
        {
            // InitializeComponent creates the elements the markup declares.
            this.InitializeComponent();
        }
    }
}
