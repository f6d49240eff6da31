/*
 * Keeps English and Chinese strings for each scene, plus matching bitmap fonts, and swaps
 * displayed text and fonts to fit the active language. Text lookup takes two steps.
 * CheckTextInList or CheckTextInGeneralList finds a string in either language and stores its
 * position in textListIndex. ChangeText or ChangeGeneralText then reads the entry at that position
 * in the requested language. The first instance to wake becomes the shared Instance, and later
 * copies destroy their own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TextDatabase : MonoBehaviour
{
	public static TextDatabase Instance { get; private set; }

    
	void Awake()
	{
		if(Instance) {
			Destroy(gameObject);
		} else {
			Instance = this;
		}
    }

    [Serializable]
    public class SceneType
    {
        public string sceneName;
        public SceneController.GameMode Scene;
        public List<TextData> textList;
    }

    [Serializable]
    public class TextData
    {
        public string englishText = string.Empty;
        public string chineseText = string.Empty;

        public string GetEnglishText()
        {
            return englishText;
        }

        public string GetChineseText()
        {
            return chineseText;
        }
    }

    /// <summary>
    /// Each entry groups the regular and small fonts of both languages, so a font in either
    /// language can be mapped to its counterpart.
    /// </summary>
    public List<BitmapTypes> textFormatList;

    [Serializable]
    public class BitmapTypes
    {
        public string BitmapName;
        public exBitmapFont English;
        public exBitmapFont EnglishSmall;
        public exBitmapFont Chinese;
        public exBitmapFont ChineseSmall;
    }

    public List<SceneType> sceneTextList;

    /// <summary>
    /// Position found by the last successful Check call. Each Change call must follow its matching
    /// Check call, and this index must fit the list that the Change method reads.
    /// </summary>
    private int textListIndex;
    /// <summary>
    /// Every entry whose Scene equals the current scene mode is visited, and the last match
    /// overwrites text. When none matches, the text passed in comes back unchanged. Any language
    /// other than Chinese yields the English string.
    /// </summary>
    public string ChangeText(TranslateManager.Language language, string text)
    {
       

        for(int i = 0; i < sceneTextList.Count; i++)
        {
            if (sceneTextList[i].Scene == SceneController.Instance.getCurrentSceneMode())
            {
                switch (language)
                {
                    case TranslateManager.Language.Chinese:
                        text = sceneTextList[i].textList[textListIndex].GetChineseText();
                        break;

                    default:
                        text = sceneTextList[i].textList[textListIndex].GetEnglishText();
                        break;
                }


            }
        }

        return text;
    }


    /// <summary>
    /// Works like ChangeText but reads the entries whose Scene is NONE instead of the current
    /// scene's.
    /// </summary>
    public string ChangeGeneralText(TranslateManager.Language language, string text)
    {


        for (int i = 0; i < sceneTextList.Count; i++)
        {
            if (sceneTextList[i].Scene == SceneController.GameMode.NONE)
            {
                switch (language)
                {
                    case TranslateManager.Language.Chinese:
                        text = sceneTextList[i].textList[textListIndex].GetChineseText();
                        break;

                    default:
                        text = sceneTextList[i].textList[textListIndex].GetEnglishText();
                        break;
                }


            }
        }

        return text;
    }

    /// <summary>
    /// Compares text against both languages of every entry for the current scene, so an already
    /// translated string is still found; the first match wins.
    /// </summary>
    public bool CheckTextInList(string text)
    {
        for (int i = 0; i < sceneTextList.Count; i++)
        {
            if (sceneTextList[i].Scene == SceneController.Instance.getCurrentSceneMode())
            {
                for (int n = 0; n < sceneTextList[i].textList.Count; n++)
                {
                    if (sceneTextList[i].textList[n].GetEnglishText() == text || sceneTextList[i].textList[n].GetChineseText() == text)
                    {

                        textListIndex = n;
                        return true;
                    }
                }

            }
            
        }

        return false;
    }

    /// <summary>
    /// Looks only at position 17 of sceneTextList, so the list needs at least 18 entries, and that
    /// entry must have Scene NONE or false is returned.
    /// </summary>
    public bool CheckTextInGeneralList(string text)
    {

            if (sceneTextList[17].Scene == SceneController.GameMode.NONE)
            {
                for (int n = 0; n < sceneTextList[17].textList.Count; n++)
                {
                    if (sceneTextList[17].textList[n].GetEnglishText() == text || sceneTextList[17].textList[n].GetChineseText() == text)
                    {

                        textListIndex = n;
                        return true;
                    }
                }

            }

        return false;
    }

    /// <summary>
    /// Matches the given font against each entry's regular English and Chinese fonts; type 1 picks
    /// the small variant. For example, passing an entry's Chinese font while English is active
    /// returns that entry's English font. With no match, the font passed in is returned.
    /// </summary>
    public exBitmapFont ChangeBitmapFont(exBitmapFont bitmap, int type = 0)
    {
        
        for (int i = 0; i < textFormatList.Count; i++)
        {
            if (textFormatList[i].English == bitmap || textFormatList[i].Chinese == bitmap)
            {
                if (TranslateManager.Instance.translate == TranslateManager.Language.Chinese)
                {

                    if ( type == 1)
                    {
                        return textFormatList[i].ChineseSmall;
                    }
                    else
                    {
                        return textFormatList[i].Chinese;
                    }

                }
                else if (TranslateManager.Instance.translate == TranslateManager.Language.English)
                {

                    if (type == 1)
                    {
                        return textFormatList[i].EnglishSmall;
                    }
                    else
                    {
                        return textFormatList[i].English;
                    }
                }
            }
        }

        return bitmap;
    }
}
