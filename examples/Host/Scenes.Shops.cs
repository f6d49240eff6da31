// The shop screens (J22-J24): the tabbed shop the main menu opens, the selections it loads by path, the rows of the
// wardrobe and JS+ lists and the action packs (the character model is the match's, Scenes.Match.cs). Only what the code looks up is built.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static partial class GameHost
{
	/// <summary>The shop root: ShopMenu and the PurchasingScript its selections buy through (their parent), one J$ counter.</summary>
	static void ShopMenuScreen(string rootName)
	{
		GameObject go = new GameObject(rootName);
		go.SetActive(false);
		PurchasingScript purchasing = Add<PurchasingScript>(go, p => p.cashMenu = JcashDisplayWithBuy(p));
		ShopMenu shop = BackKey(go.AddComponent<ShopMenu>(), "BackButtonPressed");
		Data(shop);
		shop.cashDisplayTextRef = purchasing.cashMenu.jAmount;
		shop.characterTab = UIButton(shop, "characterTab", go, "SelectShopMenu", "0");
		shop.wardrobeTab = UIButton(shop, "wardrobeTab", go, "SelectShopMenu", "1");
		new GameObject("lock").transform.parent = shop.wardrobeTab.transform;
		shop.stadiumTab = UIButton(shop, "stadiumTab", go, "SelectShopMenu", "2");
		shop.jsPlusTab = UIButton(shop, "jsPlusTab", go, "SelectShopMenu", "3");
		shop.ShopOption = new[] { shop.characterTab, shop.wardrobeTab, shop.stadiumTab, shop.jsPlusTab };
		Fill(shop);
		go.SetActive(true);
	}

	/// <summary>A list of rows (ScrollerScript): the row template with its image, text and buy/equip buttons sent to the menu.</summary>
	static ScrollerScript ShopScroller(Component menu, string name)
	{
		return Child<ScrollerScript>(menu, name, scroller =>
		{
			scroller.scrollBarMenu = Child<exSprite>(scroller, "ScrollBar", row =>
			{
				row.atlas = Atlas();
				Child<exSprite>(row, "ScrollBarImage");
				Child<exSpriteFont>(row, "ScrollBarFont");
				UIButton(row, "PurchaseBtn", menu.gameObject, "SelectToPurchase");
				UIButton(row, "EquipBarBtn", menu.gameObject, "EquipItem");
			});
			scroller.masking = Child<exSoftClip>(scroller, "masking");
		});
	}

	/// <summary>A category tab template: a button with the tabs' atlas.</summary>
	static GameObject ShopCategoryTab(Component menu)
	{
		ButtonEvent tab = UIButton(menu, "categoryObject", menu.gameObject, "SelectCategory");
		tab.GetComponent<exSprite>().atlas = Atlas();
		return tab.gameObject;
	}

	static void RegisterPrefabsShops()
	{
		RegisterShopActionPacks();
		EngineHost.RegisterResource("Prefabs/Shop/CharacterSelection", () =>
		{
			CharacterSelection selection = Prefab<CharacterSelection>("CharacterSelection", c =>
			{
				SelectCharacter select = c.gameObject.AddComponent<SelectCharacter>();
				select.charObject = UIButton(select, "charObject", c.gameObject, "SelectedCharacter").gameObject;
				Child<exSprite>(select.charObject.transform, "IndicatorImage");
				Child<exSprite>(select.charObject.transform, "CharacterImage");
				select.characterListAtlas = Atlas();
				Fill(select);
				c.selectCharacterScript = select;
				c.playerCostMenu1 = UIButton(c, "PlayerCostButton", c.gameObject, "SelectToPurchase", "player").gameObject;
				c.playerScrollSystemRef = Child<ScrollSystem>(c, "PlayerScrollSystem", scroll =>
				{
					scroll.scrollObj = Child<exSprite>(scroll, "scrollObj").gameObject;
					scroll.atlas = new[] { Atlas() };
					scroll.centerPointObj = Child<BoxCollider>(scroll, "centerPoint").gameObject;
				});
			}).GetComponent<CharacterSelection>();
			// The shop's selection has no opponent list and buys through the shop root's PurchasingScript (its parent).
			Object.DestroyImmediate(selection.computerScrollSystemRef.gameObject);
			Object.DestroyImmediate(selection.purchaseCharacterScript.gameObject);
			selection.computerScrollSystemRef = null;
			selection.purchaseCharacterScript = null;
			selection.playerFlagSpriteRef.atlas = selection.unlockCharacterFlag.atlas = ExhibitionFlags();
			return selection.gameObject;
		});
		EngineHost.RegisterResource("Prefabs/Shop/WardrobeSelection", () => Prefab<WardrobeMenu>("WardrobeSelection", menu =>
		{
			menu.scrollerScript = ShopScroller(menu, "scrollerScript");
			menu.categoryObject = ShopCategoryTab(menu);
		}));
		EngineHost.RegisterResource("Prefabs/Shop/StadiumSelection", () => Prefab<StadiumMenu>("StadiumSelection", menu =>
		{
			menu.scrollerScript = ShopScroller(menu, "scrollerScript");
			menu.catergoryList = new List<ButtonEvent> { UIButton(menu, "StadiumTab", menu.gameObject, "SelectCategory", "0"), UIButton(menu, "CourtTab", menu.gameObject, "SelectCategory", "1") };
		}));
		EngineHost.RegisterResource("Prefabs/Shop/JsPlusSelection", () => Prefab<JsPlusMenu>("JsPlusSelection", menu =>
		{
			menu.scrollerScriptDisplay = ShopScroller(menu, "scrollerScriptDisplay");
			menu.scrollerScriptStorage = ShopScroller(menu, "scrollerScriptStorage");
			menu.categoryObject = ShopCategoryTab(menu);
		}));
	}

	/// <summary>The action packs (ItemDatabase's ActionPack items, loaded by itemPrefabPath), their contents applied from the data as
	/// Unity loads them: ActionPack.json (each character's game-winning move) and ActionPackData.json (the trick clips of each).</summary>
	static void RegisterShopActionPacks()
	{
		using JsonDocument database = JsonDocument.Parse(File.ReadAllText(Path.Combine(DataFolder, "ItemDatabase.json")));
		JsonElement items = database.RootElement;
		foreach (JsonElement category in items.GetProperty("categoryList").EnumerateArray().Where(c => c.GetProperty("categoryItemType").GetString() == "ActionPack"))
			foreach (JsonElement item in category.GetProperty("itemList").EnumerateArray())
			{
				string path = item.GetProperty("itemPrefabPath").GetString();
				EngineHost.RegisterResource(path, () =>
				{
					ActionPack pack = ScriptableObject.CreateInstance<ActionPack>();
					pack.name = Path.GetFileName(path);
					Data(pack);
					pack.listOfActionPackData.ForEach(Data);
					return pack;
				});
			}
	}
}
