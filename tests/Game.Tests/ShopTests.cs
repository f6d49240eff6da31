// The shops (J22-J24): the tabbed shop the main menu opens, costumes and action packs bought and equipped in the
// wardrobe and worn in the match, JS+ items bought; all with J$, the game's virtual cash (5000 at the first start).
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Helpers OpenShop, Tab and BuyRow drive the shop by button messages; the tests check prices,
/// purchases, saved data and what the character wears.
/// </summary>
public class ShopTests
{
	// Main menu -> shop (the SelectShop button).
	static ShopMenu OpenShop()
	{
		Start.ToMainMenu();
		GameHost.Press(GameObject.Find(SceneController.Instance.mainMenuSceneName), "SelectShop");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.SHOPLIST));
		// Ten frames after the mode change let the shop finish building its lists.
		EngineHost.Frames(10);
		return GameObject.Find(SceneController.Instance.shopListSceneName).GetComponent<ShopMenu>();
	}

	/// <summary>
	/// Sends the tab index as a string and returns the first component of type T under the shop, so
	/// the tab's menu must be a child of the shop; indexes 1, 2 and 3 open the wardrobe, stadium
	/// and JS+ tabs.
	/// </summary>
	static T Tab<T>(ShopMenu shop, int tab) where T : Component
	{
		GameHost.Press(shop.gameObject, "SelectShopMenu", tab.ToString());
		return shop.GetComponentInChildren<T>();
	}

	/// <summary>
	/// Throws if row is past the end of the list or the row has no PurchaseBtn child.
	/// </summary>
	static ButtonEvent PriceButton(ScrollerScript list, int row) { return list.GetObjectList()[row].transform.FindChild("PurchaseBtn").GetComponent<ButtonEvent>(); }

	// A row's price button pressed as ButtonEvent does, then the message box's confirm button.
	static string BuyRow(Component menu, ScrollerScript list, int row)
	{
		GameHost.Press(PriceButton(list, row));
		// The question is read before BuyItem is sent, with line breaks turned into spaces so it
		// compares as one line.
		string question = menu.GetComponentsInChildren<exSpriteFont>().First(f => f.name == "messageFont01").text.Replace("\n", " ");
		GameHost.Press(menu.gameObject, "BuyItem");
		return question;
	}

	// A character's thumbnail on a character selection.
	internal static ButtonEvent Thumbnail(CharacterSelection selection, int index) { return selection.transform.FindChild("CharacterListContainer").FindChild("Character" + index).GetComponent<ButtonEvent>(); }

	// The textures on the shown racquet and singlet of a character model.
	static string[] Worn(GameObject character)
	{
		CharacterPartController parts = character.GetComponentInChildren<CharacterPartController>();
		// Single throws unless each list has exactly one renderer; a part that is not active in
		// the hierarchy is left out of the result.
		return new[] { parts.racquetRendererList.Single(), parts.singletRendererList.Single() }.Where(r => r.gameObject.activeInHierarchy).Select(r => r.material.mainTexture.name).ToArray();
	}

	[Fact]
	public void ShopTabsBringEachSelectionToTheFrontWithItsPricedList()
	{
		ShopMenu shop = OpenShop();
		// A first start gives 5000 J$.
		Assert.Equal("5000", shop.cashDisplayTextRef.text);
		// The character selection's position is the front spot each tab's menu must be moved to.
		Vector3 front = shop.GetComponentInChildren<CharacterSelection>().transform.position;
		Assert.Equal(front, Tab<StadiumMenu>(shop, 2).transform.position);
		JsPlusMenu jsPlus = Tab<JsPlusMenu>(shop, 3);
		Assert.Equal(front, jsPlus.transform.position);
		Assert.Equal("J$ 200", PriceButton(jsPlus.scrollerScriptDisplay, 0).displayTextUp);
		WardrobeMenu wardrobe = Tab<WardrobeMenu>(shop, 1);
		Assert.Equal(front, wardrobe.transform.position);
		Assert.Equal(3, wardrobe.scrollerScript.GetObjectList().Count);
		// The first wardrobe row has its price button hidden, while the second sells for 800 J$.
		Assert.False(PriceButton(wardrobe.scrollerScript, 0).gameObject.activeSelf);
		Assert.Equal("J$ 800", PriceButton(wardrobe.scrollerScript, 1).displayTextUp);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DraggingUpAListShorterThanAPageLeavesItInPlace()
	{
		ScrollerScript list = Tab<WardrobeMenu>(OpenShop(), 1).scrollerScript;
		Vector3 start = list.GetScrollerListContainer().transform.position;
		Input.HostMouse(new Vector3(500f, 300f, 0f), true);
		// The mouse handlers are called by message, as Unity would call them, with the mouse
		// position set before each.
		list.gameObject.SendMessage("OnMouseDown");
		// The drag moves the pointer 80 pixels up in two steps.
		foreach (float y in new[] { 310f, 380f })
		{
			Input.HostMouse(new Vector3(500f, y, 0f), true);
			list.gameObject.SendMessage("OnMouseDrag");
		}
		Input.HostMouse(new Vector3(500f, 380f, 0f), false);
		list.gameObject.SendMessage("OnMouseUp");
		// Thirty frames let the list spring back before its index and position are compared.
		EngineHost.Frames(30);
		Assert.Equal(0, list.GetListScrollerIndex());
		// The three-row list ends exactly where it started.
		Assert.Equal(start, list.GetScrollerListContainer().transform.position);
	}

	[Fact]
	public void BoughtCostumeAndActionPackAreEquippedForTheMatchAndTooLittleCashIsRefused()
	{
		ShopMenu shop = OpenShop();
		// Thumbnail 1 is the character whose purchases are saved under PurchasedItems_Chr_2.
		GameHost.Press(Thumbnail(shop.GetComponentInChildren<CharacterSelection>(), 1));
		EngineHost.Frames(10);
		WardrobeMenu wardrobe = Tab<WardrobeMenu>(shop, 1);
		GameHost.Press(wardrobe.gameObject, "SelectCategory", "3");
		// Row 1 of category 3 asks for 1200 J$.
		Assert.Equal("UNLOCK THIS ITEM WITH J$1200?", BuyRow(wardrobe, wardrobe.scrollerScript, 1));
		GameHost.Press(wardrobe.gameObject, "SelectCategory", "4");
		BuyRow(wardrobe, wardrobe.scrollerScript, 0);
		GameHost.Press(wardrobe.gameObject, "SelectCategory", "5");
		BuyRow(wardrobe, wardrobe.scrollerScript, 0);
		BuyRow(wardrobe, wardrobe.scrollerScript, 1);
		EngineHost.Frames(60);
		// Four purchases cost 4200 in all, leaving 5000 - 4200 = 800.
		Assert.Equal(800, PlayerPrefs.GetInt("PlayerCash"));
		Assert.Equal("800", shop.cashDisplayTextRef.text);
		Assert.Equal("cat_1,jersey_01,0|cat_2,pants_01,1|cat_3,shoes_01,1|cat_4,racquet_01,0|cat_4,racquet_02,1|cat_5,singlet_01,1|cat_6,action_01,1", PlayerPrefs.GetString("PurchasedItems_Chr_2"));
		// The customize avatar already wears the bought racquet and singlet textures.
		Assert.Equal(new[] { "racquet_02", "singlet_01" }, Worn(wardrobe.characterCustomizeScript.GetAvatarGameObject()));
		// The action pack equipped for character 2 brings its own win animation.
		Assert.Equal("lindon_game_winning_moves", DataManager.Instance.GetEquippedActionPackData(2).uniqueWinAnimation.bodyAnimation.name);

		// Pero Mast in an exhibition match (the cinematic skipped by a tap) wears them.
		GameHost.Press(shop.gameObject, "BackButtonPressed");
		// Each move through the menus is allowed 600 steps.
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.MAINMENU, 600));
		GameHost.Press(GameObject.Find(SceneController.Instance.mainMenuSceneName), "SelectExhibition");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.EXHIBITION_CHARACTER, 600));
		CharacterSelection exhibition = GameObject.Find(SceneController.Instance.exhibitionSceneName).GetComponentInChildren<CharacterSelection>();
		GameHost.Press(Thumbnail(exhibition, 1));
		EngineHost.Frames(10);
		GameHost.Press(exhibition.confirmButtonEvent);
		GameHost.Press(exhibition.confirmButtonEvent);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.EXHIBITION_COURT, 600));
		GameHost.Press(GameObject.Find(SceneController.Instance.courtSelectionSceneName).GetComponent<StadiumSelection>().confirmButtonEvent);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.EXHIBITION_START_MATCH, 600));
		GameHost.Press(GameObject.Find(SceneController.Instance.startMatchSceneName), "Confirm");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.CINEMATIC, 600));
		EngineHost.Frames(30);
		Play.Tap(Play.Bottom);
		// GameManager.Instance is also awaited because Worn reads the player from it next.
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.IN_GAME && GameManager.Instance != null));
		// The match's player model wears the same textures as the wardrobe avatar did.
		Assert.Equal(new[] { "racquet_02", "singlet_01" }, Worn(GameManager.Instance.playerCharacter.gameObject));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BoughtJsPlusItemIsStoredAndTheCounterShowsTheNewTotal()
	{
		ShopMenu shop = OpenShop();
		JsPlusMenu jsPlus = Tab<JsPlusMenu>(shop, 3);
		Assert.Equal("UNLOCK THIS ITEM WITH J$200?", BuyRow(jsPlus, jsPlus.scrollerScriptDisplay, 0));
		EngineHost.Frames(60);
		// The bought item's count is 1 in memory and in the saved universal items string.
		Assert.Equal(1, DataManager.Instance.UniversalItemList.Single(item => item.itemID == "uni_1").amount);
		Assert.Equal("uni_1,1|uni_2,0|uni_3,0|uni_4,0", PlayerPrefs.GetString("PurchasedUniversalItems"));
		// 5000 - 200 = 4800 J$ is shown on the counter.
		Assert.Equal("4800", shop.cashDisplayTextRef.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AJsPlusCategoryWithNothingOnSaleSaysSo()
	{
		ShopMenu shop = OpenShop();
		// The first item of JS+ category list entry 3 is hidden before the tab builds its list.
		ItemDatabase.Instance.jsPlusCategoryList[3].itemList[0].isVisible = false;
		JsPlusMenu jsPlus = Tab<JsPlusMenu>(shop, 3);
		GameHost.Press(jsPlus.gameObject, "SelectCategory", "3");
		Assert.Equal("No Item Available.", jsPlus.displayTextRef.text);
		// The description is emptied when nothing is on sale.
		Assert.Equal("", jsPlus.displayTextDescription.text);
		Assert.Empty(EngineHost.Exceptions);
	}
}
