/*
 * Carries the security and efficiency totals as two ints. The parameterless constructor lets
 * ReadMessage create an instance, and the other fills both fields through AddData.
 */
namespace TellaDor.Services.Network.Messages
{
    public class InfractionPointsNetMessage : BaseNetMessage
    {
        public int SecurityPoints;
        public int EfficiencyPoints;

        public InfractionPointsNetMessage()
        {
        }

        public InfractionPointsNetMessage(int securityPoints, int efficiencyPoints)
        {
            AddData(securityPoints, efficiencyPoints);
        }

        public void AddData(int securityPoints, int efficiencyPoints)
        {
            SecurityPoints = securityPoints;
            EfficiencyPoints = efficiencyPoints;
        }
    }
}
