/*
 * Keeps per-scene lists of English and Chinese image and button textures, filled in through the
 * inspector, and exposes the first instance to wake as a static singleton. Each scene entry ties a
 * scene mode to image entries and button entries, each keyed by a scene object name and path that
 * callers match on. Image entries return one texture per language, while button entries return a
 * set of five state textures per language.
 */
using UnityEngine;
using System.Collections.Generic;

public class ImageTranslateDatabase : MonoBehaviour 
{
    /// <summary>
    /// Assigned by the first Awake to run; any later instance destroys itself before it can
    /// overwrite this.
    /// </summary>
    public static ImageTranslateDatabase Instance { get; private set; }

    public List<SceneImageType> SceneImageList;

    [System.Serializable]
	public class SceneImageType 
	{
        public string SceneName;
        public SceneController.GameMode Scene;
        public List<ImageData> ImageList;
        public List<ButtonData> ButtonList;
	}

    [System.Serializable]
    public class ImageData 
    {
        public ImageType ImageDataType;
        public string SceneObjectName = string.Empty;
        public string SceneObjectPath = string.Empty;
        public Texture EnglishImage;
        public Texture ChineseImage;
        [Path(PathAttribute.PresetPath.Resources)]
        public string EnglishImagePath = string.Empty;
        [Path(PathAttribute.PresetPath.Resources)]
        public string ChineseImagePath = string.Empty;

        public string GetSceneObjectName()
	    {
            return SceneObjectName;
	    }
        public string GetSceneObjectPath()
	    {
            return SceneObjectPath;
	    }

        public ImageType GetImageType()
        {
            return ImageDataType;
        }

        /// <summary>
        /// Uses the directly assigned texture when present and loads from Resources by path only
        /// when it is null. The result is null for any language other than English or Chinese, or
        /// when the load finds nothing or the asset is not a Texture.
        /// </summary>
        public Texture GetImage(TranslateManager.Language language)
        {
            Texture returnValue = null;
            switch (language)
            {
                case TranslateManager.Language.English:
                    if (EnglishImage == null)
                    {
                        returnValue = Resources.Load(EnglishImagePath) as Texture;
                    }
                    else
                    {
                        returnValue = EnglishImage;
                    }
                    break;
                case TranslateManager.Language.Chinese:
                    if (ChineseImage == null)
                    {
                        returnValue = Resources.Load(ChineseImagePath) as Texture;
                    }
                    else
                    {
                        returnValue = ChineseImage;
                    }
                    break;
            }

            return returnValue;
        }
    
    }

    public enum ImageType
    {
        ATLAS,
        SPRITE
    }

    [System.Serializable]
    public class ButtonData
    {
        public string SceneObjectName = string.Empty;
        public string SceneObjectPath = string.Empty;
        public ButtonStateData EnglishButton;
        public ButtonStateData ChineseButton;

        public string GetSceneObjectName()
        {
            return SceneObjectName;
        }
        public string GetSceneObjectPath()
        {
            return SceneObjectPath;
        }

        /// <summary>
        /// Unlike GetImage there is no Resources fallback; unhandled languages or unassigned sets
        /// give null.
        /// </summary>
        public ButtonStateData GetButton(TranslateManager.Language language)
        {
            ButtonStateData returnValue = null;
            switch (language)
            {
                case TranslateManager.Language.English:
                    returnValue = EnglishButton;
                    break;
                case TranslateManager.Language.Chinese:
                    returnValue = ChineseButton;
                    break;
            }

            return returnValue;
        }
    }

    [System.Serializable]
    public class ButtonStateData
    {
        public Texture ButtonDown;
        public Texture ButtonUp;
        public Texture ButtonDisabled;
        public Texture ButtonSelected;
        public Texture ButtonSelectedDown;
    }


    void Awake()
    {
        // Unity's bool conversion treats a destroyed instance as absent, so a replacement can take
        // over. Destroying the whole gameObject also removes any other components on it.
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }
}
