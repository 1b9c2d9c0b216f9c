/*
 * Holds a punch's device timestamp and the names of up to eight tracking level items, which
 * GetTrackingLevelItemName reads by number.
 */
using System;

namespace Melvetec.RealTime.MobilePunch.Home
{
    public class PunchStatus
    {
        /// <summary>
        /// Device time submitted with the record
        /// </summary>
        public DateTime Timestamp { get; set; }

        public string? TrackingLevel1ItemName { get; set; }
        public string? TrackingLevel2ItemName { get; set; }
        public string? TrackingLevel3ItemName { get; set; }
        public string? TrackingLevel4ItemName { get; set; }
        public string? TrackingLevel5ItemName { get; set; }
        public string? TrackingLevel6ItemName { get; set; }
        public string? TrackingLevel7ItemName { get; set; }
        public string? TrackingLevel8ItemName { get; set; }

        /// <summary>
        /// Uses the same 1 to 8 numbering as EmployeeConfiguration.GetTrackingLevel. For example, 3
        /// returns TrackingLevel3ItemName, which is null if never set, while 0 or 9 throws
        /// ArgumentOutOfRangeException carrying the bad value.
        /// </summary>
        public string? GetTrackingLevelItemName(int discriminator)
        {
            return discriminator switch
            {
                1 => TrackingLevel1ItemName,
                2 => TrackingLevel2ItemName,
                3 => TrackingLevel3ItemName,
                4 => TrackingLevel4ItemName,
                5 => TrackingLevel5ItemName,
                6 => TrackingLevel6ItemName,
                7 => TrackingLevel7ItemName,
                8 => TrackingLevel8ItemName,
                _ => throw new ArgumentOutOfRangeException(nameof(discriminator), discriminator, "Discriminator must be between 1 and 8.")
            };
        }
    }
}
