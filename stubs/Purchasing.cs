// Stand-in for the store (UnityEngine.Purchasing, the old Unity IAP API). Not a store: Initialize hands the listener
// a controller holding the products the builder added, with no store price known. Every purchase the game starts
// is reported failed, so nothing is ever paid; only a test's own call to StoreTestHooks.Deliver makes the store
// deliver a purchase.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public interface IPurchasingModule { }

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
	}

	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public sealed class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public sealed class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly List<KeyValuePair<string, string>> m_ids = new List<KeyValuePair<string, string>>();

		public void Add(string id, params string[] stores)
		{
			foreach (var store in stores)
				m_ids.Add(new KeyValuePair<string, string>(store, id));
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_ids.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public sealed class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// The type and store IDs are ignored here; Unity records both for each product.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new Product(new ProductDefinition(id)));
			return this;
		}
	}

	public sealed class ProductDefinition
	{
		internal ProductDefinition(string id) { this.id = id; }
		public string id { get; }
	}

	public sealed class ProductMetadata
	{
		public string localizedPriceString { get { return string.Empty; } }
	}

	public sealed class Product
	{
		internal Product(ProductDefinition definition) { this.definition = definition; }
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		/// <summary>
		/// Always true here; Unity gives false for a product the store does not offer.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
	}

	public sealed class ProductCollection
	{
		readonly List<Product> m_products;
		internal ProductCollection(List<Product> products) { m_products = products; }
		public Product WithID(string id) { return m_products.FirstOrDefault(p => p.definition.id == id); }
	}

	public sealed class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
		public Product purchasedProduct { get; }
	}

	public static class UnityPurchasing
	{
		sealed class Controller : IStoreController, IExtensionProvider
		{
			public IStoreListener listener;
			public ProductCollection products { get; set; }

			public void InitiatePurchase(Product product)
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
			}
		}

		static Controller s_controller;

		internal static void Reset()
		{
			s_controller = null;
		}

		/// <summary>
		/// OnInitialized runs here before Initialize returns; in Unity initialization is
		/// asynchronous and the listener is called later.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			s_controller = new Controller { listener = listener, products = new ProductCollection(builder.products) };
			listener.OnInitialized(s_controller, s_controller);
		}

		internal static PurchaseProcessingResult Deliver(string productId)
		{
			var product = s_controller.products.WithID(productId);
			if (product == null)
				throw new ArgumentException("No such product: " + productId);
			// Unity keeps a purchase answered Pending and delivers it again until it is confirmed;
			// this stub keeps nothing and only hands the result back.
			return s_controller.listener.ProcessPurchase(new PurchaseEventArgs(product));
		}
	}

	/// <summary>For tests only: the store delivers a purchase of this product to the game.</summary>
	public static class StoreTestHooks
	{
		public static PurchaseProcessingResult Deliver(string productId)
		{
			return UnityPurchasing.Deliver(productId);
		}
	}
}
