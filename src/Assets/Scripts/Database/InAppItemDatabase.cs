/*
 * Builds in-app purchase catalogues in Awake, one Hashtable per category, keyed by int item IDs
 * that start at 1. The tables are then placed in CategoryList, and every public getter finds a
 * category by its 1-based position in that list. Only the coin and character tables get entries.
 * The coin entries' store IDs depend on the platform selected in SetupManager. The by-category
 * getters walk keys 1 to Count, so each table's keys must run without gaps. GetInAppItemDataByID
 * searches every table for a matching store ID string.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One purchasable product: ItemId is its key in the category table, InAppId is the store product
/// ID, and ItemValue, ItemPrice and ItemTitle hold display or reward text.
/// </summary>
public class InAppItemData
{
	public int ItemId;
	public string InAppId;
    public enum InAppCategory
    {
        NONCONSUMABLE = 0, 
        CONSUMABLE = 1
    };
	public static class CategoryType
	{
		/// <summary>
		/// Matches CharacterList's 1-based position in CategoryList: it is the twelfth table added
		/// in SetCategoryList.
		/// </summary>
		public const int CHARACTER = 12;
	}
	public InAppCategory ItemCategory;
	public string ItemValue;
	public string ItemPrice;
    public string ItemTitle;

    public InAppItemData(int _itemId, string _inAppId, InAppCategory _itemCatergory, string _itemValue, string _itemPrice = "", string _itemTitle = "")
	{
		ItemId = _itemId;
		InAppId = _inAppId;
		ItemCategory = _itemCatergory;
		ItemValue = _itemValue;
		ItemPrice = _itemPrice;
		ItemTitle = _itemTitle;
	}
}

public class InAppItemDatabase : MonoBehaviour {


// Games category

	Hashtable InGameCoinList; 

// Cloth Category
	Hashtable FaceList;
	Hashtable HandList;
	Hashtable HeadList;
	Hashtable JerseyList;
	Hashtable SingletList;
	Hashtable PantList;

	Hashtable RacquestList;

	Hashtable ShoeList;

	Hashtable CharacterList;

    Hashtable StadiumList;

    Hashtable UniversalList;



// categroy
	System.Collections.Generic.List<Hashtable> CategoryList;

	/// <summary>
	/// SetCategoryList must run last, because it stores the tables the Init methods create.
	/// InitInGameCoinList reads SetupManager.Instance, so that singleton must already exist when
	/// this Awake runs.
	/// </summary>
	private void Awake()
	{
		InitInGameCoinList();
        InitStadiumList();

		InitFaceList();
		InitHandList();
		InitHeadList();
		InitJerseyList();
		InitSingletList();
		InitPantList();

		InitRacquetList();

		InitShoeList();

		InitCharacterList();

        InitUniversalList();

		SetCategoryList();
	}

	/// <summary>
	/// The order of Add calls defines the category IDs the getters accept, which are this position
	/// plus one. For example, ID 1 is the coin table, 2 is the stadium table and 12 is the
	/// character table. Reordering these lines changes what every category ID means.
	/// </summary>
	private void SetCategoryList()
	{
		CategoryList = new System.Collections.Generic.List<Hashtable>();
		CategoryList.Add(InGameCoinList);
        CategoryList.Add(StadiumList);
        CategoryList.Add(UniversalList);

		CategoryList.Add(FaceList);
		CategoryList.Add(HandList);
		CategoryList.Add(HeadList);
		CategoryList.Add(JerseyList);
		CategoryList.Add(SingletList);
		CategoryList.Add(PantList);

		CategoryList.Add(RacquestList);

		CategoryList.Add(ShoeList);

		CategoryList.Add(CharacterList);
	}

	#region InGameCoin

	private void InitInGameCoinList()
	{
		InGameCoinList = new Hashtable();

        // Both branches give the same five coin amounts and prices; only the store product IDs
        // differ by platform.
        if (SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.SAMSUNG_STORE)
        {
            InGameCoinList.Add(1, new InAppItemData(1, "000001010167", InAppItemData.InAppCategory.CONSUMABLE, "3000", "$ 0.99", "J$ 3000"));
            InGameCoinList.Add(2, new InAppItemData(2, "000001010168", InAppItemData.InAppCategory.CONSUMABLE, "6500", "$ 1.99", "J$ 6500"));
            InGameCoinList.Add(3, new InAppItemData(3, "000001010169", InAppItemData.InAppCategory.CONSUMABLE, "18000", "$ 4.99", "J$ 18000"));
            InGameCoinList.Add(4, new InAppItemData(4, "000001010170", InAppItemData.InAppCategory.CONSUMABLE, "40000", "$ 9.99", "J$ 40000"));
            InGameCoinList.Add(5, new InAppItemData(5, "000001010171", InAppItemData.InAppCategory.CONSUMABLE, "100000", "$ 19.99", "J$ 100000"));
        }
        else
        {
            InGameCoinList.Add(1, new InAppItemData(1, "com.syvivex.jumpsmashlegend.jscoin_1", InAppItemData.InAppCategory.CONSUMABLE, "3000", "$ 0.99", "J$ 3000"));
            InGameCoinList.Add(2, new InAppItemData(2, "com.syvivex.jumpsmashlegend.jscoin_2", InAppItemData.InAppCategory.CONSUMABLE,  "6500", "$ 1.99", "J$ 6500"));
            InGameCoinList.Add(3, new InAppItemData(3, "com.syvivex.jumpsmashlegend.jscoin_3", InAppItemData.InAppCategory.CONSUMABLE,  "18000", "$ 4.99", "J$ 18000"));
            InGameCoinList.Add(4, new InAppItemData(4, "com.syvivex.jumpsmashlegend.jscoin_4", InAppItemData.InAppCategory.CONSUMABLE,  "40000", "$ 9.99", "J$ 40000"));
            InGameCoinList.Add(5, new InAppItemData(5, "com.syvivex.jumpsmashlegend.jscoin_5", InAppItemData.InAppCategory.CONSUMABLE, "100000", "$ 19.99", "J$ 100000"));
        }
	}

	#endregion

	private void InitFaceList()
    {
		FaceList = new Hashtable();
    }

	private void InitHeadList()
    {
		HeadList = new Hashtable();
    }

	private void InitHandList()
    {
		HandList = new Hashtable();
    }

	private void InitJerseyList()
    {
		JerseyList = new Hashtable();
    }

	private void InitSingletList()
    {
		SingletList = new Hashtable();
    }

	private void InitPantList()
    {
		PantList = new Hashtable();
    }

	private void InitRacquetList()
    {
		RacquestList = new Hashtable();
    }

	private void InitShoeList()
    {
		ShoeList = new Hashtable();
    }

	private void InitCharacterList()
	{
		CharacterList = new Hashtable();
        // Key 1 fits the gap-free 1..Count key scheme the category walkers rely on.
        CharacterList.Add(1, new InAppItemData(1, "com.syvivex.jumpsmashlegend.character1",  InAppItemData.InAppCategory.NONCONSUMABLE,  "32", "$ 0.99", "Unlock Ong Ewe Hock"));
		
	}

    #region Stadium

	private void InitStadiumList()
    {
		StadiumList = new Hashtable();

    }

	#endregion

    #region Universal

    private void InitUniversalList()
    {
        UniversalList = new Hashtable();

    }

    #endregion

    /// <summary>
    /// _type is a 1-based category position. The method returns null when that table has no entry
    /// under _id.
    /// </summary>
    public InAppItemData GetInAppItemData(int _type, int _id)
	{
		Debug.Log("GetInAppItemData info: Get InAppItemData from database...");
		InAppItemData comparingData = null;
		
		if (CategoryList[_type-1].ContainsKey(_id))
        {
			Debug.Log("Accessed Completed to GetInAppItemData : " + CategoryList[_type-1]);
			Hashtable tempHash = new Hashtable();
			
			tempHash = CategoryList[_type-1];
			
			comparingData = tempHash[_id] as InAppItemData;
			tempHash = null;
		}
		return comparingData;
	}

	// Get the ID list from the categoryID that was selected
	// Check the selected ID (1 - # of bundle) for each category and returned specific category ID (Save it into a variable that represents each category)
	public string[] GetInAppItemIdListByCategory(int categoryID)
	{
		Hashtable tempHash = new Hashtable();
	
		tempHash = CategoryList[categoryID-1];
		
		string[] IdList = new string[tempHash.Count];
		
		// Reads keys 1 to Count in order, so for the coin table, index 0 gets key 1's store ID and
		// index 4 gets key 5's. Keys must be contiguous from 1 for this to work.
		for(int i = 0; i < tempHash.Count; i++)
        {
			InAppItemData comparingData = tempHash[i + 1] as InAppItemData;
			IdList[i] = comparingData.InAppId;
			Debug.Log("ID list : " +  comparingData.InAppId);
		}
		return IdList;
	}

    /// <summary>
    /// Uses the same 1..Count key walk as the ID list above, but returns the item objects
    /// themselves in key order.
    /// </summary>
    public InAppItemData[] GetInAppItemDataListByCategory(int categoryID)
    {
        Hashtable tempHash = new Hashtable();

        tempHash = CategoryList[categoryID - 1];

        InAppItemData[] IAPItemList = new InAppItemData[tempHash.Count];

        for (int i = 0; i < tempHash.Count; i++)
        {
            InAppItemData comparingData = tempHash[i + 1] as InAppItemData;
            IAPItemList[i] = comparingData;

        }
        return IAPItemList;
    }

	// Get ItemValue from ItemId
	public string GetInAppItemValueByProductID(int categoryID, int productID)
	{
		Hashtable tempHash = new Hashtable();
		string value = string.Empty;

		// productID here is the int key in the category table, not a store product ID string.
		tempHash = CategoryList[categoryID-1];
		
		InAppItemData comparingData = tempHash[productID] as InAppItemData;

		return comparingData.ItemValue;
	}

    /// <summary>
    /// Scans the categories in CategoryList order and each table by keys 1 to Count. It returns the
    /// first item whose store ID matches exactly, or null. Empty tables are skipped because their
    /// Count is 0.
    /// </summary>
    public InAppItemData GetInAppItemDataByID(string productID)
    {
        for (int i = 0; i < CategoryList.Count; i++)
        {
            Hashtable tempHash = CategoryList[i];
            for (int j = 0; j < tempHash.Count; j++)
            {
                InAppItemData InAppDataTemp = tempHash[j + 1] as InAppItemData;
                
                if (InAppDataTemp.InAppId == productID)
                {
                    Debug.Log("Get the InAppData ID: " + productID);
                    return InAppDataTemp;
                }
            }
        }
        return null;
    }

	// Get ItemName from ItemId
	public string GetInAppItemNameByProductID(int categoryID, int productID)
	{
		Hashtable tempHash = new Hashtable();
		string value = string.Empty;

		// Same key lookup as the value getter, but returns the item's title.
		tempHash = CategoryList[categoryID-1];
		
		InAppItemData comparingData = tempHash[productID] as InAppItemData;
		
		return comparingData.ItemTitle;
	}

	// Get ItemPrice from ItemId
	public string GetInAppItemPriceByProductID(int categoryID, int productID)
	{
		Hashtable tempHash = new Hashtable();
		string value = string.Empty;

		// Same key lookup again; the price is the stored text, for example "$ 0.99".
		tempHash = CategoryList[categoryID-1];
		
		InAppItemData comparingData = tempHash[productID] as InAppItemData;
		
		return comparingData.ItemPrice;
	}
	

}
