// The exhibition screens (J9-J11): character selection, stadium and court selection, start match. Each builder
// creates the root with the screen's components and the children and inspector references their code looks up.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class GameHost
{
	static void RegisterPrefabsExhibition()
	{
		// The character carousel CharacterSelection instantiates (CharacterSelection.playerScrollSystemPath).
		EngineHost.RegisterResource("Prefabs/Selection/PlayerScrollSystem", () => Prefab<ScrollSystem>("PlayerScrollSystem", s =>
		{
			s.scrollObj = Child<exSprite>(s, "ScrollObject").gameObject;
			s.centerPointObj = Child<BoxCollider>(s, "CenterPoint", box => box.size = new Vector3(1024f, 400f, 10f)).gameObject;
		}));
	}

	// Scene_Exhibition: the character selection, with a price button and the J$ counter with its buy buttons.
	static void ExhibitionCharacterScreen()
	{
		BackKey(CharacterScreen(Names.exhibitionSceneName, c =>
		{
			c.playerCostMenu1 = UIButton(c, "PlayerCostButton", c.gameObject, "SelectToPurchase", "player").gameObject;
			c.purchaseCharacterScript = Child<PurchasingScript>(c, "JcashMenu", p => p.cashMenu = JcashDisplayWithBuy(p));
		}), "ExhibitionBackButtonPressed");
	}

	// The character selection the exhibition and the tournament share: Exhibition on the root, its child CharacterSelection with
	// SelectCharacter (thumbnails) and the confirm button that completes the selection. The carousel comes from its prefab
	// (playerScrollSystemPath); there is no opponent carousel.
	static Exhibition CharacterScreen(string rootName, System.Action<CharacterSelection> references)
	{
		return Screen<Exhibition>(rootName, screen =>
		{
			Fill(screen);
			UICamera(screen.cameraUI);
			screen.selectCharacterBox.atlas = Atlas("SelectBox");
			CharacterSelection selection = Child<CharacterSelection>(screen, "CharacterSelection", c =>
			{
				c.selectCharacterScript = Add<SelectCharacter>(c.gameObject, thumbnails =>
				{
					thumbnails.charObject = UIButton(thumbnails, "CharacterThumbnail", c.gameObject, "SelectedCharacter", "0").gameObject;
					Child<exSprite>(thumbnails.charObject.transform, "IndicatorImage").atlas = Atlas("Labels");
					Child<exSprite>(thumbnails.charObject.transform, "CharacterImage");
				});
				c.confirmButtonEvent = UIButton(c, "ConfirmButton", screen.gameObject, "CompleteSelection");
				references(c);
			});
			Object.DestroyImmediate(selection.playerScrollSystemRef.gameObject);
			Object.DestroyImmediate(selection.computerScrollSystemRef.gameObject);
			selection.playerScrollSystemRef = selection.computerScrollSystemRef = null;
			selection.playerFlagSpriteRef.atlas = selection.computerFlagSpriteRef.atlas = selection.unlockCharacterFlag.atlas = ExhibitionFlags();
		});
	}

	// Scene_CourtSelection: StadiumSelection with its J$ menu, the score buttons "8" "15" "21", and StadiumMenu (tabs, list of stadiums or courts).
	static void ExhibitionCourtScreen()
	{
		Screen<StadiumSelection>(Names.courtSelectionSceneName, screen =>
		{
			BackKey(screen, "BackButtonPressed");
			screen.confirmButtonEvent = UIButton(screen, "ConfirmButton", screen.gameObject, "Confirm");
			screen.ScoreBoardSetUp = new[] { "8", "15", "21" }.Select(score => UIButton(screen, score, screen.gameObject, "SelectScoring", score)).ToArray();
			screen.purchasingStadiumScriptRef = Child<PurchasingScript>(screen, "JcashMenu", p => p.cashMenu = Cash(p, "cashMenu"));
			screen.StadiumMenuRef = Child<StadiumMenu>(screen, "StadiumMenu", menu =>
			{
				menu.ShowScore = true;
				menu.purchasingScriptRef = screen.purchasingStadiumScriptRef;
				menu.confirmButtonEvent = screen.confirmButtonEvent;
				menu.catergoryList = new List<ButtonEvent> { UIButton(menu, "StadiumTab", menu.gameObject, "SelectCategory", "0"), UIButton(menu, "CourtTab", menu.gameObject, "SelectCategory", "1") };
				menu.scrollerScript = ExhibitionScroller(menu, menu.gameObject);
			});
		});
	}

	// Scene_StartMatch: ExhibitionStartMatch (its back key) and JsPlusPopUpMenu (the 3 JS+ slots, the item list), the child SelectionResult.
	static void ExhibitionStartMatchScreen()
	{
		foreach (string icon in ItemDatabase.Instance.jsPlusCategoryList.Select(c => c.categoryTextureNameSelect.Replace("_category", string.Empty)).Concat(new[] { "js_newSlot" }))
		{
			string name = icon;
			EngineHost.RegisterResource("UI/StoreJSPlus/" + name, () => new Texture2D(2, 2) { name = name });
		}
		BackKey(Screen<ExhibitionStartMatch>(Names.startMatchSceneName, screen =>
		{
			Add<JsPlusPopUpMenu>(screen.gameObject, items =>
			{
				items.JsPlusPopUpScroller = ExhibitionScroller(items, screen.gameObject);
				items.itemSlot = Enumerable.Range(0, 3).Select(i => UIButton(items, "Slot" + i, screen.gameObject, "GiveBackItem", i.ToString())).ToArray();
			});
			Fill(screen);
			Child<SelectionResult>(screen, "SelectionResult", result =>
			{
				result.atlasList = new[] { Atlas(CharacterDatabase.Instance.characterDataList.Select(c => c.imagePath).ToArray()) };
				result.playerFlagSpriteRef = Sprite(result, "PlayerFlag", ExhibitionFlags());
				result.computerFlagSpriteRef = Sprite(result, "ComputerFlag", result.playerFlagSpriteRef.atlas);
			});
		}), "GoBack");
	}

	// A ScrollerScript list: the row template (background, image, text, price and equip buttons sent to target), the mask and the scroll bar.
	static ScrollerScript ExhibitionScroller(Component parent, GameObject target)
	{
		return Child<ScrollerScript>(parent, "Scroller", s =>
		{
			s.masking = Child<exSoftClip>(s, "Masking");
			s.scrollBarMenu = Sprite(s, "ScrollBar", Atlas("ScrollBar"));
			s.scrollBarMenu.height = 80f;
			Child<exSprite>(s.scrollBarMenu, "ScrollBarImage");
			Child<exSpriteFont>(s.scrollBarMenu, "ScrollBarFont");
			UIButton(s.scrollBarMenu, "PurchaseBtn", target);
			UIButton(s.scrollBarMenu, "EquipBarBtn", target, "EquipItem");
			s.scrollBox = Child<exSprite>(s, "ScrollBox");
			s.scrollBtn = Child<exSprite>(s, "ScrollButton");
		});
	}

	// The flag atlas: a sprite for each characters' country.
	static exAtlas ExhibitionFlags()
	{
		return Atlas(CharacterDatabase.Instance.characterDataList.Select(c => c.GetCountryTexturePath()).Distinct().ToArray());
	}
}
