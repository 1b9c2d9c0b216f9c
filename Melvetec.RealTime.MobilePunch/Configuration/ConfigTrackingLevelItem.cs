/*
 * Holds one selectable tracking level item as an id and a name.
 */
namespace Melvetec.RealTime.MobilePunch.Configuration
{
    public class ConfigTrackingLevelItem
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
