// Stand-in of Unity IAP (UnityEngine.Purchasing): products, their definition and store metadata.
namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly string storeSpecificId;
        public readonly ProductType type;
        internal ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public readonly decimal localizedPrice;
        public readonly string localizedDescription;
        public readonly string isoCurrencyCode;
        internal ProductMetadata(decimal price, string description, string currency) { localizedPrice = price; localizedDescription = description; isoCurrencyCode = currency; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true here; Unity IAP takes it from the store.
        /// </summary>
        public bool availableToPurchase => true;
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        /// <summary>
        /// Metadata is fixed here: price 0, currency USD, and the id as description.
        /// </summary>
        internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(0m, definition.id, "USD"); }
    }

    public class ProductCollection
    {
        public Product[] all { get; }
        internal ProductCollection(Product[] all) { this.all = all; }
    }
}
