/*
 * Product-level infraction options deserialized from Product.json.
 */
namespace TellaDor.Configuration
{
    public class ProductModel
    {
        public bool ProductInfractionsNotification { get; set; }
        public string InfractionFilter { get; set; }
    }
}
