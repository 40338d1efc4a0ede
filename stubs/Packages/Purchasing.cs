// Replaces Unity IAP (UnityEngine.Purchasing) with a store that answers unpaid: initialisation succeeds
// with the configured products, every purchase is declined, and restore finds nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum InitializationFailureReason { }
	public enum PurchaseFailureReason { PaymentDeclined }

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension {
		void RestoreTransactions(Action<bool> callback);
	}
	public interface IExtensionProvider {
		T GetExtension<T>() where T : IStoreExtension;
	}
	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule {
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ProductDefinition {
		public string id { get; }
		public string storeSpecificId { get { return id; } }
		internal ProductDefinition(string id) { this.id = id; }
	}

	public class Product {
		public ProductDefinition definition { get; }
		public bool availableToPurchase { get; }
		internal Product(ProductDefinition definition) {
			this.definition = definition;
			availableToPurchase = true;
		}
	}

	public class ProductCollection {
		public Product[] all { get; }
		internal ProductCollection(Product[] all) { this.all = all; }
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; }
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public class ConfigurationBuilder {
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		ConfigurationBuilder() { }
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
		/// <summary>
		/// The product type is dropped, unlike Unity IAP, which keeps it on the ProductDefinition
		/// as its type.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			products.Add(new ProductDefinition(id));
			return this;
		}
	}

	public static class UnityPurchasing {
		static IStoreListener listener;
		static Store store;

		/// <summary>Answers OnInitialized at once with the builder's products, all available.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			UnityPurchasing.listener = listener;
			store = new Store(listener, new ProductCollection(builder.products.Select(d => new Product(d)).ToArray()));
			listener.OnInitialized(store, store);
		}

		/// <summary>For tests only: hands the initialised listener a purchase of productId, as a paid store would.</summary>
		public static PurchaseProcessingResult DeliverForTest(string productId) {
			return listener.ProcessPurchase(new PurchaseEventArgs(store.products.WithID(productId)));
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions {
			readonly IStoreListener listener;
			public ProductCollection products { get; }
			public Store(IStoreListener listener, ProductCollection products) {
				this.listener = listener;
				this.products = products;
			}
			public void InitiatePurchase(Product product) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); }
			public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
			/// <summary>
			/// Passes false, which in Unity IAP means the restore failed, not merely that no
			/// purchases were found.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) { callback(false); }
		}
	}
}
