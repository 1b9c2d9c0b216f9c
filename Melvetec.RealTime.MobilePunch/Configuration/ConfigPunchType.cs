/*
 * Pairs a display name with a PunchType value as one configured punch choice.
 */
using Melvetec.RealTime.MobilePunch.Home;

namespace Melvetec.RealTime.MobilePunch.Configuration
{
    public class ConfigPunchType
    {
        public string Name { get; set; }

        public PunchType Value { get; set; }
    }
}
