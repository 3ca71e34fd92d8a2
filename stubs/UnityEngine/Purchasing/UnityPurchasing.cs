// Stand-in for Unity IAP's store side (UnityEngine.Purchasing): UnityPurchasing.Initialize initialises at
// once with the products the game configured (IStoreListener.OnInitialized). Nothing can be paid for
// here: every purchase is answered with IStoreListener.OnPurchaseFailed(product, PaymentDeclined), and no
// setting changes that.
namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason
	{
		// Never raised: the stand-in store always initialises.
	}

	/// <summary>
	/// Unity IAP defines further reasons, such as UserCancelled and Unknown; this stub has only
	/// these two.
	/// </summary>
	public enum PurchaseFailureReason
	{
		PaymentDeclined,
		ProductUnavailable
	}

	/// <summary>
	/// Unity IAP also defines Pending, for purchases confirmed later; this stub offers only
	/// Complete.
	/// </summary>
	public enum PurchaseProcessingResult
	{
		Complete
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
	}

	public static class UnityPurchasing
	{
		class StoreController : IStoreController, IExtensionProvider
		{
			readonly IStoreListener _listener;

			internal StoreController(IStoreListener listener, ConfigurationBuilder builder)
			{
				_listener = listener;
				products = new ProductCollection(builder.Products.ConvertAll(d => new Product(d)).ToArray());
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(string productId)
			{
				Product product = System.Array.Find(products.all, p => p.definition.id == productId);
				if (product == null)
				{
					Debug.Log("[Unity IAP] purchase of unknown product " + productId + ": ProductUnavailable");
					_listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, productId)), PurchaseFailureReason.ProductUnavailable);
					return;
				}
				Debug.Log("[Unity IAP] purchase of " + productId + ": PaymentDeclined (unpaid)");
				_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var controller = new StoreController(listener, builder);
			Debug.Log("[Unity IAP] initialised with " + controller.products.all.Length + " products");
			listener.OnInitialized(controller, controller);
		}
	}
}
