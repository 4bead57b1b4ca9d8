// Stand-in for Unity IAP (UnityEngine.Purchasing): a store product as the purchase callback hands it over.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public string receipt { get; }
        public Product(string id, string receipt) { definition = new ProductDefinition(id); this.receipt = receipt; }
    }
}
