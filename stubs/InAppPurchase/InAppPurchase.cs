// Stand-in for the in-app billing plug-in: answers unpaid (every purchase ends as Cancel) and has nothing to resume; only a test's own AnswerPaidOnce call makes the next purchase answer Success.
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

	public void Init(Action<Result, string, string> callback, string[] productIds)
	{
		onPurchased += callback;
	}

	public void Buy(string productId)
	{
		string receipt = paidReceipt;
		paidReceipt = null;
		if (onPurchased != null) onPurchased(receipt == null ? Result.Cancel : Result.Success, productId, receipt ?? "");
	}

	public void Consume(string id)
	{
	}

	public void CompleteResume()
	{
	}

	public void AnswerPaidOnce(string receipt)
	{
		paidReceipt = receipt;
	}
}
