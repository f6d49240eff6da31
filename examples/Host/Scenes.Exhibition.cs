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
			s.scrollObj = ExhibitionSprite(s, "ScrollObject").gameObject;
			s.centerPointObj = new GameObject("CenterPoint");
			s.centerPointObj.transform.parent = s.transform;
			s.centerPointObj.AddComponent<BoxCollider>().size = new Vector3(1024f, 400f, 10f);
		}));
	}

	// Scene_Exhibition: Exhibition, and its child CharacterSelection with SelectCharacter (thumbnails), the buy button and the message box.
	static void ExhibitionCharacterScreen()
	{
		Exhibition screen = BackKey(Screen<Exhibition>(Names.exhibitionSceneName), "ExhibitionBackButtonPressed");
		ExhibitionCamera(screen.cameraUI);
		screen.selectCharacterBox.atlas = ExhibitionAtlas("SelectBox");
		CharacterSelection selection = Child<CharacterSelection>(screen, "CharacterSelection", c =>
		{
			SelectCharacter thumbnails = c.gameObject.AddComponent<SelectCharacter>();
			Data(thumbnails);
			GameObject thumbnail = UIButton(thumbnails, "CharacterThumbnail", c.gameObject, "SelectedCharacter", "0").gameObject;
			ExhibitionSprite(thumbnail.GetComponent<ButtonEvent>(), "IndicatorImage").atlas = ExhibitionAtlas("Labels");
			ExhibitionSprite(thumbnail.GetComponent<ButtonEvent>(), "CharacterImage");
			thumbnails.charObject = thumbnail;
			Fill(thumbnails);
			c.selectCharacterScript = thumbnails;
			c.playerCostMenu1 = UIButton(c, "PlayerCostButton", c.gameObject, "SelectToPurchase", "player").gameObject;
			c.purchaseCharacterScript = Child<PurchasingScript>(c, "JcashMenu", p => p.cashMenu = JcashDisplayWithBuy(p));
			c.confirmButtonEvent = UIButton(c, "ConfirmButton", screen.gameObject, "CompleteSelection");
		});
		// The carousel comes from its prefab (playerScrollSystemPath); exhibition has no second carousel.
		Object.DestroyImmediate(selection.playerScrollSystemRef.gameObject);
		Object.DestroyImmediate(selection.computerScrollSystemRef.gameObject);
		selection.playerScrollSystemRef = selection.computerScrollSystemRef = null;
		selection.playerFlagSpriteRef.atlas = selection.computerFlagSpriteRef.atlas = selection.unlockCharacterFlag.atlas = ExhibitionFlags();
	}

	// Scene_CourtSelection: StadiumSelection with its J$ menu, the score buttons "8" "15" "21", and StadiumMenu (tabs, list of stadiums or courts).
	static void ExhibitionCourtScreen()
	{
		GameObject root = new GameObject(Names.courtSelectionSceneName);
		root.SetActive(false);
		StadiumSelection screen = BackKey(root.AddComponent<StadiumSelection>(), "BackButtonPressed");
		Data(screen);
		screen.confirmButtonEvent = UIButton(screen, "ConfirmButton", root, "Confirm");
		screen.ScoreBoardSetUp = new[] { "8", "15", "21" }.Select(score => UIButton(screen, score, root, "SelectScoring", score)).ToArray();
		screen.purchasingStadiumScriptRef = Child<PurchasingScript>(screen, "JcashMenu");
		ExhibitionCash(screen.purchasingStadiumScriptRef);
		screen.StadiumMenuRef = Child<StadiumMenu>(screen, "StadiumMenu", menu =>
		{
			menu.ShowScore = true;
			menu.purchasingScriptRef = screen.purchasingStadiumScriptRef;
			menu.confirmButtonEvent = screen.confirmButtonEvent;
			menu.catergoryList = new List<ButtonEvent> { UIButton(menu, "StadiumTab", menu.gameObject, "SelectCategory", "0"), UIButton(menu, "CourtTab", menu.gameObject, "SelectCategory", "1") };
			menu.scrollerScript = ExhibitionScroller(menu, menu.gameObject);
		});
		Fill(screen);
		root.SetActive(true);
	}

	// Scene_StartMatch: ExhibitionStartMatch and JsPlusPopUpMenu (the 3 JS+ slots, the item list), the child SelectionResult.
	static void ExhibitionStartMatchScreen()
	{
		foreach (string icon in ItemDatabase.Instance.jsPlusCategoryList.Select(c => c.categoryTextureNameSelect.Replace("_category", string.Empty)).Concat(new[] { "js_newSlot" }))
		{
			string name = icon;
			EngineHost.RegisterResource("UI/StoreJSPlus/" + name, () => new Texture2D(2, 2) { name = name });
		}
		GameObject root = new GameObject(Names.startMatchSceneName);
		root.SetActive(false);
		ExhibitionStartMatch screen = root.AddComponent<ExhibitionStartMatch>();
		Data(screen);
		JsPlusPopUpMenu items = root.AddComponent<JsPlusPopUpMenu>();
		Data(items);
		items.JsPlusPopUpScroller = ExhibitionScroller(items, root);
		items.itemSlot = Enumerable.Range(0, 3).Select(i => UIButton(items, "Slot" + i, root, "GiveBackItem", i.ToString())).ToArray();
		Fill(items);
		Fill(screen);
		Child<SelectionResult>(screen, "SelectionResult", result =>
		{
			result.atlasList = new[] { ExhibitionAtlas(CharacterDatabase.Instance.characterDataList.Select(c => c.imagePath).ToArray()) };
			result.playerFlagSpriteRef = ExhibitionSprite(result, "PlayerFlag");
			result.computerFlagSpriteRef = ExhibitionSprite(result, "ComputerFlag");
			result.playerFlagSpriteRef.atlas = result.computerFlagSpriteRef.atlas = ExhibitionFlags();
		});
		root.SetActive(true);
	}

	// A ScrollerScript list: the row template (background, image, text, price and equip buttons sent to target), the mask and the scroll bar.
	static ScrollerScript ExhibitionScroller(Component parent, GameObject target)
	{
		return Child<ScrollerScript>(parent, "Scroller", s =>
		{
			s.masking = Child<exSoftClip>(s, "Masking");
			s.scrollBarMenu = ExhibitionSprite(s, "ScrollBar");
			s.scrollBarMenu.atlas = ExhibitionAtlas("ScrollBar");
			s.scrollBarMenu.height = 80f;
			ExhibitionSprite(s.scrollBarMenu, "ScrollBarImage");
			GameObject font = new GameObject("ScrollBarFont");
			font.transform.parent = s.scrollBarMenu.transform;
			font.AddComponent<exSpriteFont>();
			UIButton(s.scrollBarMenu, "PurchaseBtn", target);
			UIButton(s.scrollBarMenu, "EquipBarBtn", target, "EquipItem");
			s.scrollBox = ExhibitionSprite(s, "ScrollBox");
			s.scrollBtn = ExhibitionSprite(s, "ScrollButton");
		});
	}

	static exSprite ExhibitionSprite(Component parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<exSprite>();
	}

	static exAtlas ExhibitionAtlas(params string[] elements)
	{
		exAtlas atlas = ScriptableObject.CreateInstance<exAtlas>();
		atlas.name = elements[0];
		atlas.elements = elements.Select(e => new exAtlas.Element { name = e }).ToArray();
		return atlas;
	}

	// The flag atlas: a sprite for each characters' country.
	static exAtlas ExhibitionFlags()
	{
		return ExhibitionAtlas(CharacterDatabase.Instance.characterDataList.Select(c => c.GetCountryTexturePath()).Distinct().ToArray());
	}

	// The UI camera in front of the screen, as the scene places it (orthographic, one unit a pixel once the screen sets its size).
	static void ExhibitionCamera(Camera camera)
	{
		camera.orthographic = true;
		camera.transform.localPosition = new Vector3(0f, 0f, -1000f);
	}

	// The J$ counter's "-n" label is a sprite font.
	static void ExhibitionCash(PurchasingScript purchasing)
	{
		purchasing.cashMenu.jMinus.AddComponent<exSpriteFont>();
	}
}
