/*
 * Singleton component that switches sprite-font text, bitmap fonts, images and button skins under
 * a GameObject hierarchy into the language held in translate. The three text passes collect every
 * exSpriteFont under a root and check each string against a lookup source. Each hit gets replaced,
 * committed and passed to ChangeBitMapFont so the glyph set matches the new text.
 * TranslateSelectedTextOnly is the per-string lookup, keyed by an integer search type.
 * TranslateImageInObject applies the per-scene image and button entries from
 * ImageTranslateDatabase. allChildren is overwritten by each text pass, so it holds only the last
 * root's sprite fonts.
 */
using UnityEngine;

public class TranslateManager : MonoBehaviour
{

	public enum Language
	{
		English,
		Chinese
	}

	/// <summary>
	/// These values line up with the Searchtype cases of TranslateSelectedTextOnly: 1 is the main
	/// text list, 3 is stadiums and 5 is courts.
	/// </summary>
	public enum TextType { NORMAL = 1, STADIUM_NAME = 3, COURT_NAME = 5 }
		
	/// <summary>
	/// Target language used by every lookup here; search types 2 to 5 return a translated name only
	/// when this is Chinese, otherwise the input comes back unchanged.
	/// </summary>
	public Language translate;		
	public string bitmapPath;
	public exSpriteFont[] allChildren;
	private bool translateAText;
	
	public static TranslateManager Instance { get; private set; }

	/// <summary>
	/// The first instance keeps Instance; any later copy destroys its own GameObject and returns
	/// before it can overwrite the reference.
	/// </summary>
	void Awake()
	{
		if (Instance) {
			Destroy (gameObject);
			return;
		}
		Instance = this;
	}
	
	/***
	 * Translates the text of every sprite font under the object.
	 * */
	public void TranslateTextInObject (GameObject gameObject)
	{
		Debug.Log(gameObject);
		// A null root skips the pass and leaves allChildren holding the previous result.
		if (gameObject != null) {
			allChildren = gameObject.GetComponentsInChildren<exSpriteFont> ();
			foreach (exSpriteFont text in allChildren) {
				Debug.Log(text.text + " ++++++"+SceneController.Instance.getCurrentSceneMode());
						
				// Only strings found in TextDatabase's main list are replaced; the rest keep both
				// their text and their font.
				if (TextDatabase.Instance.CheckTextInList (text.text)) {
							Debug.Log ("old text : " + text.text);
							text.text = TextDatabase.Instance.ChangeText (translate, text.text);
							Debug.Log ("new text : " + text.text);
							
							text.Commit ();
							ChangeBitMapFont (text);
						} 
			}
		}
	}
	
	
	public void TranslateGeneralTextInObject (GameObject gameObject)
	{
		if (gameObject != null) {
			allChildren = gameObject.GetComponentsInChildren<exSpriteFont> ();
			foreach (exSpriteFont text in allChildren) {
				Debug.Log(text.text + " ++++++"+SceneController.Instance.getCurrentSceneMode());
						
				// Same flow as TranslateTextInObject, but it checks and converts against
				// TextDatabase's general list.
				if (TextDatabase.Instance.CheckTextInGeneralList (text.text)) {
							Debug.Log ("old text : " + text.text);
							text.text = TextDatabase.Instance.ChangeGeneralText (translate, text.text);
							Debug.Log ("new text : " + text.text);
							
							text.Commit ();
							ChangeBitMapFont (text);
						} 
			}
		}
	}
	
	public void TranslateCharactersInObject (GameObject gameObject)
	{
		if (gameObject != null) {
			allChildren = gameObject.GetComponentsInChildren<exSpriteFont> ();
			foreach (exSpriteFont text in allChildren) {
				
				// The check also accepts a Chinese name, and type 2 matches only full or short
				// names. An already-translated label therefore keeps its text but still gets its
				// font swapped.
				if (CheckCharacterInList (text.text)) {					
					Debug.Log ("old text : " + text.text);
					text.text = TranslateSelectedTextOnly (text.text, 2);
					text.Commit ();
					ChangeBitMapFont (text);

					Debug.Log ("new text : " + text.text);
					Debug.Log ("new bitmap : " + text.fontInfo);
				}
			}
		}
	}
	
	/// <summary>
	/// The enum is cast to its ordinal, so English selects case 0 (general list) and Chinese
	/// selects case 1 (main list); the output language still comes from translate.
	/// </summary>
	public string TranslateSelectedTextOnly (string name, Language Searchtype) { return TranslateSelectedTextOnly (name, (int)Searchtype); }

	/// <summary>
	/// Searchtype 0 uses the general list, 1 (default) the main list, 2 characters by full or short
	/// name, 3 stadiums, 4 tournaments by logo name, 5 courts and 6 tournament players. Any other
	/// value returns name untouched. For example, type 3 with a stadiumName and translate set to
	/// Chinese returns that entry's stadiumChineseName; with English it returns the name as given.
	/// </summary>
	public string TranslateSelectedTextOnly (string name, int Searchtype = 1)
	{
		switch (Searchtype) {
		case 0:
			if (TextDatabase.Instance.CheckTextInGeneralList (name)) {
				name = TextDatabase.Instance.ChangeGeneralText (translate, name);			
			}

			return name;
		case 1:
			
			if (TextDatabase.Instance.CheckTextInList (name)) {
				name = TextDatabase.Instance.ChangeText (translate, name);			
			}
		
			return name;
		
		case 2:			
			// The first matching entry returns; when the language is not Chinese the loop keeps
			// scanning and ends by returning the input.
			foreach (CharacterData characters in CharacterDatabase.Instance.characterDataList) {
				if (characters.characterName == name || characters.characterShortName == name) {
					if (Instance.translate == Language.Chinese) {
						return characters.characterChineseName;					
					} 				
				}
			}

			return name;
		case 3:			
				foreach (DataManager.StadiumInfo data in DataManager.Instance.listOfStadiums) {
					if (data.stadiumName == name) {
						if (Instance.translate == Language.Chinese) {
							return data.stadiumChineseName;				
						}
					}
				}
			return name;
		case 4:
				foreach (DataManager.TournamentInfo data in DataManager.Instance.listOfTournaments) {
					if (data.tournamentLogoName == name) {
						if (Instance.translate == Language.Chinese) {
							return data.tournamentChineseName;
						}
					}
				}
			return name;
		case 5:
			foreach (DataManager.CourtInfo data in DataManager.Instance.listOfStadiumCourt) {
				if (data.courtName == name) {
					if (Instance.translate == Language.Chinese) {
						return data.courtChineseName;
					}
				}
			}
			return name;

		case 6:
			// Conversion is left entirely to TournamentPlayers, with no check of translate here.
			return TournamentPlayers.Instance.ChangeToChinese(name);
		}
		return name;
	}
	
	public void ChangeBitMapFont (exSpriteFont spriteFont)
	{
		try {
			// A font whose string form already contains the lowercase language name, such as
			// "chinese", counts as matching the language and is left alone.
			if (!spriteFont.fontInfo.ToString().Contains(translate.ToString().ToLower()))
			{
				// Splitting on runs of non-digits leaves only digit groups, and the body runs once
				// per non-empty group. A font name with no digits is never swapped. Each extra
				// group runs the swap again, starting from the font set by the previous pass.
				string[] words = System.Text.RegularExpressions.Regex.Split(spriteFont.fontInfo.ToString(), @"\D+");
                foreach (string word in words)
                {
                    if (!string.IsNullOrEmpty(word))
                    {
                        // If the sprite has no parent this throws, and the catch below reports it
                        // as a missing font.
                        ButtonEvent buttonEvent = spriteFont.transform.parent.GetComponent<ButtonEvent>();
                        exBitmapFont font = TextDatabase.Instance.ChangeBitmapFont(spriteFont.fontInfo, 0);
                        Debug.Log("font=" + font + " " + spriteFont.fontInfo);

                        // When the parent is a button, its down state gets the variant from
                        // ChangeBitmapFont(font, 1) and every other state the base font. Its text
                        // reference and up/down strings are also set to the translated text.
                        if (buttonEvent)
                        {
                            buttonEvent.FontDown = TextDatabase.Instance.ChangeBitmapFont(font, 1);
                            buttonEvent.FontUp = font;
                            buttonEvent.FontSelected = font;
                            buttonEvent.FontSelectedDown = font;
                            buttonEvent.FontDisabled = font;
                            buttonEvent.ButtonTextRef = spriteFont;
                            buttonEvent.displayTextDown = spriteFont.text;
                            buttonEvent.displayTextUp = spriteFont.text;
                        }
                        Debug.Log(spriteFont.text);
                        spriteFont.fontInfo = font;
                        spriteFont.Commit();
                    }
                } 
			}
		} catch (System.Exception) {
			Debug.LogError(spriteFont.name + "have missing bitmap font.");
		}
	}

	/// <summary>
	/// Matches on English, short or Chinese name and returns at the first hit.
	/// </summary>
	public bool CheckCharacterInList (string characterName)
	{
		foreach (CharacterData characters in CharacterDatabase.Instance.characterDataList) {
			if (characters.characterName == characterName 
				|| characters.characterShortName == characterName 
				|| characters.characterChineseName == characterName) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// An empty scene name makes the overload below match entries by the current scene mode instead
	/// of by name.
	/// </summary>
	public void TranslateImageInObject (GameObject gameObject)
	{
		TranslateImageInObject (gameObject, string.Empty);
	}
	
	public void TranslateImageInObject (GameObject gameObject, string targetSceneName)
	{
		if (gameObject != null) {

			for (int i = 0; i < ImageTranslateDatabase.Instance.SceneImageList.Count; i++) {

                // With no target name an entry matches on Scene against the current scene mode,
                // otherwise on SceneName. Only the first matching entry is applied because of the
                // break after it.
                if ((targetSceneName == string.Empty && 
                     ImageTranslateDatabase.Instance.SceneImageList[i].Scene == SceneController.Instance.getCurrentSceneMode()) 
                    || (targetSceneName != string.Empty && ImageTranslateDatabase.Instance.SceneImageList[i].SceneName == targetSceneName)) {

					ImageTranslateDatabase.SceneImageType sceneImageType = ImageTranslateDatabase.Instance.SceneImageList[i];
					
					foreach (ImageTranslateDatabase.ImageData imageData in sceneImageType.ImageList) {

						// Path and name are concatenated and looked up relative to the root;
						// children that aren't found are skipped.
						Transform targetItem = gameObject.transform.Find (imageData.GetSceneObjectPath () + imageData.GetSceneObjectName ());

						if (targetItem) {

							exSprite exImageComponent = targetItem.GetComponent<exSprite>();
                            if (exImageComponent)
                            {
								Texture image = imageData.GetImage (translate);

								if (image) {
									// ATLAS picks the sprite in the component's current atlas
									// whose name equals the texture's name, so that atlas needs
									// such an entry. SPRITE swaps the material's main texture
									// directly, with no Commit.
									switch (imageData.GetImageType ()) {
									case ImageTranslateDatabase.ImageType.ATLAS:
										exImageComponent.SetSprite (exImageComponent.atlas, exImageComponent.atlas.GetIndexByName (image.name));
										exImageComponent.Commit();
										break;

									case ImageTranslateDatabase.ImageType.SPRITE:

										exImageComponent.renderer.material.mainTexture = image;
										break;		

									}
								}
							}
						}
					}
					
					foreach (ImageTranslateDatabase.ButtonData buttonData in sceneImageType.ButtonList) {

						Transform targetItem = gameObject.transform.Find (buttonData.GetSceneObjectPath () + buttonData.GetSceneObjectName ());
						
						if (targetItem) {

							ButtonEvent buttonEventComponent = targetItem.GetComponent<ButtonEvent>();

                            // Buttons that are inactive in the hierarchy keep their current
                            // images.
                            if (buttonEventComponent && buttonEventComponent.gameObject.activeInHierarchy)
                            {
								ImageTranslateDatabase.ButtonStateData button = buttonData.GetButton (translate);

								// Only non-null state images replace the existing ones, so a
								// language entry may leave some states as they were.
								if (button.ButtonDown) {
									buttonEventComponent.ButtonDown = button.ButtonDown;
								}

								if (button.ButtonUp) {
									buttonEventComponent.ButtonUp = button.ButtonUp;
								}

								if (button.ButtonDisabled) {
									buttonEventComponent.ButtonDisabled = button.ButtonDisabled;
								}

								if (button.ButtonSelected) {
									buttonEventComponent.ButtonSelected = button.ButtonSelected;
								}

								if (button.ButtonSelectedDown) {
									buttonEventComponent.ButtonSelectedDown = button.ButtonSelectedDown;
								}

								// The state is read before Reset and then reapplied: a selected
								// button stays selected with its new images, and every other state
								// comes back deselected.
								ButtonEvent.ButtonState 
								currentButtonState = buttonEventComponent.GetCurrentButtonState();
										
								buttonEventComponent.Reset();

                                if (currentButtonState == ButtonEvent.ButtonState.STATE_SELECTED)
                                {
                                    buttonEventComponent.SelectButton();
                                }
                                else
                                {
                                    buttonEventComponent.DeselectButton();
                                }
							}					
						}					
					}
					
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// The parameter shadows the field, so the suffix is for the language passed in: empty for
	/// English and "_cn" for Chinese.
	/// </summary>
	public string ConvertToShortName (Language translate)
	{
		string tempString = string.Empty;
		switch (translate) {
		case Language.English:
			tempString = string.Empty;
			break;
		case Language.Chinese:
			tempString = "_cn";
			break;		
		}
		return tempString;

	}

}
