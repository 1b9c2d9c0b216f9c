/*
 * Punch kinds: automatic, switch, in, out, break and lunch leave or return, and new shift.
 */
namespace Melvetec.RealTime.MobilePunch.Home;

public enum PunchType
{
    Auto,
    Switch,
    In,
    Out,
    BreakLeave,
    BreakReturn,
    LunchLeave,
    LunchReturn,
    NewShift
}
