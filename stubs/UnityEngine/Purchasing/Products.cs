// Stand-in for Unity IAP's product types (UnityEngine.Purchasing, outside code): the catalog an
// InAppManager builds and reads back (id, type, localized price, availability).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly ProductType type;

        internal ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public readonly string localizedPriceString;

        internal ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata;
        public bool availableToPurchase { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        internal ProductCollection(IEnumerable<Product> products)
        {
            foreach (Product product in products) byId[product.definition.id] = product;
        }

        // The product with that id, or null when the catalog has none.
        public Product WithID(string id)
        {
            return id != null && byId.TryGetValue(id, out Product product) ? product : null;
        }
    }
}
