using UnityEngine;
using System.Collections.Generic;

public class CharacterData : ScriptableObject
{
	/* ======== Parameter ======== */
	
	public CharacterDatabase.CharacterType characterType;	// Character type
	public int characterID;								// Character ID
	public int characterIndex;							// Character index in character set
	
	public int characterAge;							// Character age
	public float characterHeight;						// Character height
	public float characterWeight;						// Character weight
	
	
	public string characterName = string.Empty;	// Character name
	public string characterChineseName = string.Empty;
	public string characterShortName = string.Empty;

	public string avatarTexturePath = string.Empty;
	
	
	/* ======== Country Parameter ======== */
	public string iconTexturePath = string.Empty;
	public CharacterDatabase.Country characterCountry = CharacterDatabase.Country.MALAYSIA;	// Character country	
	
	
	/* ======== Handedness Parameter ======== */
	
	public CharacterDatabase.HandednessType characterHandednessType = CharacterDatabase.HandednessType.RIGHT_HANDED;	// Character handedness type

	
	
	/* ======== Level Parameter ======== */
	public int characterLevel;						// Character level
	public int numberOfStars;						// Number of stars
	public int winningReward;						// coin reward
	
	/* ======== AI parameter ======= */
	public float chanceToHitBallToOutside;			// chance for AI to hit ball to outside the court
	public float chanceToSmashBall;					// chance for AI to smash the ball
	public float chanceToHitOutsideBall;			// chance for AI to hit ball outside of player area
	public float hittingBallOutsideOffsetX;			// hitting ball offset x
	public float hittingBallOutsideOffsetZ;			// hitting ball offset z
	public float hittingBallHeightRangeMinimum;		// hitting ball height random range minimum
	public float hittingBallHeightRangeMaximum;		// hitting ball height random range maximum
	public float hittingBallSpeedRangeMinimum;		// hitting ball speed random range minimum
	public float hittingBallSpeedRangeMaximum;		// hitting ball speed random range maximum
	public float chanceToDefendForSmash;			// chance to defend for smash, 1.0f = guaranteed defend, 0.0f = guaranteed not defend
	
	/* ======== Additional info ======= */
	public Bag.BagType characterBagType = Bag.BagType.BAG_01;		// set bag for character
	public bool isAvailableInExhibition = true;
	public bool isAvailableInTournament = true;
	public bool isAvailableInShop = true;
	public bool isAbleToBuyCostumes = true;
	
	
	/* ======== PersonalizePath ======== */
	public string characterHeadPath;
	public CharacterPartController.CharacterPartData defaultPartDataList;
	public string imagePath;
	public string winningAnimationName;
	
	
	/* ======== Price ======== */
	public bool useJSMoney;	// if false, this character use money
	public int price;
	public bool isRealMoney;
	public float priceInUSD;
	
	
	/* ======== Method ======== */
	/** Get character type */
	public CharacterDatabase.CharacterType GetCharacterType()
	{
		return characterType;
	}
	
	/** Get character ID */
	public int GetCharacterID()
	{
		return characterID;
	}
	
	public string GetCharacterIDString() {
		return "Chr_" + this.characterID.ToString();
	}

	public string GetNameString() {
		return this.characterName;
	}
	
	public string GetChineseNameString() {
		return this.characterChineseName;
	}
	
	public string GetAgeString() {
		if(this.characterAge == -1) {
			return "???";
		}
		return this.characterAge.ToString();
	}
	
	public string GetHeightInCentimeterString() {
		if(this.characterHeight == -1.0f) {
			return "???";
		}

		return this.characterHeight.ToString() + TranslateManager.Instance.TranslateSelectedTextOnly ("cm", TranslateManager.Language.Chinese);
	}
	
	public string GetHeightInCentimeterString(exSpriteFont font) {
		if(this.characterHeight == -1.0f) {
			return "???";
		}

		font.text = TranslateManager.Instance.TranslateSelectedTextOnly ("cm", TranslateManager.Language.Chinese);
		font.Commit ();

		return this.characterHeight.ToString();
	}
	
	public string GetHeightInMeterString() {
		if(this.characterHeight == -1.0f) {
			return "???";
		}

		return (this.characterHeight / 100f).ToString("f2") + TranslateManager.Instance.TranslateSelectedTextOnly ("m", TranslateManager.Language.Chinese);
	}
	
	public string GetWeightString() {
		if(this.characterWeight == -1.0f) {
			return "???";
		}

		return this.characterWeight.ToString() + TranslateManager.Instance.TranslateSelectedTextOnly ("kg", TranslateManager.Language.Chinese);
	}
	
	public string GetWeightString(exSpriteFont font) {
		if(this.characterWeight == -1.0f) {
			return "???";
		}

		font.text = TranslateManager.Instance.TranslateSelectedTextOnly ("kg", TranslateManager.Language.Chinese);
		font.Commit ();

		return this.characterWeight.ToString();
	}
	
	public string GetAvatarTexturePath() {
		return this.avatarTexturePath;
	}
	
	public string GetCountryString() {
		string countryString = string.Empty;

		switch(this.characterCountry) {
		case CharacterDatabase.Country.UNKNOWN:
			countryString = "Unknown";
			break;
		case CharacterDatabase.Country.CHINA:
			countryString = "China";
			break;
		case CharacterDatabase.Country.DENMARK:
			countryString = "Denmark"; 
			break;
		case CharacterDatabase.Country.ENGLAND:
			countryString = "England";
			break;
		case CharacterDatabase.Country.GERMANY:
			countryString = "Germany";
			break;
		case CharacterDatabase.Country.HONG_KONG:
			countryString = "Hong Kong";
			break;
		case CharacterDatabase.Country.INDIA:
			countryString = "India";
			break;
		case CharacterDatabase.Country.INDONESIA:
			countryString = "Indonesia";
			break;
		case CharacterDatabase.Country.JAPAN:
			countryString = "Japan";
			break;
		case CharacterDatabase.Country.MALAYSIA:
			countryString = "Malaysia";
			break;
		case CharacterDatabase.Country.SINGAPORE:
			countryString = "Singapore";
			break;
		case CharacterDatabase.Country.SOUTH_KOREA:
			countryString = "South Korea";
			break;
		case CharacterDatabase.Country.TAIWAN:
			countryString = "Taiwan";
			break;
		case CharacterDatabase.Country.VIETNAM:
			countryString = "Vietnam";
			break;
        case CharacterDatabase.Country.THAILAND:
            countryString = "Thailand";
            break;
        case CharacterDatabase.Country.USA:
			countryString = "USA";
			break;
		}
		return countryString;
	}
	
	
	/** Get country flag texture path */
	public string GetCountryTexturePath()
	{
		string countryString = string.Empty;

		switch(this.characterCountry) {
		case CharacterDatabase.Country.UNKNOWN:
			countryString = "flag-Unknown-small";
			break;
		case CharacterDatabase.Country.CHINA:
			countryString = "flag-China-small";
			break;
		case CharacterDatabase.Country.DENMARK:
			countryString = "flag-Denmark-small"; 
			break;
		case CharacterDatabase.Country.ENGLAND:
			countryString = "flag-England-small";
			break;
		case CharacterDatabase.Country.GERMANY:
			countryString = "flag-Germany-small";
			break;
		case CharacterDatabase.Country.HONG_KONG:
			countryString = "flag-HongKong-small";
			break;
		case CharacterDatabase.Country.INDIA:
			countryString = "flag-India-small";
			break;
		case CharacterDatabase.Country.INDONESIA:
			countryString = "flag-Indonesia-small";
			break;
		case CharacterDatabase.Country.JAPAN:
			countryString = "flag-Japan-small";
			break;
		case CharacterDatabase.Country.MALAYSIA:
			countryString = "flag-Malaysia-small";
			break;
		case CharacterDatabase.Country.SINGAPORE:
			countryString = "flag-Singapore-small";
			break;
		case CharacterDatabase.Country.SOUTH_KOREA:
			countryString = "flag-SouthKorea-small";
			break;
		case CharacterDatabase.Country.TAIWAN:
			countryString = "flag-Taiwan-small";
			break;
		case CharacterDatabase.Country.VIETNAM:
			countryString = "flag-Vietnam-small";
			break;
        case CharacterDatabase.Country.THAILAND:
            countryString = "flag-Thailand-small";
            break;
        case CharacterDatabase.Country.USA:
			countryString = "flag-USA-small";
			break;
		}				
		return countryString;
	}
	

	/** Get handedness type string var*/
	public string GetHandednessTypeString()
	{
		string handednessTypeString = string.Empty;
		
		switch (characterHandednessType)
		{
		case CharacterDatabase.HandednessType.LEFT_HANDED:
			handednessTypeString = TranslateManager.Instance.TranslateSelectedTextOnly("Left", TranslateManager.Language.Chinese);
			break;
		case CharacterDatabase.HandednessType.RIGHT_HANDED:
			handednessTypeString = TranslateManager.Instance.TranslateSelectedTextOnly("Right", TranslateManager.Language.Chinese);
			break;
		}
		
		return handednessTypeString;
	}
	
	/* get character level */ 
	public int GetCharacterLevel() {
		return this.characterLevel;
	}
	
	
	public int GetNumberOfStars() {
		return this.numberOfStars;
	}
	
	
	/* get image path */
	public string GetImagePath() {
		return this.imagePath;	
	}
	
	
	/** Load character head from file */
	public UnityEngine.Object GetCharacterHeadRef()
	{
		return Resources.Load(characterHeadPath);
	}
	
	/* Assign character data to CharacterAI from data */
	public void SetUpCharacterAI(CharacterAI selectedCharacterAI) 
	{
		selectedCharacterAI.chanceToHitOut = chanceToHitBallToOutside;									// chance for AI to hit ball to outside the court
		selectedCharacterAI.chanceToSmash = chanceToSmashBall;											// chance for AI to smash the ball
		selectedCharacterAI.chanceToHitOutsideBall = chanceToHitOutsideBall;			// chance for AI to hit ball outside of player area
		selectedCharacterAI.hittingTargetOffsetX = hittingBallOutsideOffsetX;			// hitting ball offset x
		selectedCharacterAI.hittingTargetOffsetZ = hittingBallOutsideOffsetZ;			// hitting ball offset z
		selectedCharacterAI.hittingBallMinimumHeight = hittingBallHeightRangeMinimum;	// hitting ball height random range minimum
		selectedCharacterAI.hittingBallMaximumHeight = hittingBallHeightRangeMaximum;	// hitting ball height random range maximum
		selectedCharacterAI.hittingBallMinimumSpeed = hittingBallSpeedRangeMinimum;	// hitting ball speed random range minimum
		selectedCharacterAI.hittingBallMaximumSpeed = hittingBallSpeedRangeMaximum;	// hitting ball speed random range maximum
		selectedCharacterAI.chanceToDefendSmash = chanceToDefendForSmash;
	}
	
	
	/* Price */
	public int GetPrice() {
		return price;
	}
	
	public float GetPriceInUSD() {
		return priceInUSD;
	}
	
	
	
	/* Store default character's items to have it show it in player's store. */
	public void InitCharacterDefaultItemsPlayerPref () 
	{
		string saveKey = "PurchasedItems_Chr_" + this.characterID.ToString();
		
		List<ItemDatabase.ItemSaveData> saveData = new List<ItemDatabase.ItemSaveData>();
		
		
		if (!PlayerPrefs.HasKey(saveKey))
		{
			foreach (ItemDatabase.CategoryData category in ItemDatabase.Instance.categoryList)
			{
				foreach (ItemDatabase.IItemData item in category.GetAllItemList())
				{
					
					if (item.IsDefaultItemForCharacter(this)) {
						saveData.Add(new ItemDatabase.ItemSaveData(category.categoryID, item.GetItemID(), true));
					}
				}
			}
		
		
			DataManager.SetCharacterItemsPurchasedData(characterID, saveData);
		}
	}
}
