/*
 * Holds the game's item catalogue as a scene singleton with two serialized lists: cosmetic
 * categories, whose items and item sets share the IItemData interface, and JsPlus categories of
 * countable items with an amount. Lookups are linear scans in list order and return the first
 * match. Static helpers read which texture a character currently wears on a slot and map it back
 * to an ItemData or ItemSetData. The equip code uses this to reset a previously worn set to the
 * character's defaults before equipping. The static methods read Instance, so an ItemDatabase must
 * have run Awake before they are called, or they throw NullReferenceException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemDatabase : MonoBehaviour
{
    /// <summary>
    /// Set only by the first ItemDatabase to run Awake; the static lookups below dereference it
    /// without a null check.
    /// </summary>
    public static ItemDatabase Instance { get; private set; }

    /// <summary>
    /// Public fields are filled by Unity serialization; each lookup walks this list in order, so
    /// the earlier entry wins on duplicate IDs or types.
    /// </summary>
    public List<CategoryData> categoryList;
    public List<JsPlusCategoryData> jsPlusCategoryList;

    void Awake()
    {
        // Unity's bool conversion treats a destroyed object as false, so a new instance can take
        // over after the old one is destroyed. A duplicate removes its whole GameObject, not just
        // this component.
        if (Instance)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Builds a new list on each call, so callers may change it without touching
    /// jsPlusCategoryList; the entries themselves are the same objects.
    /// </summary>
    public List<JsPlusCategoryData> GetVisibleJsPlusCategoryList()
    {
        List<JsPlusCategoryData> returnList = new List<JsPlusCategoryData>();

        foreach (JsPlusCategoryData categoryData in jsPlusCategoryList)
        {
            if (categoryData.isVisible)
            {
                returnList.Add(categoryData);
            }
        }

        return returnList;
    }

    public List<CategoryData> GetVisibleCategoryList()
    {
        List<CategoryData> returnList = new List<CategoryData>();

        foreach (CategoryData categoryData in categoryList)
        {
            if (categoryData.isVisible)
            {
                returnList.Add(categoryData);
            }
        }

        return returnList;
    }
     
    /// <summary>
    /// Returns the first category whose type matches, or null when none does.
    /// </summary>
    public CategoryData GetCategoryDataByItemType(ItemType itemType)
    {
        foreach (CategoryData categoryData in categoryList)
        {
            if (categoryData.categoryItemType == itemType)
            {
                return categoryData;
            }
        }

        return null;
    }


    /// <summary>
    /// Unlike the other lookups this never returns null: an unknown ID falls back to the first
    /// category, and an empty categoryList throws ArgumentOutOfRangeException.
    /// </summary>
    public CategoryData GetCategoryDataByCategoryID(string categoryID)
    {
        foreach (CategoryData categoryData in categoryList)
        {
            if (categoryData.categoryID == categoryID)
            {
                return categoryData;
            }
        }

        return categoryList[0];
    }


    /// <summary>
    /// Searches only each category's single items, not the members of item sets;
    /// GetItemSetDataByTexturePath covers those.
    /// </summary>
    public static ItemData GetItemDataByTexturePath(string texturePath)
    {
        foreach (CategoryData categoryData in Instance.categoryList)
        {
            foreach (ItemData itemData in categoryData.itemList)
            {
                if (itemData.itemTexturePath == texturePath)
                {
                    return itemData;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the set that owns an item with this texture, not the item itself, so callers can
    /// reset every member of that set.
    /// </summary>
    public static ItemSetData GetItemSetDataByTexturePath(string texturePath)
    {
        foreach (CategoryData categoryData in Instance.categoryList)
        {
            foreach (ItemSetData itemSetData in categoryData.itemSetList)
            {
                foreach (ItemData itemData in itemSetData.itemList)
                {
                    if (itemData.itemTexturePath == texturePath)
                    {
                        return itemSetData;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the texture path a character's part data currently holds for the slot an item type
    /// uses. Types with no case here, including Face, Hand, Head and ItemSet, give an empty string.
    /// </summary>
    public static string GetTexturePathByItemType(CharacterPartController.CharacterPartData characterPartData, ItemType itemType)
    {
        string returnTexturePath = string.Empty;

        switch (itemType)
        {
            case ItemType.Face:
                break;
            case ItemType.Hand:
                break;
            case ItemType.Head:
                break;
            case ItemType.ItemSet:
                break;
            // The three shirt types share one check: a Singlet part wins, then Jersey, and
            // otherwise the XmasShirt path is read without a HasPart check. For example, a Jersey
            // item type on a character wearing a Singlet returns the singlet's texture path.
            case ItemType.Jersey:
            case ItemType.Singlet:
            case ItemType.XmasShirt:

                if (characterPartData.HasPart(CharacterPartController.CharacterPart.Singlet))
                {
                    returnTexturePath = characterPartData.GetPartTexturePath(CharacterPartController.CharacterPart.Singlet);
                }
                else if (characterPartData.HasPart(CharacterPartController.CharacterPart.Jersey))
                {
                    returnTexturePath = characterPartData.GetPartTexturePath(CharacterPartController.CharacterPart.Jersey);
                }
                else
                {
                    returnTexturePath = characterPartData.GetPartTexturePath(CharacterPartController.CharacterPart.XmasShirt);
                }
                break;
            case ItemType.Shoes:
            // Shoes are preferred; XmasShoes is read only when no Shoes part is present.
            case ItemType.XmasShoes:
                if (characterPartData.HasPart(CharacterPartController.CharacterPart.Shoes))
                {
                    returnTexturePath = characterPartData.GetPartTexturePath(CharacterPartController.CharacterPart.Shoes);
                }
                else
                {
                    returnTexturePath = characterPartData.GetPartTexturePath(CharacterPartController.CharacterPart.XmasShoes);
                }
                break;
            case ItemType.Pants:
                // Same fallback as shoes: the Pants part is preferred, and XmasPants is read
                // otherwise.
                if (characterPartData.HasPart(CharacterPartController.CharacterPart.Pants))
                {
                    returnTexturePath = characterPartData.GetPartTexturePath(CharacterPartController.CharacterPart.Pants);
                }
                else
                {
                    returnTexturePath = characterPartData.GetPartTexturePath(CharacterPartController.CharacterPart.XmasPants);
                }
                break;
            // ItemType.Racket reads the part named Racquet.
            case ItemType.Racket: returnTexturePath = characterPartData.GetPartTexturePath(CharacterPartController.CharacterPart.Racquet);
                break;
        }

        return returnTexturePath;
    }

    public string GetJSItemID(int index)
    {
        // Each JsPlus category is represented by the first entry of its itemList. An index out of
        // range, or a category with an empty itemList, throws ArgumentOutOfRangeException.
        return jsPlusCategoryList[index].itemList[0].itemId;
    }

    /// <summary>
    /// Matches the ID against only the first item of each category, like the other JsPlus lookups
    /// below. Returns NONE when no category matches.
    /// </summary>
    public JsPlusItemType GetJsPlusItemType(string id)
    {
        foreach (JsPlusCategoryData categoryData in jsPlusCategoryList)
        {
            if (categoryData.itemList[0].itemId == id)
            {
                return categoryData.itemList[0].GetItemType();
            }
        }
        return JsPlusItemType.NONE;
    }

    /// <summary>
    /// Returns 0 for an unknown ID, so callers cannot tell a missing item from one priced at zero.
    /// </summary>
    public int GetJsPlusItemPrice(string id)
    {
        foreach (JsPlusCategoryData categoryData in jsPlusCategoryList)
        {
            if (categoryData.itemList[0].itemId == id)
            {
                return categoryData.itemList[0].itemPrice;
            }
        }
        return 0;
    }

    /// <summary>
    /// Matches on the category's type rather than an item ID, and returns the string "0" when no
    /// category has that type.
    /// </summary>
    public string GetJsPlusItemTypeID(JsPlusItemType types)
    {
        foreach (JsPlusCategoryData categoryData in jsPlusCategoryList)
        {
            if (categoryData.categoryItemType == types)
            {
                return categoryData.itemList[0].itemId;
            }
        }
        return "0";
    }

    /// <summary>
    /// Returns 0 for an unknown ID, while a found item defaults to an amount of 1 unless set
    /// otherwise.
    /// </summary>
    public int GetJsPlusItemAmount(string id)
    {
        foreach (JsPlusCategoryData categoryData in jsPlusCategoryList)
        {
            if (categoryData.itemList[0].itemId == id)
            {
                return categoryData.itemList[0].itemAmount;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns null when no category's first item has this ID.
    /// </summary>
    public string GetJsPlusCategoryNameByItemID(string id)
    {
        foreach (JsPlusCategoryData categoryData in jsPlusCategoryList)
        {
            if (categoryData.itemList[0].itemId == id)
            {
                return categoryData.categoryName;
            }
        }
        return null;
    }

    //Category
    [Serializable]
    public class CategoryData
    {
        public string categoryName = string.Empty;
        public string categoryID = string.Empty;
        public ItemType categoryItemType;
        public string categoryTextureNameSelect = string.Empty;
        public string categoryTextureNameDeselect = string.Empty;
        /// <summary>
        /// Categories are visible by default, while items and sets default to hidden because their
        /// isVisible has no initializer.
        /// </summary>
        public bool isVisible = true;
        public string[] conflictedCategoryIdList;
        public List<ItemData> itemList;
        public List<ItemSetData> itemSetList;

        /// <summary>
        /// Single items come first and sets after, each in list order; callers that show this list
        /// see the same order.
        /// </summary>
        public List<IItemData> GetAllItemList()
        {
            List<IItemData> returnItemDataList = new List<IItemData>();

            foreach (ItemData itemData in itemList)
            {
                returnItemDataList.Add(itemData);
            }

            foreach (ItemSetData itemSetData in itemSetList)
            {
                returnItemDataList.Add(itemSetData);
            }

            return returnItemDataList;
        }

        /// <summary>
        /// Together with GetHiddenItemList it splits GetAllItemList by visibility, so each item or
        /// set lands in exactly one of the two results.
        /// </summary>
        public List<IItemData> GetVisibleItemList()
        {
            List<IItemData> returnItemDataList = new List<IItemData>();

            foreach (ItemData itemData in itemList)
            {
                if (itemData.isVisible)
                {
                    returnItemDataList.Add(itemData);
                }
            }

            foreach (ItemSetData itemSetData in itemSetList)
            {
                if (itemSetData.isVisible)
                {
                    returnItemDataList.Add(itemSetData);
                }
            }

            return returnItemDataList;
        }

        public List<IItemData> GetHiddenItemList()
        {
            List<IItemData> returnItemDataList = new List<IItemData>();

            foreach (ItemData itemData in itemList)
            {
                if (!itemData.isVisible)
                {
                    returnItemDataList.Add(itemData);
                }
            }

            foreach (ItemSetData itemSetData in itemSetList)
            {
                if (!itemSetData.isVisible)
                {
                    returnItemDataList.Add(itemSetData);
                }
            }

            return returnItemDataList;
        }

        /// <summary>
        /// Single item IDs are checked before set IDs, so if an item and a set share an ID, the
        /// item is returned.
        /// </summary>
        public IItemData GetItemDataByItemID(string itemID)
        {
            foreach (ItemData itemData in itemList)
            {
                if (itemData.itemId == itemID)
                {
                    return itemData;
                }
            }

            foreach (ItemSetData itemSetData in itemSetList)
            {
                if (itemSetData.itemSetID == itemID)
                {
                    return itemSetData;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Same layout as CategoryData but without sets or conflict IDs; the database-level JsPlus
    /// lookups read only the first entry of itemList.
    /// </summary>
    [Serializable]
    public class JsPlusCategoryData
    {
        public string categoryName = string.Empty;
        public string categoryID = string.Empty;
        public JsPlusItemType categoryItemType;
        public string categoryTextureNameSelect = string.Empty;
        public string categoryTextureNameDeselect = string.Empty;
        public bool isVisible = true;
        public List<JsPlusItemData> itemList;

        public List<JsPlusItemData> GetItemList()
        {
            // Returns the stored list itself, not a copy, so changes made by a caller change the
            // catalogue.
            return this.itemList;
        }

        public List<JsPlusItemData> GetVisibleItemList()
        {
            List<JsPlusItemData> returnItemDataList = new List<JsPlusItemData>();

            foreach (JsPlusItemData itemData in itemList)
            {
                if (itemData.isVisible)
                {
                    returnItemDataList.Add(itemData);
                }
            }

            return returnItemDataList;
        }

        public List<JsPlusItemData> GetHiddenItemList()
        {
            List<JsPlusItemData> returnItemDataList = new List<JsPlusItemData>();

            foreach (JsPlusItemData itemData in itemList)
            {
                if (!itemData.isVisible)
                {
                    returnItemDataList.Add(itemData);
                }
            }

            return returnItemDataList;
        }

        public JsPlusItemData GetItemDataByItemID(string itemID)
        {
            foreach (JsPlusItemData itemData in itemList)
            {
                if (itemData.itemId == itemID)
                {
                    return itemData;
                }
            }

            return null;
        }
    }

    // Item
    [Serializable]
    public class ItemSetData : IItemData
    {
        /// <summary>
        /// A set bundles several ItemData pieces that are equipped, checked and unequipped
        /// together. Its ID for IItemData is itemSetID.
        /// </summary>
        public string itemSetName = string.Empty;
        public string itemSetID = string.Empty;
        public ItemType itemType;
        public int itemPrice;
        public string itemPreviewAtlasName = string.Empty;
        public string itemPreviewTextureName = string.Empty;
        public bool isVisible;
        public List<ItemData> itemList;

        // IItemData
        public string GetItemID()
        {
            return itemSetID;
        }

        public ItemType GetItemType()
        {
            return itemType;
        }

        public int GetItemPrice()
        {
            return itemPrice;
        }

        public bool GetIsVisible()
        {
            return isVisible;
        }

        public string GetItemPreviewAtlasName()
        {
            return itemPreviewAtlasName;
        }

        public string GetItemPreviewTextureName()
        {
            return itemPreviewTextureName;
        }

        /// <summary>
        /// For each member, when a real characterID is given, it finds the texture the character
        /// wears on that member's slot. If that texture belongs to a set, it resets every piece of
        /// that set to the character's default part data, then equips the member. The reset comes
        /// first so pieces of the old set are not left mixed with the new one. With characterID 0
        /// no reset happens and members are equipped directly.
        /// </summary>
        public void EquipItem(CharacterPartController.CharacterPartData partData, int characterID = 0)
        {
            foreach(var item in itemList)
            {

                if (characterID != 0)
                {
                    //Check to see if it an item set
                    ItemDatabase.ItemSetData itemSetData = ItemDatabase.GetItemSetDataByTexturePath(ItemDatabase.GetTexturePathByItemType(partData, item.itemType));
                    if (itemSetData != null)
                    {
                        //Reset textures of old item set
                        foreach (ItemDatabase.ItemData itemData in itemSetData.itemList)
                        {
                            CharacterPartController.ResetToDefaultPartData(partData, itemData, CharacterDatabase.Instance.GetCharacterDataByID(characterID).defaultPartDataList);
                        }
                    }
                }

                CharacterPartController.EquipItemOnCharacterPart(characterID, partData, item);
            }
        }

        /// <summary>
        /// Checks every member with no early exit; the result is true only if all members pass, and
        /// an empty set returns true.
        /// </summary>
        public bool CheckUnequipItem(ItemDatabase.ItemType newItemType)
        {
            bool returnCheck = true;

            foreach (ItemData itemData in itemList)
            {
                if (!DataManager.CheckEquipByNewItemType(itemData, newItemType))
                {
                    returnCheck = false;
                }
            }

            return returnCheck;
        }

        /// <summary>
        /// Unequips by each member's item type on DataManager's purchased-items data, passing true
        /// where a single ItemData passes false.
        /// </summary>
        public void UnequipConflictedItems(List<ItemSaveData> itemSaveDataList)
        {
            foreach (ItemData itemData in itemList)
            {
                DataManager.UnequipByNewItemType(DataManager.Instance.itemsPurchasedData, itemData.itemType, true);
            }
        }

        /// <summary>
        /// An empty set is never a default. Otherwise each member with a texture path must match
        /// the texture in the character's default part data; members without a texture are not
        /// checked. For example, a two-piece set where one piece differs from the default returns
        /// false.
        /// </summary>
        public bool IsDefaultItemForCharacter(CharacterData characterData)
        {
            bool returnCheck = true;

            if (itemList.Count == 0)
            {
                returnCheck = false;
            }

            foreach (ItemData itemData in itemList)
            {
                if (itemData.itemTexturePath != string.Empty && ItemDatabase.GetTexturePathByItemType(characterData.defaultPartDataList, itemData.itemType) != itemData.itemTexturePath)
                {
                    returnCheck = false;
                }
            }

            return returnCheck;
        }
    }

    [Serializable]
    public class ItemData: IItemData
    {
        public string itemId = string.Empty;
        public string itemPrefabPath = string.Empty;
        public string itemTexturePath = string.Empty;
        public string itemNormalMapPath = string.Empty;
        public ItemType itemType;
        public NameTagColorType ItemNameTagColor;
        public int itemPrice;
        public string itemPreviewAtlasName = string.Empty;
        public string itemPreviewTextureName = string.Empty;
        /// <summary>
        /// Defaults to false, so an item is hidden unless its serialized data marks it visible.
        /// </summary>
        public bool isVisible;

        // IItemData
        public string GetItemID()
        {
            return itemId;
        }

        public ItemType GetItemType()
        {
            return itemType;
        }

        public int GetItemPrice()
        {
            return itemPrice;
        }

        public bool GetIsVisible()
        {
            return isVisible;
        }

        public string GetItemPreviewAtlasName()
        {
            return itemPreviewAtlasName;
        }

        public string GetItemPreviewTextureName()
        {
            return itemPreviewTextureName;
        }

        /// <summary>
        /// Same reset-before-equip step as ItemSetData.EquipItem, applied to one item: equipping
        /// over any piece of a worn set returns that whole set to defaults first.
        /// </summary>
        public void EquipItem(CharacterPartController.CharacterPartData partData, int characterID = 0)
        {
            if(characterID !=0)
            {
                //Check to see if it an item set
                ItemDatabase.ItemSetData itemSetData = ItemDatabase.GetItemSetDataByTexturePath(ItemDatabase.GetTexturePathByItemType(partData, itemType));
                if (itemSetData != null)
                {
                    //Reset textures of old item set
                    foreach (ItemDatabase.ItemData itemData in itemSetData.itemList)
                    {
                        CharacterPartController.ResetToDefaultPartData(partData, itemData, CharacterDatabase.Instance.GetCharacterDataByID(characterID).defaultPartDataList);
                    }
                }
            }

            CharacterPartController.EquipItemOnCharacterPart(characterID, partData, this);
        }

        public bool CheckUnequipItem(ItemDatabase.ItemType newItemType)
        {
            // Passes the decision to DataManager for this one item; ItemSetData combines the same
            // check over all its members.
            return DataManager.CheckEquipByNewItemType(this, newItemType);
        }

        public void UnequipConflictedItems(List<ItemSaveData> itemSaveDataList)
        {
            DataManager.UnequipByNewItemType(DataManager.Instance.itemsPurchasedData, itemType, false);
        }

        /// <summary>
        /// An item with no texture path is never treated as a character default, even if the
        /// default slot is empty too.
        /// </summary>
        public bool IsDefaultItemForCharacter(CharacterData characterData)
        {
            if (itemTexturePath != string.Empty && ItemDatabase.GetTexturePathByItemType(characterData.defaultPartDataList, itemType) == itemTexturePath)
            {
                return true;
            }

            return false;
        }
    }

    [Serializable]
    public class JsPlusItemData
    {
        /// <summary>
        /// Countable consumable entries, separate from IItemData, so they cannot be equipped or
        /// shown in cosmetic category lists.
        /// </summary>
        public string itemId = string.Empty;
        public JsPlusItemType itemType;
        public int itemPrice;
        /// <summary>
        /// Defaults to 1 when the serialized data gives no amount.
        /// </summary>
        public int itemAmount = 1;
        public bool isVisible;
        public string itemPreviewTextureName = string.Empty;

        public string GetItemID()
        {
            return itemId;
        }

        public JsPlusItemType GetItemType()
        {
            return itemType;
        }

        public int GetItemPrice()
        {
            return itemPrice;
        }

        public int GetItemAmount()
        {
            return itemAmount;
        }

        public bool GetIsVisible()
        {
            return isVisible;
        }

        public string GetItemPreviewTextureName()
        {
            return itemPreviewTextureName;
        }
    }
    
    // Save data

    [Serializable]
    public class ItemSaveData
    {
        public string categoryID;
        public string itemID;
        /// <summary>
        /// Records a purchased cosmetic item under its category, with whether it is currently worn.
        /// </summary>
        public bool isEquipped;

        public ItemSaveData() { }

        public ItemSaveData(string categoryID, string itemID, bool isEquipped)
        {
            this.categoryID = categoryID;
            this.itemID = itemID;
            this.isEquipped = isEquipped;
        }

        public string ToSaveString()
        {
            // Writes categoryID, itemID and the equipped flag as 1 or 0, comma-separated; for
            // example "shirts", "S01", true gives "shirts,S01,1".
            return string.Format("{0},{1},{2}", categoryID, itemID, isEquipped ? 1 : 0);
        }
    }

    [Serializable]
    public class UniversalItemSaveData
    {
        public string itemID;
        public int amount;

        public UniversalItemSaveData() { }

        public UniversalItemSaveData(string itemID, int amount)
        {
            this.itemID = itemID;
            this.amount = amount;
        }

        public string ToSaveString()
        {
            // Writes the ID and count comma-separated; for example "X", 3 gives "X,3".
            return string.Format("{0},{1}", itemID, amount);
        }
    }

    /// <summary>
    /// Shared by ItemData and ItemSetData so category lists can mix single items and sets and call
    /// equip, conflict and default checks without knowing which kind they hold.
    /// </summary>
    public interface IItemData
    {
        string GetItemID();
        ItemType GetItemType();
        int GetItemPrice();
        bool GetIsVisible();
        string GetItemPreviewAtlasName();
        string GetItemPreviewTextureName();
        void EquipItem(CharacterPartController.CharacterPartData partData, int characterID = 0);
        bool CheckUnequipItem(ItemType newItemType);
        void UnequipConflictedItems(List<ItemSaveData> itemSaveDataList);
        bool IsDefaultItemForCharacter(CharacterData characterData);
    }

    /// <summary>
    /// Unity stores enum fields as integers in serialized data, so inserting or reordering members
    /// shifts the meaning of values already saved in assets. None, the zero value, is the default
    /// for an unset itemType.
    /// </summary>
    public enum ItemType
    {
        None,
        Face,
        Hand,
        Head,
        Jersey,
        Pants,
        Racket,
        Shoes,
        Singlet,
        ItemSet,
        XmasShirt,
        XmasShoes,
        ActionPack,
        PlayerTag,
    }

    public enum JsPlusItemType
    {
        /// <summary>
        /// GetJsPlusItemType returns this zero value when no category matches the ID.
        /// </summary>
        NONE,
        INSURANCE,
        ENERGY_DRINK,
        MEDICAL_KIT,
        SUPERSHOT,
        MULTIPLE_POINTS,
    }

    public enum NameTagColorType
    {
        /// <summary>
        /// Zero value, so ItemNameTagColor is none unless the serialized data sets a colour.
        /// </summary>
        none,
        white,
        black,
    }
}
