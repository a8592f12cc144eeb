// Stand-in for the maker's plug-in RecordBuyToHZ: the real one posted each paid order to the maker's order server.
// Here the order is only printed; no network.
using UnityEngine;

public class RecordBuyToHZ
{
	public static void RecordOrder(string orderId, string cashAmount, string itemType)
	{
		Debug.Log(string.Format("RecordBuyToHZ: order {0}, amount {1}, item {2}", orderId, cashAmount, itemType));
	}
}
