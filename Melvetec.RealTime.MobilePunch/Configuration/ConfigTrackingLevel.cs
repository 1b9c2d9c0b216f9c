/*
 * Describes one tracking level: its items, which item is the default, whether a choice is
 * required, and the DevExpress combo box that shows it, if one is attached.
 */
using System.Collections.Generic;

using DevExpress.Maui.Editors;

namespace Melvetec.RealTime.MobilePunch.Configuration
{
    public class ConfigTrackingLevel
    {
        public string Name { get; set; }

        public string? DefaultItemId { get; set; }

        public bool IsRequired { get; set; }

        public List<ConfigTrackingLevelItem> Items { get; set; }

        public ConfigTrackingLevelItem? DefaultItem { get; set; }

        public ComboBoxEdit? ComboBox { get; set; } = null;

        public int Discriminator { get; set; }

        /// <summary>
        /// Selects the default through DefaultItemId, not DefaultItem, and does nothing when no
        /// combo box is attached.
        /// </summary>
        public void SetSelectedValueToDefaultItem()
        {
            if (ComboBox != null)
            {
                ComboBox.SelectedValue = this.DefaultItemId;
            }
        }
    }
}
