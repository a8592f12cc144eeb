// Purchases through the billing stand-in (select moto, select road, the buy dialog), the order results, the info dialog.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PurchaseTests
{
	/// <summary>
	/// The newest doPay call recorded, or null if there is none.
	/// </summary>
	static string LastPay { get { return AndroidJavaObject.calls.LastOrDefault(c => c.StartsWith("doPay")); } }

	// Taps and runs only the frame of the tap: what shows before the phone answers.
	static void TapNow(string button)
	{
		// Value throws when the button is missing, which fails the test like an assert.
		Vector2 p = Commands.Find(button).Value;
		GUI.QueueEvent(EventType.MouseDown, p);
		GUI.QueueEvent(EventType.MouseUp, p);
		// Only this one frame runs, so the waiting text and the doPay call are seen before the
		// answer arrives.
		Engine.Frame();
	}

	static void BuyShowsWaitingPaysThenFails(string button, string pay)
	{
		TapNow(button);
		Assert.Contains(Language.buyWating, Game.Labels);
		Assert.Equal(pay, LastPay);
		// The answer to the payment comes during the settle run and shows the failure text.
		Commands.Run(Commands.settleSeconds);
		Assert.Contains(Language.buyFailed, Game.Labels);
		Game.Tap("btnOKStyle");
		Assert.DoesNotContain(Language.buyFailed, Game.Labels);
	}

	static void OfflineShowsNoNetworkAndPaysNothing(string button)
	{
		Game.Do("offline");
		// The call count before and after the tap shows that no call was made while offline.
		int calls = AndroidJavaObject.calls.Count;
		Game.Tap(button);
		Assert.Contains(Language.notNetwork, Game.Labels);
		Assert.Equal(calls, AndroidJavaObject.calls.Count);
		Game.Tap("btnOKStyle");
		Game.Do("online");
	}

	[Fact]
	public void ALockedMotoStartsItsPurchaseWhichTheStandInNeverPays()
	{
		Game.Start();
		Game.Tap("btnGoStyle");
		Game.Do("drag 900 300 500 300");
		MotoAttribute moto = StaticConfig.Moto[1];
		BuyShowsWaitingPaysThenFails("car_btn_buy_normal", string.Format("doPay(Buy_Moto, {0}, {1}{2}, {3}, {4})", Language.buyAppName, Language.buyItemMoto, moto.Name, moto.Price, moto.PayCode));
		// The failed purchase leaves only bit 0 set: only the first moto is unlocked.
		Assert.Equal(1, Config.motoLockStatus);
		OfflineShowsNoNetworkAndPaysNothing("car_btn_buy_normal");
	}

	[Fact]
	public void ALockedRoadAfterAnUnlockedOneAndAllRoadsStartTheirPurchases()
	{
		Game.Start();
		Game.Tap("btnGoStyle");
		Game.Tap("car_btn_choose_normal");
		Game.Do("tap 1084 266");
		RoadAttribute road = StaticConfig.Road[1];
		BuyShowsWaitingPaysThenFails("car_btn_buy_normal", string.Format("doPay(Buy_Road, {0}, {1}{2}, {3}, {4})", Language.buyAppName, Language.buyItemRoad, road.Name, road.Price, road.PayCode));
		OfflineShowsNoNetworkAndPaysNothing("car_btn_buy_normal");

		// road_btn_unlock opens the all-roads offer, whose label carries the formatted price.
		Game.Tap("road_btn_unlock");
		Assert.Contains(string.Format(Language.unlockAllRoadCondition, StaticConfig.RoadAll.FormattedPrice), Game.Labels);
		ProductAttribute all = StaticConfig.RoadAll;
		BuyShowsWaitingPaysThenFails("car_btn_buy_normal", string.Format("doPay(Buy_AllRoad, {0}, {1}, {2}, {3})", Language.buyAppName, Language.buyItemAllRoad, all.Price, all.PayCode));
		Assert.Equal(1, Config.roadLockStatus);
	}

	[Fact]
	public void WithNoMissileLeftTheBuyDialogOffersSixPropPacksAndItsCloseContinuesTheRace()
	{
		Game.Start();
		// The missile count is set to 0 before StartRace, whose restart keeps the prefs, so the
		// missile button opens the buy dialog instead of firing.
		PlayerPrefs.SetInt("missileCount", 0);
		Driver.StartRace(0);
		Driver.ToTheStart();
		Driver.Press("playBtnMissileStyle");
		// The buy dialog holds timeScale at 0, and closing it sets it back to 1.
		Assert.Equal(0f, Time.timeScale);
		// The dialog has one price button per prop pack, and each pack's price appears as a label.
		Assert.Equal(6, Game.Buttons.Count(b => b == "buy_btn_price"));
		foreach (PropAttribute prop in StaticConfig.Prop) Assert.Contains(prop.FormattedPrice, Game.Labels);
		Game.Tap("buy_btn_close");
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("buy_btn_price", Game.Buttons);

		Driver.Press("playBtnMissileStyle");
		PropAttribute pack = StaticConfig.Prop[0];
		BuyShowsWaitingPaysThenFails("buy_btn_price", string.Format("doPay(Buy_Props, {0}, {1}{2}, {3}, {4})", Language.buyAppName, Language.buyItemProp, pack.Name, pack.Price, pack.PayCode));
		Assert.Equal(1f, Time.timeScale);
		// The failed pack purchase adds no missile.
		Assert.Equal(0, PlayerPrefs.GetInt("missileCount"));

		Driver.Press("playBtnMissileStyle");
		OfflineShowsNoNetworkAndPaysNothing("buy_btn_price");
		Assert.Equal(1f, Time.timeScale);
	}

	/// <summary>
	/// Captures the console while Debug.print is on, so the log of the success handler is returned
	/// for the tests to search. The event argument is the product id and an order id joined by a
	/// bar.
	/// </summary>
	static string Succeed(ProductAttribute product)
	{
		StringWriter output = new StringWriter();
		TextWriter console = System.Console.Out;
		System.Console.SetOut(output);
		Debug.print = true;
		GameObject.Find("EventListener").GetComponent<EventListener>().PurchaseSuccessEvent(product.ProductId + "|order-" + product.ProductId);
		Debug.print = false;
		System.Console.SetOut(console);
		Commands.Run(Engine.frameTime);
		return output.ToString();
	}

	[Fact]
	public void APaidOrderUnlocksOrAddsSavesShowsItsNameAndIsRecorded()
	{
		Game.Start();
		Assert.Contains("order-" + StaticConfig.Moto[2].ProductId, Succeed(StaticConfig.Moto[2]));
		// Each moto has its own bit: moto 2 adds 1 << 2 = 4 to the first moto's 1, giving 5, and
		// the same value is saved.
		Assert.Equal(1 | 4, Config.motoLockStatus);
		Assert.Equal(5, PlayerPrefs.GetInt("motoLockStatus"));
		Assert.Contains(string.Format(Language.buyMotoScuess, StaticConfig.Moto[2].Name), Game.Labels);

		// Bought while select road shows them: the road's description loses its unlock sentence.
		Game.Tap("btnOKStyle");
		Game.Tap("btnGoStyle");
		Game.Tap("car_btn_choose_normal");
		Game.Do("tap 1084 266");
		Assert.Contains("Road_1", Succeed(StaticConfig.Road[1]));
		// Road 1 adds bit 2 to road 0's bit 1, giving 3.
		Assert.Equal(1 | 2, PlayerPrefs.GetInt("roadLockStatus"));
		Assert.Contains(string.Format(Language.buyRoadScuess, StaticConfig.Road[1].Name), Game.Labels);
		Assert.Contains(StaticConfig.Road[1].Description.Split('\n')[0], Game.Labels);

		Game.Tap("btnOKStyle");
		Game.Do("tap 1084 266");
		Assert.Contains("Road_88", Succeed(StaticConfig.RoadAll));
		// All roads set every bit: with 3 roads that is (1 << 3) - 1 = 7.
		Assert.Equal((1 << StaticConfig.roadCount) - 1, PlayerPrefs.GetInt("roadLockStatus"));
		Assert.Contains(Language.buyAllRoadScuess, Game.Labels);
		Assert.Contains(StaticConfig.Road[2].Description.Split('\n')[0], Game.Labels);

		Assert.Contains("Props_5", Succeed(StaticConfig.Prop[4]));
		// The pack adds its NitrogenCount to the starting 3, leaves missiles unchanged, and
		// Config's static count matches the saved one.
		Assert.Equal(3 + StaticConfig.Prop[4].NitrogenCount, PlayerPrefs.GetInt("nitrogenCount"));
		Assert.Equal(3, PlayerPrefs.GetInt("missileCount"));
		Assert.Equal(PlayerPrefs.GetInt("nitrogenCount"), Config.nitrogenCount);
		Assert.Contains(string.Format(Language.buyPropScuess, StaticConfig.Prop[4].Name), Game.Labels);

		// A product whose id the game does not know: the handler logs it, changes no lock bits,
		// and shows no dialog.
		ProductAttribute unknown = new ProductAttribute(ProductClass.Moto, 5, new System.Xml.Linq.XElement("Moto",
			new System.Xml.Linq.XAttribute("productId", "com.example.unknown"), new System.Xml.Linq.XAttribute("payCode", "0"), new System.Xml.Linq.XAttribute("price", "0"),
			new System.Xml.Linq.XAttribute("name", "?"), new System.Xml.Linq.XAttribute("name_en", "?")));
		Game.Tap("btnOKStyle");
		Assert.Contains("Unknown ProductId: com.example.unknown", Succeed(unknown));
		Assert.Equal(5, PlayerPrefs.GetInt("motoLockStatus"));
		Assert.DoesNotContain("btnOKStyle", Game.Buttons);
	}

	[Fact]
	public void AFailedOrderShowsItsTextACancelHidesTheInfoAndBothOkAndEscapeContinue()
	{
		Game.Start();
		Driver.StartRace(0);
		Driver.ToTheStart();
		EventListener listener = GameObject.Find("EventListener").GetComponent<EventListener>();
		// A failure with text shows that text, and a failure with empty text falls back to
		// buyFailed.
		listener.PurchaseFailedEvent("Card declined");
		Commands.Run(Engine.frameTime);
		Assert.Contains("Card declined", Game.Labels);
		listener.PurchaseFailedEvent(string.Empty);
		Commands.Run(Engine.frameTime);
		Assert.Contains(Language.buyFailed, Game.Labels);

		// Escape closes the info dialog without opening the pause menu.
		Game.Do("key escape");
		Assert.DoesNotContain(Language.buyFailed, Game.Labels);
		Assert.DoesNotContain("pause_btn_jixu_normal", Game.Buttons);

		Driver.Press("playBtnPauseStyle");
		// Each time the race is paused and the info dialog then closes, whether by a cancel event
		// or by btnOKStyle, the game resumes at timeScale 1.
		GUIShowInfo.Show(Language.buyWating, false);
		listener.PurchaseCanceledEvent(string.Empty);
		Commands.Run(Engine.frameTime);
		Assert.DoesNotContain(Language.buyWating, Game.Labels);
		Assert.Equal(1f, Time.timeScale);

		Driver.Press("playBtnPauseStyle");
		GUIShowInfo.Show(Language.notNetwork, true);
		Commands.Run(Engine.frameTime);
		Game.Tap("btnOKStyle");
		Assert.DoesNotContain(Language.notNetwork, Game.Labels);
		Assert.Equal(1f, Time.timeScale);
	}
}
