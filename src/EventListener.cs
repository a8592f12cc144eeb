/*
 * Receives purchase results as string messages. On success, the info string is split on '|' into a
 * product id and an order id. The matching product either unlocks a moto or roads in the lock
 * bitmasks, or adds missile and nitrogen counts; each change is saved through GameDataSys and
 * shown to the player. After flushing, the order is recorded with an item label and the configured
 * price. A failure shows the given message or a default one, and a cancel hides the info box and
 * resumes the game.
 */
using UnityEngine;

public class EventListener : MonoBehaviour
{
	public void PurchaseSuccessEvent(string info)
	{
		
		if (string.IsNullOrEmpty(info))
		{
			// Buy failed.
			GUIShowInfo.Show(Language.buyFailed, true);
			return;
		}
		
		string[] list = info.Split('|');
		
		string productId = list[0];
		// Expects at least two '|'-separated fields.
		string consumeableOrderId = list[1];
		
		ProductAttribute product = StaticConfig.GetProduct(productId);
		
		if (product == null)
		{
			Debug.Log("Unknown ProductId: " + productId);
			
			return;
		}
		
		switch (product.ProductClass)
		{
		case ProductClass.Moto:
			{
				// Each moto owns one bit, and the index is masked to 0–31 so the shift stays
				// within an int; for example, index 3 ORs in 8.
				Config.motoLockStatus |= 1 << (product.Index & 0x1f);
				GameDataSys.SetInt(GameDataKey.motoLockStatus.ToString(), Config.motoLockStatus);
				
				GUIShowInfo.Show(string.Format(Language.buyMotoScuess, product.Name), true);
				
				break;
			}
			
		case ProductClass.Road:
		case ProductClass.RoadOne:
			{
				Config.roadLockStatus |= 1 << (product.Index & 0x1f);
				GUIShowInfo.Show(string.Format(Language.buyRoadScuess, product.Name), true);
				GameDataSys.SetInt(GameDataKey.roadLockStatus.ToString(), Config.roadLockStatus);
				GUISelectRoad.UnlockedRoad();
				
				break;
			}
			
		case ProductClass.RoadAll:
			{
				// Sets one bit per road; for example, 4 roads OR the mask 15 into the existing
				// status.
				for (int index = 0; index < StaticConfig.roadCount; index++)
				{
					Config.roadLockStatus |= 1 << (index & 0x1f);
				}
				
				GameDataSys.SetInt(GameDataKey.roadLockStatus.ToString(), Config.roadLockStatus);
				
				GUIShowInfo.Show(Language.buyAllRoadScuess, true);
				GUISelectRoad.UnlockedRoad();
				
				break;
			}
			
		case ProductClass.Prop:
			{
				int missileCount = StaticConfig.Prop[product.Index].MissileCount;
				int nitrogenCount = StaticConfig.Prop[product.Index].NitrogenCount;
				
				// Counts are re-read from saved data rather than from Config, then written back to
				// both.
				int count = GameDataSys.GetInt(GameDataKey.missileCount.ToString(), 0);
				count += missileCount;
				Config.missileCount = count;
				GameDataSys.SetInt(GameDataKey.missileCount.ToString(), count);
				
				count = GameDataSys.GetInt(GameDataKey.nitrogenCount.ToString(), 0);
				count += nitrogenCount;
				Config.nitrogenCount = count;
				GameDataSys.SetInt(GameDataKey.nitrogenCount.ToString(), count);
				
				GUIShowInfo.Show(string.Format(Language.buyPropScuess, product.Name), true);
				
				break;
			}
		}
		
		GameDataSys.Flush();
		
		// 记录现金流水.
		string item_type = string.Empty;//商品类型
		string cash_amount = "0";//现金金额.
		
		switch (product.ProductClass)
		{
		case ProductClass.Moto:
			item_type = "Moto_" + product.Index.ToString();
			cash_amount = StaticConfig.Moto[product.Index].Price;
			break;
			
		case ProductClass.Road:
		case ProductClass.RoadOne:
			item_type = "Road_" + product.Index.ToString();
			cash_amount = StaticConfig.Road[product.Index].Price;
			break;
			
		case ProductClass.RoadAll:
			item_type = "Road_88";
			cash_amount = StaticConfig.RoadAll.Price;
			break;
			
		case ProductClass.Prop:
			// Prop labels count from 1, so index 0 becomes Props_1.
			item_type = "Props_" + (product.Index + 1).ToString();
			cash_amount = StaticConfig.Prop[product.Index].Price;
			break;
		}
		
		RecordBuyToHZ.RecordOrder(consumeableOrderId, cash_amount, item_type);
	}
	
	public void PurchaseFailedEvent(string info)
	{
		if (!string.IsNullOrEmpty(info))
		{
		    GUIShowInfo.Show(info, true);
		}
		else
		{
		    GUIShowInfo.Show(Language.buyFailed, true);
		}
	}
	
	public void PurchaseCanceledEvent(string info)
	{
		// A cancel shows no message and simply resumes play.
		GUIShowInfo.Hide();
		
		// Continue.
	    GUIMainPage.GameContinue();
	}
}
