// Stands in for Ultimate Mobile (Stan's Assets): a plain stand-in written for this project; billing answers unpaid, game services only record.
using System;
using System.Collections.Generic;

public class SA_Singleton<T> where T : class, new() {
	static T inst;
	public static T instance { get { return inst ?? (inst = new T()); } }
	public static void ResetInstance() { inst = null; }
}

public enum UM_ConnectionState { UNDEFINED, CONNECTING, CONNECTED, DISCONNECTED }

public class UM_InAppProduct {
	public string id;
	public string LocalizedPrice;
}

public class UM_PurchaseResult {
	public bool isSuccess;
	public UM_InAppProduct product;
}

public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager> {
	public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;
	readonly List<string> paid = new List<string>();
	public static void MarkPaidForTest(string id) { instance.paid.Add(id); }
	public void Init() { }
	/// <summary>
	/// Always null in this stub; the real manager returns the product set up under that id.
	/// </summary>
	public UM_InAppProduct GetProductById(string id) { return null; }
	public bool IsProductPurchased(string id) { return paid.Contains(id); }
	public void Purchase(string id) { Finish(id, paid.Contains(id)); }
	public void RestorePurchases() {
		if (paid.Count == 0) Finish("", false);
		foreach (string id in paid.ToArray()) Finish(id, true);
	}
	static void Finish(string id, bool success) {
		if (OnPurchaseFlowFinishedAction != null) OnPurchaseFlowFinishedAction(new UM_PurchaseResult { isSuccess = success, product = new UM_InAppProduct { id = id } });
	}
}

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager> {
	public UM_ConnectionState ConnectionSate { get; private set; }
	public Dictionary<string, long> Scores = new Dictionary<string, long>();
	public List<string> ShownLeaderBoards = new List<string>();
	public void Connect() { ConnectionSate = UM_ConnectionState.CONNECTED; }
	public void SubmitScore(string leaderBoardId, long score) { Scores[leaderBoardId] = score; }
	public void ShowLeaderBoardUI(string leaderBoardId) { ShownLeaderBoards.Add(leaderBoardId); }
}

public static class UM_ShareUtility {
	public static List<string> Shared = new List<string>();
	public static void ShareMedia(string caption, string message) { Shared.Add(caption + ": " + message); }
}
