/*
 * A ResourceDictionary subclass with no members of its own.
 */
using Microsoft.Maui.Controls;
namespace DevExpress.Maui.CollectionView.Internal {
    public class Generic : ResourceDictionary {
    }
}
