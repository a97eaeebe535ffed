/*
 * Persistent singleton around the cross-platform in-app service. It registers itself as the
 * transaction observer, connects at startup, and turns store callbacks into one-shot success or
 * failure actions. Callbacks are held in static fields, so one pending purchase and one pending
 * restore are tracked, and a new request replaces the previous pair. Each path that invokes a
 * callback clears its pair afterwards. Purchased transactions are also reported to analytics with
 * platform-specific receipt data.
 */
using UnityEngine;
using System.Collections.Generic;
using SA.CrossPlatform.InApp;
using SA.Android.Vending.Billing;

public class LanreTiaPurchaseManager : GenericSingleton<LanreTiaPurchaseManager>, UM_iTransactionObserver 
{
	#region Singleton Boilerplate

	protected override bool IsPersistant 
	{
		get
		{
			return true;
		}
	}

	#endregion

	#region Callbacks

	/// <summary>
	/// Held until a transaction update or a failed connection invokes one of them, after which both
	/// are cleared together.
	/// </summary>
	static System.Action<UM_iTransaction> OnPurchaseSuccess = null;
	static System.Action OnPurchaseFail = null;

	static System.Action OnRestoreSuccess = null;
	static System.Action OnRestoreFail = null;

	/// <summary>
	/// Kept so the connection callback can add the payment after Connect finishes. It is cleared on
	/// every transaction update.
	/// </summary>
	static string currentProductToBuy = string.Empty;

	#endregion

	#region MonoBehavior

	/// <summary>
	/// Registers the observer before connecting. On success MainLoop unlocks non-consumables; on
	/// failure only a log line is written.
	/// </summary>
	void Start () 
	{
		UM_InAppService.Client.SetTransactionObserver (this);
		UM_InAppService.Client.Connect (x => 
			{
				if (x.IsSucceeded) 
				{
					Debug.Log("Payment api Connection success!");
					MainLoop.Instance.UnlockNonconsumablesForAndroid();
				} 
				else 
				{
					Debug.Log("Connection failed: " + x.Error.FullMessage);
				}
			});
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Stores the callbacks, then adds the payment at once if already connected, or connects first
	/// if not. A failed connection calls OnFail and clears both callbacks. The outcome of an added
	/// payment arrives later through OnTransactionUpdated.
	/// </summary>
	public void PurchaseProduct(string productId, System.Action<UM_iTransaction> OnSuccess, System.Action OnFail)
	{
		currentProductToBuy = productId;

		OnPurchaseSuccess = OnSuccess;
		OnPurchaseFail = OnFail;

		if (!UM_InAppService.Client.IsConnected)
		{
			UM_InAppService.Client.Connect (x => 
				{
					if (x.IsSucceeded) 
					{
						UM_InAppService.Client.AddPayment (currentProductToBuy);
					} 
					else 
					{
						if(OnPurchaseFail != null)
						{
							OnPurchaseFail();

							OnPurchaseSuccess = null;
							OnPurchaseFail = null;
						}
					}
				});
		} 
		else 
		{
			UM_InAppService.Client.AddPayment (currentProductToBuy);

		}
	}

	/// <summary>
	/// Same flow as PurchaseProduct for restores. Restored items pass through OnTransactionUpdated,
	/// and the final outcome comes in OnRestoreTransactionsComplete.
	/// </summary>
	public void RestorePurchases(System.Action OnSuccess, System.Action OnFail)
	{
		OnRestoreSuccess = OnSuccess;
		OnRestoreFail = OnFail;

		if (!UM_InAppService.Client.IsConnected)
		{
			UM_InAppService.Client.Connect (x => 
				{
					if (x.IsSucceeded) 
					{
						UM_InAppService.Client.RestoreCompletedTransactions();
					} 
					else 
					{
						if(OnRestoreFail != null)
						{
							OnRestoreFail();

							OnRestoreFail = null;
							OnRestoreSuccess = null;
						}
					}
				});
		} 
		else 
		{
			UM_InAppService.Client.RestoreCompletedTransactions();
		}
	}

	/// <summary>
	/// While disconnected it returns a new empty list rather than the service's list.
	/// </summary>
	public List<UM_iProduct> GetProducts()
	{
		if (UM_InAppService.Client.IsConnected) 
		{
			return UM_InAppService.Client.Products;
		}
		return new List<UM_iProduct> ();
	}


	#endregion

	#region UM_iTransactionObserver

	/// <summary>
	/// Restored and Purchased both unlock the product and finish the transaction, but only
	/// Purchased is reported to analytics. Any other state triggers no action beyond the closing
	/// log line.
	/// </summary>
	public void OnTransactionUpdated(UM_iTransaction transaction) 
	{
        currentProductToBuy = string.Empty;
        switch (transaction.State)
        {
            case UM_TransactionState.Restored:
            case UM_TransactionState.Purchased:
                UnlockProduct(transaction);
                UM_InAppService.Client.FinishTransaction(transaction);

                if (transaction.State == UM_TransactionState.Purchased)
                {
                    // Looks up the product by ID in the service's catalog to read its price and
                    // currency.
                    UM_iProduct product = UM_InAppService.Client.Products.Find(x => string.Equals(x.Id, transaction.ProductId));

                    var receipt = string.Empty;
                    var signature = string.Empty;
                    // On Android the receipt is the stored purchase's original JSON plus its
                    // signature. On iOS it is the base64 App Store receipt, with the transaction
                    // identifier sent as the signature.
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        var purchase = AN_Billing.Inventory.GetPurchaseByProductId(product.Id);

                        receipt = purchase.OriginalJson;
                        signature = purchase.Signature;
                    }
                    else if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        receipt = SA.iOS.StoreKit.ISN_SKPaymentQueue.AppStoreReceipt.AsBase64String;
                        signature = ((UM_IOSTransaction)transaction).IosTransaction.TransactionIdentifier;
                    }

                    // Converts micros to currency units. Example: 990000 micros becomes 0.99.
                    GenericSingleton<LanreTiaAnalyticsManager>.Instance.TrackProductPurchase(product.Id, product.PriceCurrencyCode, 1, product.PriceInMicros / 1000000.0f, receipt, signature);
                }


                break;
            case UM_TransactionState.Failed:


                Debug.Log("***********************************************OnTransactionUpdated Failed ");
                // Calls the failure callback if one is pending, then finishes the transaction
                // whether or not a callback was set.
                if (OnPurchaseFail != null)
                {
                    OnPurchaseFail();

                    OnPurchaseSuccess = null;
                    OnPurchaseFail = null;
                }

                UM_InAppService.Client.FinishTransaction(transaction);
                break;
        }
        Debug.Log("***********************************************OnTransactionUpdated End");
    }

	/// <summary>
	/// Ends a restore. Success or failure calls the matching callback and then clears both restore
	/// callbacks.
	/// </summary>
	public void OnRestoreTransactionsComplete(SA.Foundation.Templates.SA_Result result) 
	{
		Debug.Log("***********************************************OnRestoreTransactionsComplete Called");
		if (result.IsSucceeded) 
		{
			Debug.Log("Restore Fnished Successfully");
			if(OnRestoreSuccess != null)
			{
				OnRestoreSuccess();

				OnRestoreFail = null;
				OnRestoreSuccess = null;
			}
		} 
		else 
		{
			Debug.Log("Restore Fnished with error");

			if(OnRestoreFail != null)
			{
				OnRestoreFail();

				OnRestoreFail = null;
				OnRestoreSuccess = null;
			}
		}
	}

	#endregion

	/// <summary>
	/// Only invokes the pending purchase callback. Restored transactions therefore reach
	/// OnPurchaseSuccess too whenever a purchase callback is still set.
	/// </summary>
	private void UnlockProduct(UM_iTransaction transaction)
	{
		Debug.Log("***********************************************UnlockProduct Called");
		if(OnPurchaseSuccess != null)
		{
			OnPurchaseSuccess(transaction);

			OnPurchaseSuccess = null;
			OnPurchaseFail = null;
		}
	}

}
