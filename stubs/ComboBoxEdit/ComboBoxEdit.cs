// Replacement for the combo box editor of a control library that no package registry serves:
// a MAUI view holding a list of items, the selected item's value, and an error text.
using System.Collections;

namespace DevExpress.Maui.Editors;

public class ComboBoxEdit : View
{
    private object? selectedValue;

    public IEnumerable? ItemsSource { get; set; }

    /// <summary>Name of the item property shown to the user.</summary>
    public string? DisplayMember { get; set; }

    /// <summary>Name of the item property that SelectedValue holds.</summary>
    public string? ValueMember { get; set; }

    public object? SelectedValue
    {
        get => selectedValue;
        set
        {
            if (Equals(selectedValue, value))
            {
                return;
            }
            selectedValue = value;
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public bool IsFilterEnabled { get; set; }

    public bool HasError { get; set; }

    public string? ErrorText { get; set; }

    public event EventHandler? SelectionChanged;
}
