// J25-J26: real-money purchases. The billing stand-ins answer unpaid; only a test's own TestMarkPaid lets a product be paid.
using System.Linq;
using UnityEngine;
using Xunit;

public class PurchaseTests
{
	/// <summary>
	/// Constants so they can be used as InlineData arguments; DEFAULT is the Google Play build.
	/// </summary>
	const SetupManager.PlatformType Google = SetupManager.PlatformType.DEFAULT, Samsung = SetupManager.PlatformType.SAMSUNG_STORE;

	/// <summary>Starts the game on a build (first launch, english) and opens the shop from the main menu.</summary>
	internal static GameObject ToShop(SetupManager.PlatformType platform = Google, System.Action atBoot = null)
	{
		// Silences the game's log output for the test run.
		Debug.HostEcho = false;
		GameHost.Boot(null, platform);
		// Runs after Boot but before the language is chosen, letting a caller change state early
		// in the start.
		atBoot?.Invoke();
		Assert.True(GameHost.RunUntil(() => GameHost.WaitingLanguageMenu() != null));
		GameHost.WaitingLanguageMenu().SendMessage("SetSelectLanguage", "english");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.MAINMENU));
		GameHost.Press(GameObject.Find(SceneController.Instance.mainMenuSceneName), "SelectShop");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.SHOPLIST));
		// Both logs are cleared after reaching the shop, so later assertions only see alerts and
		// analytics events this test caused.
		EtceteraAndroid.Alerts.Clear();
		FlurryAnalytics.Events.Clear();
		return GameObject.Find(SceneController.Instance.shopListSceneName);
	}

	/// <summary>The store id of the game's first product of the category (its in-app data).</summary>
	static string Product(int category)
	{
		// Takes index 0 of the category's list, so it throws if the category has no products.
		return InAppPurchaseManager.Instance.GetComponent<InAppItemDatabase>().GetInAppItemDataListByCategory(category)[0].InAppId;
	}

	static void Pay(SetupManager.PlatformType platform, string sku)
	{
		// A product is paid only through the billing class of the platform the game was booted on.
		if (platform == Samsung) SamsungIAP.TestMarkPaid(sku);
		else GoogleIAB.TestMarkPaid(sku);
	}

	/// <summary>
	/// Reads the sprite-font text of a named direct child of a row.
	/// </summary>
	static string Text(GameObject row, string child) { return row.transform.FindChild(child).GetComponent<exSpriteFont>().text; }

	[Theory]
	[InlineData(Google, "Purchase failed. Please try again later.")]
	[InlineData(Samsung, "In app purchase cancelled.")]
	public void JsCoinPackIsCreditedOnlyWhenPaid(SetupManager.PlatformType platform, string unpaidMessage)
	{
		ToShop(platform);
		string pack = Product(1);
		JcashScript counter = GameObject.Find("JcashDisplayWithBuy").GetComponent<JcashScript>();
		GameHost.Press(counter.GetComponentInChildren<BuyJSCoinButtonScript>().gameObject, "DisplayBuyJSCoinMenu");
		EngineHost.Frames(2);
		BuyJSCoinMenu menu = BuyJSCoinMenu.Instance;
		// The first row sells 3000 J$; the five rows list their prices in order.
		Assert.Equal("J$ 3000", Text(menu.purchaseButtonList[0], "Description"));
		Assert.Equal(new[] { "$ 0.99", "$ 1.99", "$ 4.99", "$ 9.99", "$ 19.99" }, menu.purchaseButtonList.Select(row => Text(row, "Cost")));

		// The analytics check below records "$ 0.99", so the "1" parameter buys the first row, the
		// 3000 pack.
		GameHost.Press(menu.gameObject, "PurchaseJSCoin", "1");
		EngineHost.Frames(2);
		Assert.Equal(unpaidMessage, EtceteraAndroid.Alerts.Last().message);
		// An unpaid purchase leaves the starting 5000 J$ untouched.
		Assert.Equal(5000, PlayerPrefs.GetInt("PlayerCash"));

		// Paid twice: the pack is consumed after the first, so the store sells it again.
		Pay(platform, pack);
		// Sixty frames after each press give the purchase time to complete before the next.
		for (int i = 0; i < 2; i++) { GameHost.Press(menu.gameObject, "PurchaseJSCoin", "1"); EngineHost.Frames(60); }
		// 5000 plus two packs of 3000 gives 11000; the pack being sold a second time shows it was
		// consumed after the first.
		Assert.Equal(11000, PlayerPrefs.GetInt("PlayerCash"));
		Assert.Equal("11000", counter.jAmount.text);
		Assert.Contains(FlurryAnalytics.Events, e => e.eventName == "In-App Purchase" && e.parameters["Item"] == "$ 0.99");
		// The achievement save data must contain this entry after a paid purchase.
		Assert.Contains("CH_005,1,1,0", PlayerPrefs.GetString("AchievementSavedData"));
		// The preloader must be hidden again once the purchases are done.
		Assert.False(menu.PreloaderObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData(Google)]
	[InlineData(Samsung)]
	public void RealMoneyCharacterIsUnlockedOnlyWhenPaid(SetupManager.PlatformType platform)
	{
		CharacterSelection selection = ToShop(platform).GetComponentInChildren<CharacterSelection>();
		string character = Product(InAppItemData.CategoryType.CHARACTER);
		GameHost.Press(ShopTests.Thumbnail(selection, 7));
		EngineHost.Frames(10);
		ButtonEvent price = selection.playerCostMenu1.GetComponent<ButtonEvent>();
		// The shop's price button shows the price with a USD prefix.
		Assert.Equal("USD 0.99", price.displayTextUp);
		GameHost.Press(price);
		EngineHost.Frames(2);
		BuyCharacterMenu menu = BuyCharacterMenu.Instance;
		Assert.Equal("Unlock Ong Ewe Hock", menu.purchaseButtonList[0].descriptionFont.text);

		GameHost.Press(menu.gameObject, "PurchaseCharacter", "1");
		EngineHost.Frames(2);
		// Unpaid, the unlocked list keeps only the two starting characters and the name stays
		// hidden.
		Assert.Equal("1|2", PlayerPrefs.GetString("UnlockedCharacterIDs"));
		Assert.Equal("- Locked -", selection.playerNameFontRef.text);

		Pay(platform, character);
		GameHost.Press(menu.gameObject, "PurchaseCharacter", "1");
		EngineHost.Frames(2);
		// A paid purchase appends id 32 to the pipe-separated unlocked list.
		Assert.Equal("1|2|32", PlayerPrefs.GetString("UnlockedCharacterIDs"));
		Assert.Equal("Ong Ewe Hock", selection.playerNameFontRef.text);
		// Unity's == treats a destroyed object as null, so this checks the buy menu was destroyed
		// after success.
		Assert.True(menu == null);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RealMoneyCharacterOnTheExhibitionScreenStaysLockedUnpaidAndItsMenuCloses()
	{
		// The exhibition's character selection opens the same buy menu as the shop.
		CharacterSelection selection = ExhibitionTests.To(SceneController.GameMode.EXHIBITION_CHARACTER).GetComponentInChildren<CharacterSelection>();
		GameHost.Press(ShopTests.Thumbnail(selection, 7));
		EngineHost.Frames(10);
		GameHost.Press(selection.playerCostMenu1.GetComponent<ButtonEvent>());
		EngineHost.Frames(2);
		BuyCharacterMenu menu = BuyCharacterMenu.Instance;
		// Here the cost font shows "$ 0.99", unlike the "USD 0.99" on the shop's price button.
		Assert.Equal(new[] { "Unlock Ong Ewe Hock", "$ 0.99" }, new[] { menu.purchaseButtonList[0].descriptionFont.text, menu.purchaseButtonList[0].costFont.text });

		GameHost.Press(menu.gameObject, "PurchaseCharacter", "1");
		EngineHost.Frames(2);
		// The game booted on the default platform, so the unpaid alert is the Google one.
		Assert.Equal("Purchase failed. Please try again later.", EtceteraAndroid.Alerts.Last().message);
		Assert.Equal("1|2", PlayerPrefs.GetString("UnlockedCharacterIDs"));
		Assert.Equal("- Locked -", selection.playerNameFontRef.text);
		GameHost.Press(menu.gameObject, "CloseBuyCharacter");
		EngineHost.Frames(1);
		// Unity destroys objects at the end of a frame, hence the one frame before checking.
		Assert.True(menu == null);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RestoreUnlocksOnlyTheCharacterTheStoreReportsOwned()
	{
		GameObject shop = ToShop();
		string character = Product(InAppItemData.CategoryType.CHARACTER);
		// A restore takes these two messages in turn.
		GameHost.Press(shop, "ClickOnRestoreButton");
		GameHost.Press(shop, "RestoreInAppPurchases");
		EngineHost.Frames(2);
		// With nothing owned at the store, the restore reports failure and unlocks nothing.
		Assert.Equal("Restore failed.", EtceteraAndroid.Alerts.Last().message);
		Assert.Equal("1|2", PlayerPrefs.GetString("UnlockedCharacterIDs"));

		// Bought on an earlier install: the store owns it, this install never unlocked it.
		GoogleIAB.TestMarkPaid(character);
		// The purchase goes straight to GoogleIAB instead of through a buy menu.
		GoogleIAB.purchaseProduct(character);
		EngineHost.Frames(2);
		GameHost.Press(shop, "ClickOnRestoreButton");
		GameHost.Press(shop, "RestoreInAppPurchases");
		EngineHost.Frames(2);
		Assert.Equal("Restore In app successfully. Thank you!", EtceteraAndroid.Alerts.Last().message);
		// Restore adds only id 32, the product the store marked paid.
		Assert.Equal("1|2|32", PlayerPrefs.GetString("UnlockedCharacterIDs"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
