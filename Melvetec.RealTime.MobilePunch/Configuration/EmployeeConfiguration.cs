/*
 * Holds the configuration for an employee: name, company number, up to eight optional tracking
 * levels, the allowed punch types, and flags for notes, piece work, location service and geofence.
 * GetTrackingLevel turns a number from 1 to 8 into the matching level, so callers can loop over
 * levels instead of naming each property.
 */
using System;
using System.Collections.Generic;

using Melvetec.RealTime.MobilePunch.Home;

namespace Melvetec.RealTime.MobilePunch.Configuration
{
    public class EmployeeConfiguration
    {
        public string EmployeeName { get; set; } = null!;
        public int CompanyNumber { get; set; }

        public ConfigTrackingLevel? TrackingLevel1 { get; set; } = null!;
        public ConfigTrackingLevel? TrackingLevel2 { get; set; } = null!;
        public ConfigTrackingLevel? TrackingLevel3 { get; set; } = null!;
        public ConfigTrackingLevel? TrackingLevel4 { get; set; } = null!;
        public ConfigTrackingLevel? TrackingLevel5 { get; set; } = null!;
        public ConfigTrackingLevel? TrackingLevel6 { get; set; } = null!;
        public ConfigTrackingLevel? TrackingLevel7 { get; set; } = null!;
        public ConfigTrackingLevel? TrackingLevel8 { get; set; } = null!;

        public List<ConfigPunchType> PunchTypes { get; set; } = null!;

        public bool AllowNotes { get; set; }

        public PieceWork? PieceWork { get; set; }

        public bool RequireLocationService { get; set; }

        public bool UseGeofence { get; set; }

        /// <summary>
        /// Maps 1 to TrackingLevel1 and so on up to 8 to TrackingLevel8, the same numbering as
        /// PunchRequest.SetTrackingLevelItemId. The ! only silences nullability, so an unset level
        /// comes back as null, while 0, 9 or any other number throws ArgumentOutOfRangeException.
        /// </summary>
        public ConfigTrackingLevel GetTrackingLevel(int discriminator)
        {
            switch (discriminator)
            {
                case 1: return this.TrackingLevel1!;
                case 2: return this.TrackingLevel2!;
                case 3: return this.TrackingLevel3!;
                case 4: return this.TrackingLevel4!;
                case 5: return this.TrackingLevel5!;
                case 6: return this.TrackingLevel6!;
                case 7: return this.TrackingLevel7!;
                case 8: return this.TrackingLevel8!;
                default: throw new ArgumentOutOfRangeException(nameof(discriminator));
            }
        }
    }
}
