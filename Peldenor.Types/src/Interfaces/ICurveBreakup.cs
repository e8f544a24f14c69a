/*
 * Four quantities, Maxtime, Jerk, V90 and VMax, each come as a base value plus ForSupports and
 * ForFirstLayer variants, giving twelve read-only numbers in all.
 */
using Peldenor.Types.Parameter;

namespace Peldenor.Types.Interfaces
{
    [PeldenorInterface("CurveBreakup")]
    public interface ICurveBreakup : IParameterClass
    {
        double Maxtime { get; }

        double MaxtimeForSupports { get; }

        double MaxtimeForFirstLayer { get; }

        double Jerk { get; }

        double JerkForSupports { get; }

        double JerkForFirstLayer { get; }

        double V90 { get; }

        double V90ForSupports { get; }

        double V90ForFirstLayer { get; }

        double VMax { get; }

        double VMaxForSupports { get; }

        double VMaxForFirstLayer { get; }
    }
}
