/*
 * Keeps track of which outfit pieces a character draws and which main texture each piece shows.
 * CharacterPartData is a serializable outfit description: one texture path per part and a list of
 * visible parts. The static EquipItemOnCharacterPart and ResetToDefaultPartData change that
 * description when an item is put on or taken off, and use GetConflictedCharacterParts to find the
 * parts that share a body area. UpdateAllParts applies a description to the scene by hiding every
 * shown part, loading each visible part's texture from Resources and re-enabling its renderers.
 * Awake must run before any show, hide or update call, because it builds the part-to-renderer map
 * they all index.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterPartController : MonoBehaviour {

	[System.Serializable]
	public class CharacterPartData {

		[PathAttribute(PathAttribute.PresetPath.Resources)]
		public string handMainTexturePath = "";
		[PathAttribute(PathAttribute.PresetPath.Resources)]
		public string jerseyMainTexturePath = "";
		[PathAttribute(PathAttribute.PresetPath.Resources)]
		public string legMainTexturePath = "";
		[PathAttribute(PathAttribute.PresetPath.Resources)]
		public string pantsMainTexturePath = "";
		[PathAttribute(PathAttribute.PresetPath.Resources)]
		public string shoesMainTexturePath = "";
		[PathAttribute(PathAttribute.PresetPath.Resources)]
		public string singletMainTexturePath = "";
		[PathAttribute(PathAttribute.PresetPath.Resources)]
		public string tagMainTexturePath = "";
		/// <summary>
		/// The black and white tag paths are not entered in the lookup dictionary;
		/// EquipItemOnCharacterPart reads them straight from a character's default data, depending
		/// on the item's name tag colour.
		/// </summary>
		[PathAttribute(PathAttribute.PresetPath.Resources)]
		public string tagMainTextureBlackPath = "";
		[PathAttribute(PathAttribute.PresetPath.Resources)]
		public string tagMainTextureWhitePath = "";
		[PathAttribute(PathAttribute.PresetPath.Resources)]
		public string racquetMainTexturePath = "";
		public string bagMainTexturePath = "";
		public string bagNormalMapPath = "";
		public string xmasShirtTexturePath = "";
		public string xmasPantsTexturePath = "";
		public string xmasShoesTexturePath = "";
		public string fullGloveTexturePath = "";
		public string halfGloveTexturePath = "";

		/// <summary>
		/// Prefix that GetCombinedPath puts in place of the leading ".." of a path that starts with
		/// "../".
		/// </summary>
		public string folderPath = "";

		/// <summary>
		/// Filled lazily by the AllPartsTexturePaths getter. The 20 is only an initial capacity:
		/// InitDictionary adds 26 entries and the dictionary grows to fit.
		/// </summary>
		private Dictionary<CharacterPart, string> allPartsTexturePaths = new Dictionary<CharacterPart, string> (20);

		/// <summary>
		/// Must be non-null before ShowParts, HideParts, HasPart or Clone is called, because they
		/// use it directly. These calls change data only and touch no renderer.
		/// </summary>
		public List<CharacterPart> visibleParts;

		private Dictionary<CharacterPart, string> AllPartsTexturePaths {
			get {
				// An empty dictionary is read as "not yet filled", so it is rebuilt from the
				// fields. This also happens after CopyAllPartsTexturePaths is given an empty map,
				// which brings the field values back.
				if (allPartsTexturePaths.Count == 0) {
					InitDictionary ();
				}
				return allPartsTexturePaths;
			}
		}

		/// <summary>
		/// Add throws on a duplicate key, so this may run only while the dictionary is empty, which
		/// the getter ensures. Parts with no path field, such as Bottle or the costume parts, are
		/// mapped to an empty string.
		/// </summary>
		private void InitDictionary () {
			allPartsTexturePaths.Add (CharacterPart.Hands, handMainTexturePath);
			allPartsTexturePaths.Add (CharacterPart.Legs, legMainTexturePath);
			allPartsTexturePaths.Add (CharacterPart.Jersey, jerseyMainTexturePath);
			allPartsTexturePaths.Add (CharacterPart.Singlet, singletMainTexturePath);
			allPartsTexturePaths.Add (CharacterPart.Pants, pantsMainTexturePath);
			allPartsTexturePaths.Add (CharacterPart.Shoes, shoesMainTexturePath);
			allPartsTexturePaths.Add (CharacterPart.NameTag, tagMainTexturePath);
			allPartsTexturePaths.Add (CharacterPart.Racquet, racquetMainTexturePath);
			allPartsTexturePaths.Add (CharacterPart.Bag, bagMainTexturePath);
			allPartsTexturePaths.Add (CharacterPart.Bottle, "");
			allPartsTexturePaths.Add (CharacterPart.Towel, "");
			allPartsTexturePaths.Add (CharacterPart.XmasShirt, xmasShirtTexturePath);
			allPartsTexturePaths.Add (CharacterPart.XmasPants, xmasPantsTexturePath);
			allPartsTexturePaths.Add (CharacterPart.XmasShoes, xmasShoesTexturePath);
			allPartsTexturePaths.Add (CharacterPart.FullGlove, fullGloveTexturePath);
			allPartsTexturePaths.Add (CharacterPart.HalfGlove, halfGloveTexturePath);
			allPartsTexturePaths.Add (CharacterPart.Astronaut, "");
			allPartsTexturePaths.Add (CharacterPart.Cowboy, "");
			allPartsTexturePaths.Add (CharacterPart.Ninja, "");
			allPartsTexturePaths.Add (CharacterPart.Pharaoh, "");
			allPartsTexturePaths.Add (CharacterPart.Pirate, "");
			allPartsTexturePaths.Add (CharacterPart.Robot, "");
			allPartsTexturePaths.Add (CharacterPart.Skeleton, "");
			allPartsTexturePaths.Add (CharacterPart.Superhero, "");
			allPartsTexturePaths.Add (CharacterPart.NinjaRacquet, "");
			allPartsTexturePaths.Add (CharacterPart.PirateRacquet, "");
		}

		public Texture GetPartTexture (CharacterPart part) {
			// The indexer throws KeyNotFoundException if the part has no entry, which can happen
			// after CopyAllPartsTexturePaths is given a map that lacks some parts. Example: with
			// folderPath "Players/A" and a stored path "../Textures/shirt", the loaded path is
			// "Players/A/Textures/shirt".
			string path = GetCombinedPath (AllPartsTexturePaths [part]);

			// The as cast gives null when nothing loads or the asset is not a Texture.
			// UpdatePartTexture then leaves that part's renderers unchanged.
			return Resources.Load (path) as Texture;
		}

		public string GetPartTexturePath (CharacterPart part) {
			return AllPartsTexturePaths [part];
		}

		public void SetPartTexturePath (CharacterPart part, string mainTexturePath) {
			// The indexer set adds a new key or overwrites an existing one. Going through the
			// property fills the defaults first, so the other parts keep their field paths.
			AllPartsTexturePaths [part] = mainTexturePath;
		}

		/// <summary>
		/// A part is added only if it is missing, so repeated calls never create duplicates in
		/// visibleParts.
		/// </summary>
		public void ShowParts (params CharacterPart[] parts) {
			foreach (CharacterPart part in parts) {
				if (!visibleParts.Contains(part)) {
					visibleParts.Add(part);
				}
			}
		}

		/// <summary>
		/// The Contains check means parts that are not in the list are ignored, and Remove is never
		/// called for them.
		/// </summary>
		public void HideParts (params CharacterPart[] parts) {
			foreach (CharacterPart part in parts) {
				if (visibleParts.Contains(part)) {
					visibleParts.Remove(part);
				}
			}
		}

		public bool HasPart (CharacterPart part) {
			if (visibleParts.Contains (part)) {
				return true;
			} else {
				return false;
			}
		}

		private string GetCombinedPath (string path) {
			string result = "";
			// A path with the "../" prefix keeps its slash after Substring(2), so folderPath
			// should not end with a slash. Otherwise the result contains "//".
			if (IsCombinedPath (path)) {
				result = folderPath + path.Substring (2);
			} else {
				result = path;
			}
			return result;
		}

		private bool IsCombinedPath (string path) {
			// The path must be longer than three characters. A path of exactly "../" fails the
			// test and is returned unchanged.
			if (path.Length > 3 && path.Substring (0, 3) == "../") {
				return true;
			} else {
				return false;
			}
		}

		public void CopyAllPartsTexturePaths (Dictionary<CharacterPart, string> copyTexturePaths) {
			// Replaces every entry instead of merging. Parts that are absent from the source lose
			// their entry until the dictionary is emptied and rebuilt.
			AllPartsTexturePaths.Clear ();
			foreach (CharacterPart key in copyTexturePaths.Keys) {
				AllPartsTexturePaths [key] = copyTexturePaths [key];
			}
		}

		/// <summary>
		/// The clone gets its own visibleParts list and a copy of the path dictionary, so later
		/// edits do not affect the source. Its named path fields, including the black and white tag
		/// paths, keep their empty defaults.
		/// </summary>
		public CharacterPartData Clone () {
			CharacterPartData partData = new CharacterPartData ();
			partData.visibleParts = new List<CharacterPart>();
			foreach(CharacterPart part in visibleParts) {
				partData.visibleParts.Add(part);
			}
			partData.folderPath = folderPath;
			partData.CopyAllPartsTexturePaths (this.AllPartsTexturePaths);
			return partData;
		}
	}

	public enum CharacterPart {
		Hands = 0,
		Legs = 1,
		Jersey = 2,
		Singlet = 3,
		Pants = 4,
		Shoes = 5,
		NameTag = 6,
		Racquet = 7,
		Bag = 8,
		Bottle = 9,
		Towel = 10,
		XmasShirt = 11,
		XmasPants = 12,
		XmasShoes = 13,
		FullGlove = 14,
		HalfGlove = 15,
		Astronaut = 16,
		Cowboy = 17,
		Ninja = 18,
		Pharaoh = 19,
		Pirate = 20,
		Robot = 21,
		Skeleton = 22,
		Superhero = 23,
		NinjaRacquet = 24,
		PirateRacquet = 25
	}

	/// <summary>
	/// Selects which racket GameObjects ShowRacquetGroup and HideRacquetGroup act on.
	/// </summary>
	public enum RacketGroup {
		None = -1,
		All = 0,
		Racket_Hand_Group = 1,
		Racket_Main_Group = 2
	}

	/// <summary>
	/// Start subscribes to this collider's hit callback, so it must be assigned in the inspector.
	/// </summary>
	public Obstacle bodyColliderRef;

	public GameObject racketHandGroup;
	public GameObject racketMainGroup;

	/// <summary>
	/// Per-part renderer lists set in the inspector. Awake stores these same list objects in
	/// allPartsRenderers, so AddPartRenderer and ClearPartRenderer change these lists directly.
	/// Every list must be non-null, or ShowParts in Awake throws.
	/// </summary>
	public List<Renderer> handsRendererList;
	public List<Renderer> legsRendererList;
	public List<Renderer> jerseyRendererList;
	public List<Renderer> singletRendererList;
	public List<Renderer> pantsRendererList;
	public List<Renderer> shoesRendererList;
	public List<Renderer> nametagRendererList;
	public List<Renderer> racquetRendererList;
	public List<Renderer> bagRendererList;
	public List<Renderer> bottleRendererList;
	public List<Renderer> towelRendererList;
	public List<Renderer> xmasShirtRendererList;
	public List<Renderer> xmasPantsRendererList;
	public List<Renderer> xmasShoesRendererList;
	public List<Renderer> fullGloveRendererList;
	public List<Renderer> halfGloveRendererList;
	public List<Renderer> astronautRendererList;
	public List<Renderer> cowboyRendererList;
	public List<Renderer> ninjaRendererList;
	public List<Renderer> pharaohRendererList;
	public List<Renderer> pirateRendererList;
	public List<Renderer> robotRendererList;
	public List<Renderer> skeletonRendererList;
	public List<Renderer> superheroRendererList;
	public List<Renderer> ninjaRacquetRendererList;
	public List<Renderer> pirateRacquetRendererList;

	private Dictionary<CharacterPart, List<Renderer>> allPartsRenderers;

	/// <summary>
	/// Parts that this controller has currently shown in the scene, kept free of duplicates by
	/// ShowParts. UpdateAllParts reads it to decide what to hide.
	/// </summary>
	private List<CharacterPart> allVisibleCharacterParts;

	/// <summary>
	/// Stays null until SetCurrentCharacterStatus is called; hits that arrive before then are
	/// ignored.
	/// </summary>
	private CharacterStatus currentCharacterStatus = null;

	/// <summary>
	/// The map has to exist before the ShowParts calls below, because they index it. The character
	/// starts with every part enabled and listed as visible.
	/// </summary>
	private void Awake () {
		allPartsRenderers = new Dictionary<CharacterPart, List<Renderer>> (20);

		allPartsRenderers.Add (CharacterPart.Hands, handsRendererList);
		allPartsRenderers.Add (CharacterPart.Legs, legsRendererList);
		allPartsRenderers.Add (CharacterPart.Jersey, jerseyRendererList);
		allPartsRenderers.Add (CharacterPart.Singlet, singletRendererList);
		allPartsRenderers.Add (CharacterPart.Pants, pantsRendererList);
		allPartsRenderers.Add (CharacterPart.Shoes, shoesRendererList);
		allPartsRenderers.Add (CharacterPart.NameTag, nametagRendererList);
		allPartsRenderers.Add (CharacterPart.Racquet, racquetRendererList);
		allPartsRenderers.Add (CharacterPart.Bag, bagRendererList);
		allPartsRenderers.Add (CharacterPart.Bottle, bottleRendererList);
		allPartsRenderers.Add (CharacterPart.Towel, towelRendererList);
		allPartsRenderers.Add (CharacterPart.XmasShirt, xmasShirtRendererList);
		allPartsRenderers.Add (CharacterPart.XmasPants, xmasPantsRendererList);
		allPartsRenderers.Add (CharacterPart.XmasShoes, xmasShoesRendererList);
		allPartsRenderers.Add (CharacterPart.FullGlove, fullGloveRendererList);
		allPartsRenderers.Add (CharacterPart.HalfGlove, halfGloveRendererList);
		allPartsRenderers.Add (CharacterPart.Astronaut, astronautRendererList);
		allPartsRenderers.Add (CharacterPart.Cowboy, cowboyRendererList);
		allPartsRenderers.Add (CharacterPart.Ninja, ninjaRendererList);
		allPartsRenderers.Add (CharacterPart.Pharaoh, pharaohRendererList);
		allPartsRenderers.Add (CharacterPart.Pirate, pirateRendererList);
		allPartsRenderers.Add (CharacterPart.Robot, robotRendererList);
		allPartsRenderers.Add (CharacterPart.Skeleton, skeletonRendererList);
		allPartsRenderers.Add (CharacterPart.Superhero, superheroRendererList);
		allPartsRenderers.Add (CharacterPart.NinjaRacquet, ninjaRacquetRendererList);
		allPartsRenderers.Add (CharacterPart.PirateRacquet, pirateRacquetRendererList);

		allVisibleCharacterParts = new List<CharacterPart> (30);
		ShowParts (CharacterPart.Hands);
		ShowParts (CharacterPart.Legs);
		ShowParts (CharacterPart.Jersey);
		ShowParts (CharacterPart.Singlet);
		ShowParts (CharacterPart.Pants);
		ShowParts (CharacterPart.Shoes);
		ShowParts (CharacterPart.NameTag);
		ShowParts (CharacterPart.Racquet);
		ShowParts (CharacterPart.Bag);
		ShowParts (CharacterPart.Bottle);
		ShowParts (CharacterPart.Towel);
		ShowParts (CharacterPart.XmasShirt);
		ShowParts (CharacterPart.XmasPants);
		ShowParts (CharacterPart.XmasShoes);
		ShowParts (CharacterPart.FullGlove);
		ShowParts (CharacterPart.HalfGlove);
		ShowParts (CharacterPart.Astronaut);
		ShowParts (CharacterPart.Cowboy);
		ShowParts (CharacterPart.Ninja);
		ShowParts (CharacterPart.Pharaoh);
		ShowParts (CharacterPart.Pirate);
		ShowParts (CharacterPart.Robot);
		ShowParts (CharacterPart.Skeleton);
		ShowParts (CharacterPart.Superhero);
		ShowParts (CharacterPart.NinjaRacquet);
		ShowParts (CharacterPart.PirateRacquet);
	}

	void Start () {
		bodyColliderRef.OnHitCallbackFunctions += SetCurrentHitterToThisCharacter;
	}

	public void SetCurrentCharacterStatus (CharacterStatus currentCharacterStatus) {
		this.currentCharacterStatus = currentCharacterStatus;
	}

	/// <summary>
	/// Runs as a hit callback on the body collider. It makes this character the game's current
	/// hitter and clears the serve flag.
	/// </summary>
	public void SetCurrentHitterToThisCharacter () {
		if (currentCharacterStatus != null) {
			GameManager.Instance.CurrentHitter = currentCharacterStatus;
			GameManager.Instance.SetIsServeBall (false);
		}
	}

	/// <summary>
	/// allVisibleCharacterParts is copied to an array first, because HideParts removes from that
	/// list and indexing the live list would skip entries. Parts not in partData.visibleParts stay
	/// hidden, and a part whose texture fails to load keeps its previous material texture.
	/// </summary>
	public void UpdateAllParts (CharacterPartData partData, bool withBag = false) {
		CharacterPart[] allVisibleParts = allVisibleCharacterParts.ToArray ();
		for (int i = 0; i < allVisibleParts.Length; i++) {
			HideParts (allVisibleParts [i]);
		}
		for (int i = 0; i < partData.visibleParts.Count; i++) {
			CharacterPart part = partData.visibleParts [i];
			// The texture is set before the renderers are re-enabled, so the part appears with its
			// new texture.
			UpdatePartTexture (part, partData.GetPartTexture (part));
			ShowParts (part);
		}
	}

	/// <summary>
	/// A renderer added here is not enabled until the next ShowParts call for this part.
	/// </summary>
	public void AddPartRenderer (CharacterPart part, Renderer renderer) {
		allPartsRenderers [part].Add (renderer);
	}

	public void ClearPartRenderer (CharacterPart part) {
		allPartsRenderers [part].Clear ();
	}

	public void UpdatePartTexture (CharacterPart part, Texture mainTexture) {
		if (mainTexture != null) {
			List<Renderer> renderers = allPartsRenderers [part];
			foreach (Renderer renderer in renderers) {
				// Reading Renderer.material gives each renderer its own material instance, so
				// changing this texture does not affect other objects that share the source
				// material.
				renderer.material.SetTexture ("_MainTex", mainTexture);
			}
		}
	}

	/// <summary>
	/// Both the renderer and its GameObject are switched on, since a part may have been hidden
	/// either way. If one GameObject holds renderers for two parts, showing either part activates
	/// it.
	/// </summary>
	public void ShowParts (params CharacterPart[] parts) {
		for (int i = 0; i < parts.Length; i++) {
			List<Renderer> renderers = allPartsRenderers [parts [i]];
			for (int j = 0; j < renderers.Count; j++) {
				renderers [j].enabled = true;
				renderers [j].gameObject.SetActive (true);
			}
			if (!allVisibleCharacterParts.Contains (parts [i])) {
				allVisibleCharacterParts.Add (parts [i]);
			}
		}
	}

	/// <summary>
	/// Deactivates each renderer's GameObject as well. A GameObject shared with another part is
	/// hidden for that part too, even if that part stays listed as visible.
	/// </summary>
	public void HideParts (params CharacterPart[] parts) {
		for (int i = 0; i < parts.Length; i++) {
			List<Renderer> renderers = allPartsRenderers [parts [i]];
			for (int j = 0; j < renderers.Count; j++) {
				renderers [j].enabled = false;
				renderers [j].gameObject.SetActive (false);
			}
			if (allVisibleCharacterParts.Contains (parts [i])) {
				allVisibleCharacterParts.Remove (parts [i]);
			}
		}
	}

	public bool HasPart (CharacterPart part) {
		if (allVisibleCharacterParts.Contains (part)) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Each group is null-checked, so characters without racket groups are skipped safely. The Hand
	/// and Main cases activate only the named group and leave the other group unchanged.
	/// </summary>
	public void ShowRacquetGroup (RacketGroup racketGroup = RacketGroup.All){
		switch (racketGroup) {
		case RacketGroup.None:
			if (racketHandGroup != null) {
				racketHandGroup.SetActive (false);
			}
			if (racketMainGroup != null) {
				racketMainGroup.SetActive (false);
			}
			break;
		case RacketGroup.All:
			if (racketHandGroup != null) {
				racketHandGroup.SetActive (true);
			}
			if (racketMainGroup != null) {
				racketMainGroup.SetActive (true);
			}
			break;
		case RacketGroup.Racket_Hand_Group:
			if (racketHandGroup != null) {
				racketHandGroup.SetActive (true);
			}
			break;
		case RacketGroup.Racket_Main_Group:
			if (racketMainGroup != null) {
				racketMainGroup.SetActive (true);
			}
			break;
		}
	}

	/// <summary>
	/// The Hand and Main cases deactivate only the named group. The null checks work as they do in
	/// ShowRacquetGroup.
	/// </summary>
	public void HideRacquetGroup (RacketGroup racketGroup = RacketGroup.All){
		switch (racketGroup) {
		case RacketGroup.None:
			if (racketHandGroup != null) {
				racketHandGroup.SetActive (true);
			}
			if (racketMainGroup != null) {
				racketMainGroup.SetActive (true);
			}
			break;
		case RacketGroup.All:
			if (racketHandGroup != null) {
				racketHandGroup.SetActive (false);
			}
			if (racketMainGroup != null) {
				racketMainGroup.SetActive (false);
			}
			break;
		case RacketGroup.Racket_Hand_Group:
			if (racketHandGroup != null) {
				racketHandGroup.SetActive (false);
			}
			break;
		case RacketGroup.Racket_Main_Group:
			if (racketMainGroup != null) {
				racketMainGroup.SetActive (false);
			}
			break;
		}
	}

	/// <summary>
	/// Edits outfit data only; UpdateAllParts must then be called to show the change. Example: a
	/// Jersey item with a white tag hides Singlet and XmasShirt, sets the Jersey path to the item's
	/// texture and the NameTag path to the character's white tag path, then shows Jersey. Face,
	/// Hand and Head items, and types not listed, leave partData unchanged.
	/// </summary>
	public static void EquipItemOnCharacterPart (int characterID, CharacterPartData partData, ItemDatabase.ItemData itemData) {
		string nameTagMainTexturePath = "";
		// For character ID 0 the colour lookup is skipped and the tag path stays empty, so Jersey
		// and Singlet items store an empty NameTag path.
		if (characterID != 0) {
			switch (itemData.ItemNameTagColor) {
			case ItemDatabase.NameTagColorType.none:
				nameTagMainTexturePath = "Players/SharedBody/Textures/Tags/alpha_map";
				break;
			case ItemDatabase.NameTagColorType.white:
				nameTagMainTexturePath = CharacterDatabase.Instance.GetCharacterDataByID (characterID).defaultPartDataList.tagMainTextureWhitePath;
				break;
			case ItemDatabase.NameTagColorType.black:
				nameTagMainTexturePath = CharacterDatabase.Instance.GetCharacterDataByID (characterID).defaultPartDataList.tagMainTextureBlackPath;
				break;
			}
		}
		switch (itemData.itemType) {
		case ItemDatabase.ItemType.Face:

			break;
		case ItemDatabase.ItemType.Hand:

			break;
		case ItemDatabase.ItemType.Head:

			break;
		case ItemDatabase.ItemType.Jersey:
			partData.HideParts (CharacterPart.Singlet);
			partData.HideParts (CharacterPart.XmasShirt);
			partData.SetPartTexturePath (CharacterPart.Jersey, itemData.itemTexturePath);
			partData.SetPartTexturePath(CharacterPart.NameTag, nameTagMainTexturePath);
			partData.ShowParts (CharacterPart.Jersey);
			break;
		case ItemDatabase.ItemType.Pants:
			partData.HideParts (CharacterPart.XmasPants);
			partData.SetPartTexturePath (CharacterPart.Pants, itemData.itemTexturePath);
			partData.ShowParts (CharacterPart.Pants);
			break;
		case ItemDatabase.ItemType.Racket:
			partData.SetPartTexturePath (CharacterPart.Racquet, itemData.itemTexturePath);
			partData.ShowParts (CharacterPart.Racquet);
			break;
		case ItemDatabase.ItemType.Shoes:
			partData.HideParts (CharacterPart.XmasShoes);
			partData.SetPartTexturePath (CharacterPart.Shoes, itemData.itemTexturePath);
			partData.ShowParts (CharacterPart.Shoes);
			break;
		case ItemDatabase.ItemType.Singlet:
			partData.HideParts (CharacterPart.Jersey);
			partData.HideParts (CharacterPart.XmasShirt);
			partData.SetPartTexturePath (CharacterPart.Singlet, itemData.itemTexturePath);
			partData.SetPartTexturePath(CharacterPart.NameTag, nameTagMainTexturePath);
			partData.ShowParts (CharacterPart.Singlet);
			break;
		case ItemDatabase.ItemType.XmasShirt:
			partData.HideParts (CharacterPart.Jersey);
			partData.HideParts (CharacterPart.Singlet);
			partData.SetPartTexturePath (CharacterPart.XmasShirt, itemData.itemTexturePath);
			partData.ShowParts (CharacterPart.XmasShirt);
			break;
		case ItemDatabase.ItemType.XmasShoes:
			partData.HideParts (CharacterPart.Shoes);
			partData.SetPartTexturePath (CharacterPart.XmasShoes, itemData.itemTexturePath);
			partData.ShowParts (CharacterPart.XmasShoes);
			break;
		}
	}

	/// <summary>
	/// For the removed item's part group, visibility is copied from defaultPartData and each
	/// texture path is restored. Example: taking off a Jersey when the default shows only Singlet
	/// hides Jersey and XmasShirt, shows Singlet and restores all three paths. NameTag is not in
	/// the group, so its path stays as it was set when the item was equipped.
	/// </summary>
	public static void ResetToDefaultPartData (CharacterPartData characterPartData, ItemDatabase.ItemData itemData, CharacterPartData defaultPartData) {
		List<CharacterPart> conflictedParts;
		bool allowHiding = true;
		switch (itemData.itemType) {
		case ItemDatabase.ItemType.Jersey:
			conflictedParts = GetConflictedCharacterParts (CharacterPart.Jersey);
			break;
		case ItemDatabase.ItemType.Pants:
			conflictedParts = GetConflictedCharacterParts (CharacterPart.Pants);
			break;
		case ItemDatabase.ItemType.Racket:
			conflictedParts = GetConflictedCharacterParts (CharacterPart.Racquet);
			// The racket keeps its current visibility; only its texture path is restored.
			allowHiding = false;
			break;
		case ItemDatabase.ItemType.Shoes:
			conflictedParts = GetConflictedCharacterParts (CharacterPart.Shoes);
			break;
		case ItemDatabase.ItemType.Singlet:
			conflictedParts = GetConflictedCharacterParts (CharacterPart.Singlet);
			break;
		case ItemDatabase.ItemType.XmasShirt:
			conflictedParts = GetConflictedCharacterParts (CharacterPart.XmasShirt);
			break;
		case ItemDatabase.ItemType.XmasShoes:
			conflictedParts = GetConflictedCharacterParts (CharacterPart.XmasShoes);
			break;
		default:
			conflictedParts = new List<CharacterPart> ();
			break;
		}
		for (int i = 0; i < conflictedParts.Count; i++) {
			CharacterPart part = conflictedParts [i];
			if (allowHiding) {
				if (defaultPartData.HasPart (part)) {
					characterPartData.ShowParts (part);
				} else {
					characterPartData.HideParts (part);
				}
			}
			characterPartData.SetPartTexturePath (part, defaultPartData.GetPartTexturePath (part));
		}
	}

	/// <summary>
	/// Returns the parts that occupy the same body area as the given part, including that part
	/// itself. Any part outside these groups returns a list that holds only itself.
	/// </summary>
	public static List<CharacterPart> GetConflictedCharacterParts (CharacterPart part) {
		List<CharacterPart> conflictedParts = new List<CharacterPart> ();
		switch (part) {
		case CharacterPart.Jersey:
		case CharacterPart.Singlet:
		case CharacterPart.XmasShirt:
			conflictedParts.Add (CharacterPart.Jersey);
			conflictedParts.Add (CharacterPart.Singlet);
			conflictedParts.Add (CharacterPart.XmasShirt);
			break;
		case CharacterPart.Shoes:
		case CharacterPart.XmasShoes:
			conflictedParts.Add (CharacterPart.Shoes);
			conflictedParts.Add (CharacterPart.XmasShoes);
			break;
		case CharacterPart.Pants:
		case CharacterPart.XmasPants:
			conflictedParts.Add (CharacterPart.Pants);
			conflictedParts.Add (CharacterPart.XmasPants);
			break;
		case CharacterPart.FullGlove:
		case CharacterPart.HalfGlove:
			conflictedParts.Add (CharacterPart.FullGlove);
			conflictedParts.Add (CharacterPart.HalfGlove);
			break;
		default:
			conflictedParts.Add (part);
			break;
		}
		return conflictedParts;
	}
}
