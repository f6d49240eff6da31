/*
 * Drives the exhibition menus with button presses, sent messages and mouse drags, then checks
 * shown texts, button states and the saved PlayerPrefs. To walks from the main menu through the
 * character, court and start-match screens and returns the requested one; before that it can
 * unlock a character or set JS+ item amounts. PutInSlot and Row press an item slot, a list row's
 * button and the confirm. Swipe moves the character carousel. Prices are checked against the cash
 * left after each purchase, from a 5000 start.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Mode = SceneController.GameMode;

// J9-J11: exhibition characters, stadium and court, start-match screen.
public class ExhibitionTests
{
	[Fact]
	public void CharactersArePickedOnTheCarouselAndALockedOneIsBoughtWithJCash()
	{
		GameObject screen = To(Mode.EXHIBITION_CHARACTER);
		CharacterSelection panel = screen.GetComponentInChildren<CharacterSelection>();
		Assert.Equal("Aro Venn", panel.playerNameFontRef.text);

		Swipe(-300);
		// One swipe left shows the second character, with its details and flag, and saves id 2 as
		// the selection.
		Assert.Equal(new[] { "Pero Mast", "27", "178", "70" }, new[] { panel.playerNameFontRef.text, panel.playerAgeFontRef.text, panel.playerHeightFontValueRef.text, panel.playerWeightFontValueRef.text });
		Assert.Equal("flag-China-small", panel.playerFlagSpriteRef.atlas.elements[panel.playerFlagSpriteRef.index].name);
		Assert.Equal(2, PlayerPrefs.GetInt("PlayerSelectedCharacterID"));

		// Two more swipes reach a locked character with three stars at J$ 4000; confirm stays
		// disabled while it is locked.
		Swipe(-300);
		Swipe(-300);
		ButtonEvent buy = panel.playerCostMenu1.GetComponent<ButtonEvent>();
		Assert.Equal("- Locked -", panel.playerNameFontRef.text);
		Assert.Equal(3, panel.playerStarList.starSpriteList.Count(star => star.enabled));
		Assert.Equal("J$ 4000", buy.ButtonTextRef.text);
		Assert.Equal(ButtonEvent.ButtonState.STATE_DISABLED, panel.confirmButtonEvent.GetCurrentButtonState());
		GameHost.Press(buy);
		Assert.Equal("UNLOCK THIS\nCHARACTER WITH J$4000?", panel.messageFont01.text);
		// Confirming the unlock message buys the character: 5000 - 4000 leaves 1000, both saved
		// and shown, and id 4 joins the unlocked list.
		GameHost.Press(panel.gameObject, "SelectConfirm");
		EngineHost.Frames(60);
		Assert.Equal("Sela Quin", panel.playerNameFontRef.text);
		Assert.Equal(1000, PlayerPrefs.GetInt("PlayerCash"));
		Assert.Equal("1000", panel.purchaseCharacterScript.cashMenu.jAmount.text);
		Assert.Equal("1|2|4", PlayerPrefs.GetString("UnlockedCharacterIDs"));

		// The first confirm picks the player's character. The carousel then picks the opponent,
		// and the second confirm moves on to the court screen with ids 4 and 1 saved.
		GameHost.Press(panel.confirmButtonEvent);
		Swipe(300);
		Assert.Equal("Aro Venn", panel.playerNameFontRef.text);
		GameHost.Press(panel.confirmButtonEvent);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == Mode.EXHIBITION_COURT, 600));
		Assert.Equal(new[] { 4, 1 }, new[] { PlayerPrefs.GetInt("PlayerSelectedCharacterID"), PlayerPrefs.GetInt("ComputerSelectedCharacterID") });
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AWonCharacterIsAnnouncedAndOneDearerThanTheCashIsNotSold()
	{
		// Unlocking character 3 before the screen opens makes it announce that character as won.
		CharacterSelection panel = To(Mode.EXHIBITION_CHARACTER, 3).GetComponentInChildren<CharacterSelection>();
		Assert.True(panel.unlockCharacterPopup.activeSelf);
		Assert.Equal("Kai Dorn", panel.unlockCharacterName.text);
		GameHost.Press(ShopTests.Thumbnail(panel, 5));
		ButtonEvent buy = panel.playerCostMenu1.GetComponent<ButtonEvent>();
		Assert.Equal("J$ 12000", buy.ButtonTextRef.text);
		// J$ 12000 against 5000 in cash leaves the buy button disabled.
		Assert.Equal(ButtonEvent.ButtonState.STATE_DISABLED, buy.GetCurrentButtonState());
		// The purchase messages are sent past the disabled button; nothing is sold, the cash and
		// unlocked list are unchanged.
		GameHost.Press(panel.gameObject, "SelectToPurchase", "player");
		GameHost.Press(panel.gameObject, "SelectConfirm");
		Assert.Equal("- Locked -", panel.playerNameFontRef.text);
		Assert.Equal(5000, DataManager.Instance.GetPlayerCash());
		Assert.Equal("1|2|3", PlayerPrefs.GetString("UnlockedCharacterIDs"));
	}

	[Fact]
	public void AStadiumAndACourtAreBoughtWithJCashAndSelected()
	{
		StadiumSelection screen = To(Mode.EXHIBITION_COURT).GetComponent<StadiumSelection>();
		StadiumMenu menu = screen.StadiumMenuRef;
		// Row 1's purchase button opens the unlock message for that stadium.
		GameHost.Press(Row(menu.scrollerScript, 1, "PurchaseBtn"));
		Assert.Equal("Harbour Hall", menu.displayName.text);
		Assert.Equal("UNLOCK THIS STADIUM\nWITH J$3000?", menu.messageFont01.text);
		GameHost.Press(menu.gameObject, "BuyItem");
		// After the purchase the screen's confirm button is enabled (STATE_UP).
		Assert.Equal(ButtonEvent.ButtonState.STATE_UP, screen.confirmButtonEvent.GetCurrentButtonState());

		// The second category lists courts, whose row 1 costs J$1000.
		GameHost.Press(menu.catergoryList[1]);
		GameHost.Press(Row(menu.scrollerScript, 1, "PurchaseBtn"));
		Assert.Equal("UNLOCK THIS COURT\nWITH J$1000?", menu.messageFont01.text);
		GameHost.Press(menu.gameObject, "BuyItem");
		// 5000 - 3000 - 1000 leaves 1000, and the court purchase is saved in PurchasedStadiums.
		Assert.Equal(1000, PlayerPrefs.GetInt("PlayerCash"));
		Assert.Contains("2_2_1,2", PlayerPrefsX.GetStringArray("PurchasedStadiums"));

		// The second scoreboard setup sets games to 15 points, checked once the start-match screen
		// is reached.
		GameHost.Press(screen.ScoreBoardSetUp[1]);
		GameHost.Press(screen.confirmButtonEvent);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == Mode.EXHIBITION_START_MATCH, 600));
		Assert.Equal(2, DataManager.Instance.SelectedStadiumID);
		Assert.Equal(15, DataManager.Instance.winningScore);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ALockedStadiumCannotBeConfirmedAfterTheCashChanges()
	{
		StadiumSelection screen = To(Mode.EXHIBITION_COURT).GetComponent<StadiumSelection>();
		GameHost.Press(Row(screen.StadiumMenuRef.scrollerScript, 1, "PurchaseBtn"));
		// The stadium's purchase is cancelled, so it stays locked.
		GameHost.Press(screen.StadiumMenuRef.gameObject, "SelectCancel");
		GameHost.Press(screen.purchasingStadiumScriptRef.cashMenu.gameObject, "ClickOnHeyzapButton");
		Assert.True(GameHost.RunUntil(() => DataManager.Instance.GetPlayerCash() > 5000, 600));
		// Cash above 5000 changes nothing: the locked stadium still cannot be confirmed.
		Assert.Equal(ButtonEvent.ButtonState.STATE_DISABLED, screen.confirmButtonEvent.GetCurrentButtonState());
		Input.HostPressKey(KeyCode.Escape);	// StadiumSelection's back function: back to the characters
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == Mode.EXHIBITION_CHARACTER, 600));
	}

	[Fact]
	public void OwnedJsPlusItemsFillTheSlotsAndTheMatchStarts()
	{
		// Amount 2 of the first universal item and 1 of the second.
		GameObject screen = To(Mode.EXHIBITION_START_MATCH, 2, 1);
		JsPlusPopUpMenu items = screen.GetComponent<JsPlusPopUpMenu>();
		Assert.Equal("Exhibition            21pt GAME           City Arena", screen.GetComponent<ExhibitionStartMatch>().settingDescription.text);
		Assert.Equal("Pero Mast", screen.GetComponentInChildren<SelectionResult>().computerNameFontRef.text);
		PutInSlot(items, 0, 0);
		GameHost.Press(items.itemSlot[1]);
		// The second slot's pop-up is open at this point.
		MenuTests.Escape();	// the back key first closes the JS+ pop-up, then leaves the screen
		Assert.False(items.PowerUpFrame.activeSelf);
		Assert.Equal(Mode.EXHIBITION_START_MATCH, GameHost.CurrentMode);
		Input.HostPressKey(KeyCode.Escape);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == Mode.EXHIBITION_COURT, 600));
		// Leaving the start-match screen empties every carried item.
		Assert.All(DataManager.Instance.ItemCarryed, item => Assert.Equal(ItemDatabase.JsPlusItemType.NONE, item));

		// The court screen's confirm returns to the start-match screen, whose object is looked up
		// again below.
		GameHost.Press(GameObject.Find(SceneController.Instance.courtSelectionSceneName).GetComponent<StadiumSelection>().confirmButtonEvent);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == Mode.EXHIBITION_START_MATCH, 600));
		screen = GameObject.Find(SceneController.Instance.startMatchSceneName);
		items = screen.GetComponent<JsPlusPopUpMenu>();
		PutInSlot(items, 0, 0);
		PutInSlot(items, 1, 1);
		// A filled slot's parameter is its index, a dash and the item name; the second slot shows
		// the medical kit icon.
		Assert.Equal("0-uni_1", items.itemSlot[0].methodParameter);
		Assert.Equal("js_medical_select", items.itemSlot[1].ButtonUp.name);
		GameHost.Press(screen, "Confirm");
		Assert.Empty(EngineHost.Exceptions);
		// The carried list has three entries, in slot order, with the unused third left NONE.
		Assert.Equal(new[] { "ENERGY_DRINK", "MEDICAL_KIT", "NONE" }, DataManager.Instance.ItemCarryed.Select(item => item.ToString()));
		// Confirming the match spends the carried items: uni_1 goes from 2 to 1 and uni_2 from 1
		// to 0.
		Assert.Equal("uni_1,1|uni_2,0|uni_3,0|uni_4,0", PlayerPrefs.GetString("PurchasedUniversalItems"));
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == Mode.CINEMATIC, 600));
	}

	[Fact]
	public void ADeselectedOrCancelledItemIsNotCarried()
	{
		JsPlusPopUpMenu items = To(Mode.EXHIBITION_START_MATCH, 2, 1).GetComponent<JsPlusPopUpMenu>();
		GameHost.Press(items.itemSlot[0]);
		GameHost.Press(Row(items.JsPlusPopUpScroller, 0, "EquipBarBtn"));
		// Pressing the same row twice deselects it, so confirming leaves the first slot empty.
		GameHost.Press(Row(items.JsPlusPopUpScroller, 0, "EquipBarBtn"));
		GameHost.Press(items.gameObject, "ConfirmItem");
		GameHost.Press(items.itemSlot[1]);
		GameHost.Press(Row(items.JsPlusPopUpScroller, 1, "EquipBarBtn"));
		// backItem drops the pending choice, so the second slot stays empty.
		GameHost.Press(items.gameObject, "backItem");
		PutInSlot(items, 2, 0);
		GameHost.Press(items.itemSlot[2]);
		GameHost.Press(Row(items.JsPlusPopUpScroller, 1, "EquipBarBtn"));
		// Cancelling a change on a filled slot keeps the item it already had.
		GameHost.Press(items.gameObject, "backItem");
		Assert.Equal(new[] { "NONE", "NONE", "ENERGY_DRINK" }, DataManager.Instance.ItemCarryed.Select(item => item.ToString()));
		// An empty slot's parameter is only its index.
		Assert.Equal(new[] { "0", "1", "2-uni_1" }, items.itemSlot.Select(slot => slot.methodParameter));
	}

	// From the main menu to the exhibition screen of the mode; for the character screen, after a character was won
	// in a match; for the others, with JS+ items owned (energy drinks, medical kits ...).
	internal static GameObject To(Mode mode, params int[] given)
	{
		Start.ToMainMenu();
		// For the character screen, given[0] is a character id to unlock. For the other screens,
		// given[i] is the amount of universal item i.
		if (mode == Mode.EXHIBITION_CHARACTER && given.Length > 0) DataManager.Instance.UnlockCharacter(given[0]);
		else for (int i = 0; i < given.Length; i++) DataManager.Instance.UniversalItemList[i].amount = given[i];
		GameHost.Press(GameObject.Find(SceneController.Instance.mainMenuSceneName), "SelectExhibition");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == Mode.EXHIBITION_CHARACTER, 600));
		GameObject screen = GameObject.Find(SceneController.Instance.exhibitionSceneName);
		if (mode == Mode.EXHIBITION_CHARACTER) return screen;
		ButtonEvent next = screen.GetComponentInChildren<CharacterSelection>().confirmButtonEvent;
		// Two confirm presses: the player's character first, then the opponent's.
		GameHost.Press(next);
		GameHost.Press(next);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == Mode.EXHIBITION_COURT, 600));
		screen = GameObject.Find(SceneController.Instance.courtSelectionSceneName);
		if (mode == Mode.EXHIBITION_COURT) return screen;
		GameHost.Press(screen.GetComponent<StadiumSelection>().confirmButtonEvent);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == Mode.EXHIBITION_START_MATCH, 600));
		return GameObject.Find(SceneController.Instance.startMatchSceneName);
	}

	static void PutInSlot(JsPlusPopUpMenu items, int slot, int item)
	{
		GameHost.Press(items.itemSlot[slot]);
		GameHost.Press(Row(items.JsPlusPopUpScroller, item, "EquipBarBtn"));
		GameHost.Press(items.gameObject, "ConfirmItem");
	}

	static ButtonEvent Row(ScrollerScript list, int row, string button)
	{
		// FindChild looks only among the row's direct children, for the button by name.
		return list.GetObjectList()[row].transform.FindChild(button).GetComponent<ButtonEvent>();
	}

	// A drag across the middle of the screen (the character carousel).
	static void Swipe(float dx)
	{
		// Mouse down at the screen centre (512, 384), one frame, then release dx pixels away;
		// negative dx drags left.
		Input.HostMouse(new Vector3(512f, 384f, 0f), true);
		EngineHost.Frame();
		Input.HostMouse(new Vector3(512f + dx, 384f, 0f), false);
		// Ten frames give the carousel time to move before the next read.
		EngineHost.Frames(10);
	}
}
