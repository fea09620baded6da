/*
 * Immutable snapshot of the current security and efficiency point totals, replayed by time in
 * ReplayInfractionPointsPlayer.
 */
namespace TellaDor.Services.Infraction
{
    public class InfractionPointsData
    {
        public int CurrentSecurityPoints { get; }
        public int CurrentEfficiencyPoints { get; }

        public InfractionPointsData(int currentSecurityPoints, int currentEfficiencyPoints)
        {
            CurrentSecurityPoints = currentSecurityPoints;
            CurrentEfficiencyPoints = currentEfficiencyPoints;
        }
    }
}
