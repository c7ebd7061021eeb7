// Stand-in for the GSDKUnityLib.GSDK billing SDK of the TV channels (billing stand-in, not the real GSDK; it never charges anyone).
//
// It answers UNPAID: StartPayAsync opens a channel order (reported to the SetReturnCheckOrder callback, as a
// channel reports an order that may stay unfinished) and calls back with EPayResultStatus.FAILED for it;
// StartCheckOrderAsync calls back with ECheckOrderResultStatus.NOT_PAID.
// The one exception is GSDK.PaidForTests, a static switch meant for tests alone: no run, command, setting,
// environment variable, PlayerPrefs key, gift code or date sets it; only a test's own code assigns it.
// When it is true, StartPayAsync answers SUCCESS with a fresh order id and StartCheckOrderAsync answers SUCCESS
// echoing the order it was asked about.
//
// Callbacks are never run inside the call: they are delivered on the game's main thread by a hidden runner
// object ("[GSDK]") in its next Update (a callback is dropped if the runner is destroyed first, e.g. by Host.Reset()).
// GSDKChannelName comes from the environment variable GSDK_CHANNEL (read on every access); unset or empty gives
// "standin", which is in none of the game's channel lists.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using GSDKUnityLib.Pay;
using GSDKUnityLib.Pay.CheckOrder;

namespace GSDKUnityLib
{
	public class GSDK
	{
		// Test-only switch (see the file header). False in every run.
		public static bool PaidForTests;

		const string DefaultChannel = "standin";

		static readonly GSDK instance = new GSDK();

		GSDK() {
		}

		// Never null, whether or not Initialize was called.
		public static GSDK Instance {
			get { return instance; }
		}

		public string GSDKChannelName {
			get {
				string channel = Environment.GetEnvironmentVariable("GSDK_CHANNEL");
				return string.IsNullOrEmpty(channel) ? DefaultChannel : channel;
			}
		}

		public string PackageVersionName {
			get { return "1.0.0"; }
		}

		public bool IsInternalNetworkPlatform() {
			return false;
		}

		// The game calls Initialize(null); there is nothing to set up.
		public void Initialize(Action<bool> onInitialized) {
		}

		Action<string> returnCheckOrder;

		// Told the id of every order a payment opens, before the payment's result.
		public void SetReturnCheckOrder(Action<string> callback) {
			returnCheckOrder = callback;
		}

		public void StartPayAsync(PayInfo payInfo, Action<PayResultInfo> callback) {
			PayResultInfo result = new PayResultInfo();
			result.Status = PaidForTests ? EPayResultStatus.SUCCESS : EPayResultStatus.FAILED;
			result.OrderIDStr = NewOrderId();
			Action<string> report = returnCheckOrder;
			if (report != null) GSDKRunner.Post(delegate { report(result.OrderIDStr); });
			Debug.Log("[GSDK stand-in] pay " + payInfo.PropID + " -> " + result.Status + " order " + result.OrderIDStr);
			GSDKRunner.Post(delegate { callback(result); });
		}

		public void StartCheckOrderAsync(string orderId, Action<CheckOrderResultInfo> callback) {
			CheckOrderResultInfo result = new CheckOrderResultInfo();
			result.Order = orderId;
			result.Status = PaidForTests ? ECheckOrderResultStatus.SUCCESS : ECheckOrderResultStatus.NOT_PAID;
			Debug.Log("[GSDK stand-in] check order " + orderId + " -> " + result.Status);
			GSDKRunner.Post(delegate { callback(result); });
		}

		// "Currency" tells the game to show prices in yuan (fen / 100).
		public string GetExchangeName() {
			return "Currency";
		}

		// The price in the exchange unit: yuan for "Currency" (e.g. 500 fen -> "5").
		public string GetExchangePrice(int priceFen) {
			return (priceFen / 100m).ToString("0.##", CultureInfo.InvariantCulture);
		}

		static string NewOrderId() {
			return "standin-" + Guid.NewGuid().ToString("N");
		}
	}

	// Hidden object that runs SDK callbacks on the main thread, in its next Update.
	internal class GSDKRunner : MonoBehaviour
	{
		static GSDKRunner current;
		readonly List<Action> pending = new List<Action>();

		internal static void Post(Action action) {
			if (current == null) {
				GameObject go = new GameObject("[GSDK]");
				current = go.AddComponent<GSDKRunner>();
			}
			current.pending.Add(action);
		}

		void Update() {
			if (pending.Count == 0) return;
			Action[] batch = pending.ToArray();
			pending.Clear();
			foreach (Action action in batch) {
				try {
					action();
				} catch (Exception e) {
					Debug.LogError(e.ToString());
				}
			}
		}
	}
}
