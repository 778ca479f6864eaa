// Stand-in for the in-app billing plug-in: answers unpaid (every purchase ends as Cancel) and has nothing to resume; only a test's own AnswerPaidOnce call makes the next purchase answer Success, and Verify lets the server check the receipt it gave.
using System;

public class InAppPurchase
{
	public enum Result { Success, Restored, Resume, Cancel }

	public static readonly InAppPurchase instance = new InAppPurchase();

	public event Action<Result, string, string> onPurchased;
	public bool isResume;
	public bool isConsume;
	public int cntResume;
	string paidReceipt;
	readonly System.Collections.Generic.HashSet<string> issued = new System.Collections.Generic.HashSet<string>();

	public void Init(Action<Result, string, string> callback, string[] productIds)
	{
		onPurchased += callback;
	}

	public void Buy(string productId)
	{
		string receipt = paidReceipt;
		paidReceipt = null;
		if (receipt != null) issued.Add(receipt);
		if (onPurchased != null) onPurchased(receipt == null ? Result.Cancel : Result.Success, productId, receipt ?? "");
	}

	public void Consume(string id)
	{
	}

	public void CompleteResume()
	{
	}

	// the store's check of a receipt that the server is sent: true once for a receipt that a paid purchase gave
	public bool Verify(string receipt)
	{
		return issued.Remove(receipt);
	}

	public void AnswerPaidOnce(string receipt)
	{
		paidReceipt = receipt;
	}
}
