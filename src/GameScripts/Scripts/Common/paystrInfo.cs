namespace Devildom {
	//A paid order waiting for the order check (补单): kept in CheckOrderClass.paystrList and saved as "check_order_json".
	//A struct: CheckOrderClass replaces list entries (RemoveAt/Insert) instead of changing them in place.
	public struct paystrInfo {
		public string orderid;
		public string propid;
		public int count;//failed checks so far
		public bool hasSendMessage;//a check is under way
	}
}
