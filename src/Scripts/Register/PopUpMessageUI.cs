/*
 * Drives a pop-up dialog: TurnOn activates it, fills a translated title and message plus an
 * untranslated third line, and shows either a lone close button or a confirm/cancel pair. The
 * callback stored by TurnOn runs in Close, before TurnOff clears the text and hides the object.
 */
using UnityEngine;

public class PopUpMessageUI : MonoBehaviour 
{
	public exSpriteFont titleFontRef;
	public exSpriteFont messageFontRef;
    public exSpriteFont userNameFontRef;
	public GameObject closeButtonRef;
	public GameObject confirmButtonRef;
	public GameObject cancelButtonRef;
	public System.Action onCloseCallbackFunction;

	public void TurnOn(string title, string message, string message2 = "", int menuType = 0, System.Action onCloseCallbackFunction = null)
	{
		this.gameObject.SetActive(true);

		titleFontRef.text    = TranslateManager.Instance.TranslateSelectedTextOnly(title  , 1);
		titleFontRef.Commit();

		messageFontRef.text  = TranslateManager.Instance.TranslateSelectedTextOnly(message, 1);
		messageFontRef.Commit();

        // Shown exactly as given, with no translation or bitmap font change.
        userNameFontRef.text = message2;
        userNameFontRef.Commit();

		TranslateManager.Instance.ChangeBitMapFont(titleFontRef);
		TranslateManager.Instance.ChangeBitMapFont(messageFontRef);

        // Only 0 gives the close button; any other value, such as 1 or -1, shows confirm and
        // cancel.
        if(menuType == 0)
        {
            closeButtonRef.SetActive(true);
            confirmButtonRef.SetActive(false);
            cancelButtonRef.SetActive(false);
        }
        else
        {
            closeButtonRef.SetActive(false);
            confirmButtonRef.SetActive(true);
            cancelButtonRef.SetActive(true);
        }

        // Overwritten on every call, so a call without a callback drops one left by an earlier
        // pop-up.
        this.onCloseCallbackFunction = onCloseCallbackFunction;
	}

	public void TurnOff()
	{
		messageFontRef.text = string.Empty;
		messageFontRef.Commit();

        userNameFontRef.text = string.Empty;
        userNameFontRef.Commit();

		this.gameObject.SetActive(false);	
	}

	public void Close()
	{
		if (this.onCloseCallbackFunction != null)
		{
			this.onCloseCallbackFunction();
		}
		
		this.TurnOff();
	}
}
