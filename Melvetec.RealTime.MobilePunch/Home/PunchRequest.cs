using System;
using System.Linq;

namespace Melvetec.RealTime.MobilePunch.Home
{
    /// <summary>
    /// Body of a punch submission: what kind of punch, when it happened, and the optional location,
    /// notes and tracking items.
    /// </summary>
    public class PunchRequest
    {
        public PunchType PunchType { get; set; }

        /// <summary>
        /// Date/Time in UTC
        /// </summary>
        public DateTime UtcTimestamp { get; set; }

        /// <summary>
        /// The timezone of the device, offset from UTC
        /// </summary>
        public TimeSpan TimeZoneOffset { get; set; }

        /// <summary>
        /// GPS Location coordinates, when <see cref="Configuration.EmployeeConfiguration.RequireLocationService" /> is 
        /// <c>true</c> and a location could be acquired.
        /// </summary>
        public string? LocationCoordinates { get; set; } = null;

        /// <summary>
        /// Item ids for tracking levels 1 through 8, usually filled through SetTrackingLevelItemId
        /// rather than one by one.
        /// </summary>
        public string? TrackingLevel1ItemId { get; set; }
        public string? TrackingLevel2ItemId { get; set; }
        public string? TrackingLevel3ItemId { get; set; }
        public string? TrackingLevel4ItemId { get; set; }
        public string? TrackingLevel5ItemId { get; set; }
        public string? TrackingLevel6ItemId { get; set; }
        public string? TrackingLevel7ItemId { get; set; }
        public string? TrackingLevel8ItemId { get; set; }

        /// <summary>
        /// Free text, offered only when the employee configuration allows notes.
        /// </summary>
        public string? Notes { get; set; }

        /// <summary>
        /// Set the respective tracking level itemid value based upon the discriminator value.
        /// </summary>
        /// <param name="discriminator">1 - 8, indicating which item to set</param>
        /// <param name="itemId">The <see cref="Configuration.ConfigTrackingLevelItem.Id"/> value</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when discriminator is less than 1 or greater than 8</exception>
        public void SetTrackingLevelItemId(int discriminator, string itemId)
        {
            // Discriminator values match ConfigTrackingLevel.Discriminator, so level 3 sets
            // TrackingLevel3ItemId; anything outside 1 to 8 throws instead of being ignored.
            switch (discriminator)
            {
                case 1: this.TrackingLevel1ItemId = itemId; break;
                case 2: this.TrackingLevel2ItemId = itemId; break;
                case 3: this.TrackingLevel3ItemId = itemId; break;
                case 4: this.TrackingLevel4ItemId = itemId; break;
                case 5: this.TrackingLevel5ItemId = itemId; break;
                case 6: this.TrackingLevel6ItemId = itemId; break;
                case 7: this.TrackingLevel7ItemId = itemId; break;
                case 8: this.TrackingLevel8ItemId = itemId; break;
                default: throw new ArgumentOutOfRangeException(nameof(discriminator));
            }
        }

    }
}
