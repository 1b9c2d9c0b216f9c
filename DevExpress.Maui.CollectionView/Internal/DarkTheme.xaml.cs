/*
 * Code-behind for a XAML-defined resource dictionary.
 */
using Microsoft.Maui.Controls;
namespace DevExpress.Maui.CollectionView.Internal {
    public partial class DarkTheme : ResourceDictionary {
        public DarkTheme() {
            // Populates entries from the paired XAML markup.
            InitializeComponent();
        }
    }
}
