// Stand-in for Unity IAP's products (UnityEngine.Purchasing): the definitions the game configured, as
// the store controller lists them. The stand-in store has no catalogue of its own, so, as Unity IAP does
// for products the store did not return, each product is not available to purchase and its metadata
// (price, currency) is empty; no product ever carries a receipt.
namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		internal ProductDefinition(string id, string storeSpecificId)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; } = "";
		public decimal localizedPrice { get; }
		public string isoCurrencyCode { get; } = "";
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata();
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; }
		public string receipt { get; }
		public string transactionID { get; }

		public bool hasReceipt
		{
			get { return !string.IsNullOrEmpty(receipt); }
		}
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] products)
		{
			all = products;
		}

		public Product[] all { get; private set; }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}
}
