/*
 * Stand-in for Unibill, the billing plugin (not rebuilt): Initialise reads the game's inventory
 * resource, currency balances are kept in PlayerPrefs, and every purchase answers unpaid through
 * onPurchaseFailed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

public enum UnibillState
{
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR
}

public enum UnibillError
{
	UNIBILLER_MISSING_INVENTORY,
	UNIBILLER_UNKNOWN_PRODUCT
}

public class PurchasableItem
{
	public string Id { get; internal set; }
}

public class PurchaseEvent
{
}

public static class Unibiller
{
	static readonly List<UnibillError> errors = new List<UnibillError> ();

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	/// <summary>
	/// This stub never raises onPurchaseCompleteEvent, onPurchaseCancelled or
	/// onTransactionsRestored. Unibill raises onPurchaseCompleteEvent when a purchase succeeds.
	/// </summary>
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

	public static bool Initialised { get; private set; }
	public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];
	public static UnibillError[] Errors { get { return errors.ToArray (); } }

	/// <summary>
	/// Reads the items of "unibillInventory.json" from Resources, in order.
	/// </summary>
	public static void Initialise ()
	{
		errors.Clear ();
		TextAsset inventory = Resources.Load ("unibillInventory.json") as TextAsset;
		if (inventory == null) {
			errors.Add (UnibillError.UNIBILLER_MISSING_INVENTORY);
			if (onBillerReady != null) onBillerReady (UnibillState.CRITICAL_ERROR);
			return;
		}
		List<PurchasableItem> items = new List<PurchasableItem> ();
		using (JsonDocument doc = JsonDocument.Parse (inventory.text)) {
			foreach (JsonElement item in doc.RootElement.GetProperty ("items").EnumerateArray ())
				items.Add (new PurchasableItem { Id = item.GetProperty ("id").GetString () });
		}
		AllPurchasableItems = items.ToArray ();
		Initialised = true;
		if (onBillerReady != null) onBillerReady (UnibillState.SUCCESS);
	}

	static string Key (string currencyId) { return "Unibill.Currency." + currencyId; }

	public static decimal GetCurrencyBalance (string currencyIdentifier)
	{
		return decimal.Parse (PlayerPrefs.GetString (Key (currencyIdentifier), "0"), CultureInfo.InvariantCulture);
	}

	static void SetBalance (string currencyIdentifier, decimal balance)
	{
		PlayerPrefs.SetString (Key (currencyIdentifier), balance.ToString (CultureInfo.InvariantCulture));
		PlayerPrefs.Save ();
	}

	public static void CreditBalance (string currencyIdentifier, decimal amount)
	{
		SetBalance (currencyIdentifier, GetCurrencyBalance (currencyIdentifier) + amount);
	}

	/// <summary>
	/// Fails, changing nothing, when the balance is short.
	/// </summary>
	public static bool DebitBalance (string currencyIdentifier, decimal amount)
	{
		decimal balance = GetCurrencyBalance (currencyIdentifier);
		if (balance < amount) return false;
		SetBalance (currencyIdentifier, balance - amount);
		return true;
	}

	// The store here never takes payment.
	public static void initiatePurchase (PurchasableItem purchasable)
	{
		if (onPurchaseFailed != null) onPurchaseFailed (purchasable);
	}

	public static void initiatePurchase (string purchasableId)
	{
		PurchasableItem item = Array.Find (AllPurchasableItems, i => i.Id == purchasableId);
		if (item == null) errors.Add (UnibillError.UNIBILLER_UNKNOWN_PRODUCT);
		else initiatePurchase (item);
	}
}
