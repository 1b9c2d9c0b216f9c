/*
 * Two ResourceDictionary subclasses, dark and light, each adding nothing.
 */
using Microsoft.Maui.Controls;
namespace DevExpress.Maui.Core.Internal {
    public class DarkThemeCore : ResourceDictionary {
    }

    public class LightThemeCore : ResourceDictionary {
    }
}
