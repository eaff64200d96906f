// Stand-in for the Unity IAP billing SDK (UnityEngine.Purchasing). It answers unpaid: every
// purchase ends in OnPurchaseFailed and no product has a receipt. It holds no price list, so
// prices are empty. Only a test's own call (UnityPurchasing.TestMarkPaid) may make the next purchase
// of a product paid; the store then hands the product to ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled, Unknown }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance () => new StandardPurchasingModule ();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product> ();

		public static ConfigurationBuilder Instance (IPurchasingModule module) => new ConfigurationBuilder ();

		public ConfigurationBuilder AddProduct (string id, ProductType type)
		{
			products.Add (new Product { definition = new ProductDefinition { id = id, storeSpecificId = id, type = type } });
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id, storeSpecificId;
		public ProductType type;
	}

	public class ProductMetadata
	{
		public string localizedPriceString = string.Empty;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata = new ProductMetadata ();
		public bool availableToPurchase = true;
		public bool hasReceipt;
	}

	public class ProductCollection
	{
		internal List<Product> all;

		public Product WithID (string id) => all.FirstOrDefault (p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase (Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions (Action<bool> callback);
		void RefreshAppReceipt (Action<string> successCallback, Action errorCallback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T> () where T : IStoreExtension;
	}

	public interface IStoreListener
	{
		void OnInitialized (IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed (InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e);
		void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason);
	}

	public static class UnityPurchasing
	{
		internal static readonly HashSet<string> paid = new HashSet<string> ();

		static UnityPurchasing ()
		{
			Host.OnReset += paid.Clear;
		}

		public static void Initialize (IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store { listener = listener, products = new ProductCollection { all = builder.products } };
			// Initialize calls OnInitialized on the listener before returning and never calls
			// OnInitializeFailed, whereas Unity IAP completes initialization asynchronously and
			// can report failure.
			listener.OnInitialized (store, store);
		}

		// A test's own call: the next purchase of this product is paid.
		public static void TestMarkPaid (string productId)
		{
			paid.Add (productId);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal IStoreListener listener;
			public ProductCollection products { get; internal set; }

			public void InitiatePurchase (Product product)
			{
				// Removing the mark uses it up, so only one purchase per TestMarkPaid call is
				// paid. Both callbacks run before InitiatePurchase returns, unlike Unity IAP,
				// which answers later. The ProcessPurchase result is dropped.
				if (paid.Remove (product.definition.id))
					listener.ProcessPurchase (new PurchaseEventArgs { purchasedProduct = product });
				else
					listener.OnPurchaseFailed (product, PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T> () where T : IStoreExtension => (T)(object)this;

			public void RestoreTransactions (Action<bool> callback) => callback (true);

			/// <summary>
			/// RefreshAppReceipt always takes the error callback without asking any store, while
			/// Unity IAP's Apple extension requests a fresh receipt.
			/// </summary>
			public void RefreshAppReceipt (Action<string> successCallback, Action errorCallback) => errorCallback ();
		}
	}
}
