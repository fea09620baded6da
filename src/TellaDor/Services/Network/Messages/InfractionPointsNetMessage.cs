namespace TellaDor.Services.Network.Messages
{
    public class InfractionPointsNetMessage : BaseNetMessage
    {
        public int SecurityPoints { get; private set; }
        public int EfficiencyPoints { get; private set; }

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
