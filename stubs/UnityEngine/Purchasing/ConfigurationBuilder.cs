// Stand-in for Unity IAP's configuration side (UnityEngine.Purchasing): the purchasing module, the
// per-store configurations, the store names and the builder that collects the products the game
// configures. The stand-in store is Google Play (the game's Android target).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum FakeStoreUIMode
	{
		DeveloperUser
	}

	public interface IPurchasingModule
	{
	}

	public abstract class AbstractPurchasingModule : IPurchasingModule
	{
	}

	public class StandardPurchasingModule : AbstractPurchasingModule
	{
		static StandardPurchasingModule _instance;

		// The store whose ids the products use (Application.platform is Android).
		internal string StoreName { get { return GooglePlay.Name; } }

		public FakeStoreUIMode useFakeStoreUIMode { get; set; }

		public static StandardPurchasingModule Instance()
		{
			return _instance ?? (_instance = new StandardPurchasingModule());
		}
	}

	public interface IStoreConfiguration
	{
	}

	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	public interface IMicrosoftConfiguration : IStoreConfiguration
	{
		bool useMockBillingSystem { get; set; }
	}

	public class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public class WinRT
	{
		public const string Name = "WinRT";
	}

	/// <summary>Store-specific ids of one product: store name to id.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> _ids = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
				_ids[store] = id;
		}

		internal string For(string store)
		{
			string id;
			return _ids.TryGetValue(store, out id) ? id : null;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return _ids.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class ConfigurationBuilder
	{
		// The settings the store configurations receive (kept; the stand-in store sells nothing).
		class StoreConfiguration : IGooglePlayConfiguration, IMicrosoftConfiguration
		{
			internal string PublicKey;
			public void SetPublicKey(string key) { PublicKey = key; }
			public bool useMockBillingSystem { get; set; }
		}

		readonly StoreConfiguration _configuration = new StoreConfiguration();
		internal readonly StandardPurchasingModule Module;
		internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

		ConfigurationBuilder(StandardPurchasingModule module)
		{
			Module = module;
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder(first as StandardPurchasingModule ?? StandardPurchasingModule.Instance());
		}

		public T Configure<T>() where T : IStoreConfiguration
		{
			return (T)(object)_configuration;
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId = storeIDs != null ? storeIDs.For(Module.StoreName) : null;
			Products.Add(new ProductDefinition(id, storeId ?? id));
			return this;
		}
	}
}
