/*
 * Code-behind for a XAML-defined resource dictionary.
 */
using Microsoft.Maui.Controls;
namespace DevExpress.Maui.CollectionView.Internal {
    public partial class LightTheme : ResourceDictionary {
        public LightTheme() {
            // Populates entries from the paired XAML markup.
            InitializeComponent();
        }
    }
}
