/*
 * Holds the game's configured character list as a scene singleton and answers lookups against it.
 * Characters can be found by enum type, by numeric ID or by an ID held in a string, and the list
 * can be returned in configured or index order. The class can also pick the next character up the
 * level order that is not in the data manager's purchasable list. Five serialized paths name
 * shared body, bag, bottle and towel assets, which are loaded from Resources only when their
 * getters are called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class CharacterDatabase : MonoBehaviour 
{
	#region Variables

	#region Enum

	/// <summary>
	/// Members after the value 16 have no explicit value, so they continue from it: the first takes
	/// 17, the next 18, and so on in declaration order.
	/// </summary>
	public enum CharacterType
	{
		UNKNOWN = 0,
		LEE_SHONG_WAI = 1,
		LIN_DON = 2,
		CHANG_LOONG = 3,
		HU_YEN = 4,
		KASH = 5, 
		SANTOS = 6, 
		TAKESHI = 7, 
        TAUREK = 8,
        MARS = 9,
        JONG_KEN = 10,
        JORKENFEN = 11,
        MING_YUEN = 12, 
        POONSAT = 13,
        TERRENCE = 14,
        RAJIF_YUSOF = 15,
        PETE_GATER = 16,
        PIRATE,
        SUPERHERO,
        PHAROAH,
        ASTRONAUT,
        ROBOT,
        SKELETON,
        NINJA,
        COWBOY,
        YUEN_YI,
        PAN_JIN_BIN,
        MUID_SUDIMAN,
        RAMLEE_SUDIMAN,
        FAN_KING_KEE,
        MICHAEL_FOREST,
        WAN_CHEE_HUI,
        ONG_EWE_HOCK,
		
	}

	public enum Country
	{
		UNKNOWN = 0, 
        CHINA = 1, 
        DENMARK = 2,
        ENGLAND = 3, 
        GERMANY = 4,
        HONG_KONG = 5, 
        INDIA = 6, 
        INDONESIA = 7,
        JAPAN = 8, 
        MALAYSIA = 9, 
        SINGAPORE = 10,
        SOUTH_KOREA = 11, 
        TAIWAN = 12,
        VIETNAM = 13,
        THAILAND = 14,
        USA = 15,
		
	}

	public enum HandednessType
	{
		LEFT_HANDED = 0, 
		RIGHT_HANDED = 1
	}
	#endregion

	/// <summary>
	/// Set by the first instance to run Awake; the other methods here are used through it.
	/// </summary>
	public static CharacterDatabase Instance {get; private set;}

    public string characterSharedLeftBodyPath;
    public string characterSharedRightBodyPath;
    public string characterSharedBagPath;
    public string characterSharedBottlePath;
    public string characterSharedTowelPath;

    /// <summary>
    /// Every lookup below scans this serialized list in its configured order, so when two entries
    /// share a type or ID, the first one wins.
    /// </summary>
    public List<CharacterData> characterDataList;

	#endregion
	
	#region Methods
	
	/// <summary>
	/// Keeps the first instance as the singleton and destroys the whole GameObject of any later
	/// copy, so only one database survives in a scene.
	/// </summary>
	void Awake()
	{
		if(Instance)
		{
			Destroy(gameObject);	
			return;
		}
		Instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
	}
    #region Override

    #endregion

    #region Public

    /// <summary>
    /// Nothing in this class calls this automatically, so another script must call it before
    /// anything relies on each character's default-item preferences.
    /// </summary>
    public void InitCharacterDataList()
    {
        foreach (CharacterData characterData in characterDataList)
        {
            characterData.InitCharacterDefaultItemsPlayerPref();
        }
    }

    /// <summary>
    /// Without ordering, the live serialized list itself is returned, so a caller that changes it
    /// changes the database. With ordering, a new list sorted by characterIndex is returned.
    /// </summary>
    public List<CharacterData> GetCharacterDataList(bool isOrderedByIndex = false)
    {
        List<CharacterData> characterDataOrderedList;
        if (isOrderedByIndex)
        {
            characterDataOrderedList = characterDataList.OrderBy(data => data.characterIndex).ToList();
        }
        else
        {
            characterDataOrderedList = characterDataList;
        }

        return characterDataOrderedList;
    }

    /// <summary>
    /// The ID list excludes characters rather than selecting them. For example, passing [3] drops
    /// the entry whose ID is 3 and keeps the rest. Each kept entry adds its enum member name as
    /// text.
    /// </summary>
    public List<string> GetCharacterStringList(bool isOrderedByIndex = false, List<int> filteredCharacterIdList = null)
    {
        List<string> characterString = new List<string>();

        List<CharacterData> characterDataOrderedList = GetCharacterDataList(isOrderedByIndex);

        foreach (CharacterData characterData in characterDataOrderedList)
        {
            bool pass = true;
            if (filteredCharacterIdList != null)
            {
                if (filteredCharacterIdList.Contains(characterData.GetCharacterID()))
                {
                    pass = false;
                }
            }

            if (pass)
            {
                characterString.Add(characterData.characterType.ToString());
            }
        }

        return characterString;
    }

    /// <summary>
    /// Returns the first entry whose type matches, or null when none does.
    /// </summary>
    public CharacterData GetCharacterData(CharacterType selectedCharacterType)
    {
        foreach (CharacterData characterData in characterDataList)
        {
            if (characterData.GetCharacterType() == selectedCharacterType)
            {
                return characterData;
            }
        }
        return null;
    }

    public CharacterData GetCharacterDataByID(int characterID)
    {
        foreach (CharacterData characterData in characterDataList)
        {
            if (characterData.characterID == characterID)
            {
                return characterData;
            }
        }
        return null;
    }

    /// <summary>
    /// Text that does not parse as an integer gives null without any lookup; "12" is passed on as
    /// ID 12.
    /// </summary>
    public CharacterData GetCharacterDataByIDString(string characterIDString)
    {
        int characterID = 0;

        if(Int32.TryParse(characterIDString, out characterID))
        {
            return GetCharacterDataByID(characterID);
        }
        else
        {
            return null;
        }
    }

    public CharacterType GetCharacterType(CharacterData selectedCharacterData)
    {
        return selectedCharacterData.GetCharacterType();
    }

    /// <summary>
    /// Sorts by characterLevel and returns the ID of the first character that is above the selected
    /// one's level and not in the purchasable ID list. For example, with levels 1, 2 and 3,
    /// selecting the level-1 character when the level-2 one is purchasable returns the level-3 ID.
    /// </summary>
    public int GetNextLevelCharacter(int selectedCharacterID)
    {
        CharacterData selectedCharacterData = GetCharacterDataByID(selectedCharacterID);

        List<CharacterData> orderedList = characterDataList.OrderBy(c => c.characterLevel).ToList();
        int characterCount = orderedList.Count;
        for (int i = 0; i < characterCount; i++)
        {
            CharacterData characterData = orderedList[i];
            if (characterData.GetCharacterLevel() > selectedCharacterData.GetCharacterLevel() && !DataManager.Instance.GetCurrentPurchasebleCharacterIDList().Contains(characterData.GetCharacterID()))
            {
                return characterData.GetCharacterID();
            }
        }

        // 0 means no qualifying character was found.
        return 0; 
    }

    /// <summary>
    /// Resources.Load takes a path relative to a Resources folder and returns null when no asset is
    /// found there.
    /// </summary>
    public UnityEngine.Object GetCharacterSharedLeftBodyRef()
    {
        return Resources.Load(characterSharedLeftBodyPath);
    }
    public UnityEngine.Object GetCharacterSharedRightBodyRef()
    {
        return Resources.Load(characterSharedRightBodyPath);
    }
    public UnityEngine.Object GetCharacterSharedBagRef()
    {
        return Resources.Load(characterSharedBagPath);
    }
    public UnityEngine.Object GetCharacterSharedBottleRef()
    {
        return Resources.Load(characterSharedBottlePath);
    }
    public UnityEngine.Object GetCharacterSharedTowelRef()
    {
        return Resources.Load(characterSharedTowelPath);
    }
    #endregion

    #region Private

    #endregion

    #endregion
}
