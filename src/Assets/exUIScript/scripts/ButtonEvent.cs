/*
 * ButtonEvent drives a sprite button through up, down, selected, selected-down and disabled looks,
 * swapping the atlas sprite, font, text and text color for each state. Reset turns each state
 * texture into an atlas index, with -1 when none is assigned, and puts the button in its starting
 * state. Unity mouse messages then move it between states, and depending on buttonClickMode the
 * press or release calls RunClickEvents. RunClickEvents plays a sound, sends a message, runs the
 * registered callbacks and then applies selection or toggling. The Set methods overwrite all five
 * per-state values and rerun Reset.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Unity mouse messages need a collider, and CheckColliderSize resizes this BoxCollider.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class ButtonEvent : GameUI 
{
	/// <summary>
	/// NONE is the value currentButtonState holds until a Show method first succeeds.
	/// </summary>
	public enum ButtonState
	{
		NONE,
		STATE_UP,
		STATE_DOWN,
		STATE_SELECTED,
		STATE_SELECTED_DOWN,
		STATE_DISABLED,
	}
	
	/// <summary>
	/// Chooses whether the press or the release fires RunClickEvents; with NONE, neither handler
	/// fires them.
	/// </summary>
	public enum ClickMode
	{
		BUTTON_DOWN,
		BUTTON_UP,
		NONE
	}
	
	public delegate void ClickCallbackFunction();
	
	/// <summary>
	/// When set, a click leaves the button in the Selected look; Reset forces this on for
	/// toggleable buttons.
	/// </summary>
	public bool isSelectable = false;
	public bool isToggleable = false;
	public bool isDisabled = false;	
	
	public Texture ButtonDown;
	public Texture ButtonUp;
	public Texture ButtonDisabled;
	public Texture ButtonSelected;
	public Texture ButtonSelectedDown;
		
	public string displayTextDown = string.Empty;
	public string displayTextUp = string.Empty;
	public string displayTextDisabled = string.Empty;
	public string displayTextSelected = string.Empty;
	public string displayTextSelectedDown = string.Empty;
	
	/// <summary>
	/// While true, the Show methods leave the text colors untouched.
	/// </summary>
	public bool useDefaultColor = true;
	public Color textColorDown = Color.black;
	public Color textColorUp = Color.black;
	public Color textColorDisabled = Color.black;
	public Color textColorSelected = Color.black;
	public Color textColorSelectedDown = Color.black;
	
	public exSpriteFont ButtonTextRef;	
	public exBitmapFont FontDown;
	public exBitmapFont FontUp;
	public exBitmapFont FontDisabled;
	public exBitmapFont FontSelected;
	public exBitmapFont FontSelectedDown;
	
	public ClickMode buttonClickMode = ClickMode.BUTTON_UP;
	
	/// <summary>
	/// When methodName is not empty, RunClickEvents sends it to methodTarget with methodParameter
	/// as the argument, so methodTarget must be set.
	/// </summary>
	public string methodName = string.Empty;
	public string methodParameter = string.Empty;
	public GameObject methodTarget;
	
	
	private List<ClickCallbackFunction> clickEventList = new List<ClickCallbackFunction>();
	
	public AudioClip audio = null;
	
	/// <summary>
	/// Atlas indexes filled in by Reset, where -1 marks a state with no texture; the handlers check
	/// these before changing state.
	/// </summary>
	private int buttonDownIndex;
	private int buttonUpIndex;
	private int buttonDisabledIndex;
	private int buttonSelectedIndex;
	private int buttonSelectedDownIndex;
	private int currentButtonIndex;
	private ButtonState currentButtonState;
		
	/// <summary>
	/// For toggleable buttons, true means the next click selects and false means it deselects;
	/// SelectButton and DeselectButton flip it.
	/// </summary>
	public bool toggle = false;	
	
	
	public bool enableMinimumColliderSize = false;	
	public Vector2 minimumColliderSizeInInches = Vector2.zero;
	
	/// <summary>
	/// Each axis of the minimum size is raised to at least 0.25 inch, so (0.1, 0.5) becomes (0.25,
	/// 0.5), even when enableMinimumColliderSize is off.
	/// </summary>
	void Awake() 
	{		
		// Runs GameUI's Awake before Reset, which uses spriteAtlas and spriteComponent.
		base.Awake();
		
		Vector2 minColliderSize = new Vector2(0.25f, 0.25f);
		
		if(minimumColliderSizeInInches.x < minColliderSize.x)
			minimumColliderSizeInInches.x = minColliderSize.x;
		
		if(minimumColliderSizeInInches.y < minColliderSize.y)
			minimumColliderSizeInInches.y = minColliderSize.y;
		
		Reset();
	}
	
	/// <summary>
	/// Does nothing when spriteAtlas is null, leaving the indexes and state as they were. A
	/// toggleable button comes back with toggle true, so any current selection is dropped and the
	/// next click selects.
	/// </summary>
	public void Reset()
	{		
		if(spriteAtlas != null)
		{
			if(ButtonDown != null)
				buttonDownIndex = spriteAtlas.GetIndexByName(ButtonDown.name);
			else
				buttonDownIndex = -1;
			
			if(ButtonUp != null)
				buttonUpIndex = spriteAtlas.GetIndexByName(ButtonUp.name);
			else
				buttonUpIndex = -1;
			
			if(ButtonDisabled != null)
				buttonDisabledIndex = spriteAtlas.GetIndexByName(ButtonDisabled.name);
			else
				buttonDisabledIndex = -1;
			
			if(ButtonSelected != null)
				buttonSelectedIndex = spriteAtlas.GetIndexByName(ButtonSelected.name);
			else
				buttonSelectedIndex = -1;
			
			if(ButtonSelectedDown != null)
				buttonSelectedDownIndex = spriteAtlas.GetIndexByName(ButtonSelectedDown.name);
			else
				buttonSelectedDownIndex = -1;
				
			// If no disabled texture resolved, ShowButtonDisabled returns without changing the
			// state.
			if(isDisabled) 
			{
				DisableButton();
			}
			else 
			{ 
				ShowButtonUp();
				
				if(isToggleable)
				{
					isSelectable = true;
					toggle = true;
				}
			}
			
		}
		
	}
	
	void Start()
	{
		CheckColliderSize();		
	}
	
	/// <summary>
	/// Leaving while pressed restores the unpressed look, so the state is no longer Down and a
	/// later release triggers no up-mode click.
	/// </summary>
	void OnMouseExit()
	{
		if(currentButtonState== ButtonState.STATE_DOWN && buttonUpIndex != -1)
		{
			ShowButtonUp();			
		}
		else if(currentButtonState== ButtonState.STATE_SELECTED_DOWN && buttonSelectedIndex != -1)
		{
			ShowButtonSelected();
		}
	}
	
	void OnMouseDown() 
	{
		bool hasStateChanged = false;
		// Only an Up button, or a Selected toggleable button, reacts to a press; disabled and
		// non-toggleable selected buttons ignore it.
		if(currentButtonState == ButtonState.STATE_UP && buttonDownIndex != -1)
		{
			ShowButtonDown();
			hasStateChanged = true;
		}
		else if(isToggleable && currentButtonState == ButtonState.STATE_SELECTED && buttonSelectedDownIndex != -1)
		{
			ShowButtonSelectedDown();
			hasStateChanged = true;
		}
		
		if(hasStateChanged && buttonClickMode == ClickMode.BUTTON_DOWN)
		   {
			   RunClickEvents();
		   }
	}
	
	void OnMouseUpAsButton() 
	{
		
		bool hasStateChanged = false;
		// Mirrors OnMouseDown: Down returns to Up, and SelectedDown on a toggleable button returns
		// to Selected.
		if(currentButtonState == ButtonState.STATE_DOWN && buttonUpIndex != -1)
		{
			ShowButtonUp();
			hasStateChanged = true;
		}
		else if(isToggleable && currentButtonState == ButtonState.STATE_SELECTED_DOWN && buttonSelectedIndex != -1)
		{
			ShowButtonSelected();
			hasStateChanged = true;
		}
		
		if(hasStateChanged && buttonClickMode == ClickMode.BUTTON_UP)
		{
			RunClickEvents();
		}
	}
	
	void RunClickEvents()
	{		

		// In BUTTON_UP mode the state here is already Up or Selected, because the look was
		// switched before this call.
		if(currentButtonState == ButtonState.STATE_DISABLED || (!isToggleable && currentButtonState == ButtonState.STATE_SELECTED))
			return;
		// A button whose renderer is hidden fires nothing.
		if(renderer.enabled == false)
			return;
		
		if(audio != null)
		{
			SoundManager.GetInstance().PlayAudio(audio.name, 1, 0.5f);
		}
		
		if(methodName != string.Empty)
		{
			methodTarget.SendMessage(methodName, methodParameter);
		}
		
		// Runs in registration order; a callback must not add or remove click events, since
		// changing a List during foreach throws InvalidOperationException.
		foreach(ClickCallbackFunction callback in clickEventList)
		{
			callback();
		}
		
		// If toggle is true the button is selected and toggle becomes false; otherwise it is
		// deselected and toggle becomes true.
		if(isToggleable)
		{
			if(toggle)
			{
				SelectButton();				
			}
			else
			{
				DeselectButton();				
			}
		}
		else if(isSelectable)
		{
			SelectButton();			
		}
	}
	
	/// <summary>
	/// OnDisable always shows the disabled look, so re-enabling returns to Up unless isDisabled is
	/// set.
	/// </summary>
	void OnEnable()
	{
		if(!isDisabled)
		{
			EnableButton();
		}
	}
	
	void OnDisable()
	{
		DisableButton();
	}
	
	//For links to different functions
	public void AddClickEvent(ClickCallbackFunction clickEvent)
	{
		// Duplicates are allowed and run once per entry; RemoveClickEvent removes only the first
		// match.
		clickEventList.Add(clickEvent);
	}
	
	public void RemoveClickEvent(ClickCallbackFunction clickEvent)
	{
		clickEventList.Remove(clickEvent);
	}
	
	public void RemoveAllClickEvents()
	{
		clickEventList.Clear();
	}
	
	public void EnableButton()
	{
		ShowButtonUp();
	}
	
	public void DisableButton()
	{
		ShowButtonDisabled();
	}
	
	/// <summary>
	/// The look changes only if a selected texture exists, but toggle is flipped either way.
	/// </summary>
	public void SelectButton()
	{
		ShowButtonSelected();
		
		if(isToggleable)
			toggle = false;
	}
	
	public void DeselectButton()
	{
		ShowButtonUp();
		
		if(isToggleable)
			toggle = true;
	}
	
	/// <summary>
	/// Treats collider size times lossyScale as pixels and divides by the screen dpi, falling back
	/// to 160 when dpi is unknown. Example: at dpi 160 and scale 1, a collider height of 20 is
	/// 0.125 inch, below 0.25, so it grows to 0.25*160/1 = 40. Depth (z) is never changed, and the
	/// collider only grows, never shrinks.
	/// </summary>
	void CheckColliderSize()
	{
		if(enableMinimumColliderSize)
		{
			BoxCollider thisCollider;
			
			thisCollider = GetComponent<BoxCollider>();
			
			Vector3 scale = transform.lossyScale;
			float dpi = Screen.dpi;
			
			if(thisCollider == null)
				return;
			
			if(dpi <= 0)
				dpi = 160;
			
			Vector3 colliderSizeScaled = thisCollider.size;
			
			Vector3 colliderScaleInInches = new Vector3( (colliderSizeScaled.x * scale.x) / dpi, (colliderSizeScaled.y * scale.y) / dpi, (colliderSizeScaled.z * scale.z) / dpi);		
			
			if(colliderScaleInInches.x < minimumColliderSizeInInches.x)
			{
				colliderSizeScaled.x = (minimumColliderSizeInInches.x * dpi) / scale.x;
			}
			
			if(colliderScaleInInches.y < minimumColliderSizeInInches.y)
			{
				colliderSizeScaled.y = (minimumColliderSizeInInches.y * dpi) / scale.y;
			}
			
			thisCollider.size = colliderSizeScaled;
		}
		
	}
	
	/// <summary>
	/// Each Show method follows the same pattern. With no index it logs a warning and returns,
	/// keeping the old state. Otherwise it draws the sprite and copies only the font and text that
	/// are set, so a null font or empty text keeps the previous value. It records the new state
	/// last.
	/// </summary>
	private void ShowButtonUp()
	{
		if(buttonUpIndex == -1)
		{
			Debug.LogWarning(gameObject.name + ": Cannot diplay the button on Up state.");
			return;
		}
		
		spriteComponent.SetSprite(spriteAtlas, buttonUpIndex);
		spriteComponent.Commit();
		currentButtonIndex = buttonUpIndex;
		
		if(ButtonTextRef != null)
		{
			if(FontUp != null)
			{
				ButtonTextRef.fontInfo = FontUp;
			}
			
			if(displayTextUp != string.Empty)
			{
				ButtonTextRef.text = displayTextUp;
			}
			
			if(!useDefaultColor)
			{
				ButtonTextRef.topColor = textColorUp;
				ButtonTextRef.botColor = textColorUp;
			}
			
			ButtonTextRef.Commit();
		}

		currentButtonState = ButtonState.STATE_UP;
	}
	
	private void ShowButtonDown()
	{
		if(buttonDownIndex == -1)
		{
			Debug.LogWarning(gameObject.name + ": Cannot diplay the button on Down state.");
			return;
		}
		
		spriteComponent.SetSprite(spriteAtlas, buttonDownIndex);
		spriteComponent.Commit();
		currentButtonIndex = buttonDownIndex;
		
		if(ButtonTextRef != null)
		{
			if(FontDown != null)
			{
				ButtonTextRef.fontInfo = FontDown;
			}
			
			if(displayTextDown != string.Empty)
			{
				ButtonTextRef.text = displayTextDown;
			}
			
			if(!useDefaultColor)
			{
				ButtonTextRef.topColor = textColorDown;
				ButtonTextRef.botColor = textColorDown;
			}
			
			ButtonTextRef.Commit();
		}

		currentButtonState = ButtonState.STATE_DOWN;
	}
	
	private void ShowButtonDisabled()
	{
		// Stays silent when no disabled texture is assigned, and warns only when one is assigned
		// yet its index is still -1.
		if(buttonDisabledIndex == -1)
		{
			if(ButtonDisabled != null)
			{
				Debug.LogWarning(gameObject.name + ": Cannot diplay the button on Disabled state.");
			}
			
			return;
		}
		
		spriteComponent.SetSprite(spriteAtlas, buttonDisabledIndex);
		spriteComponent.Commit();
		currentButtonIndex = buttonDisabledIndex;

		
		if(ButtonTextRef != null)
		{
			if(FontDisabled != null)
			{
				ButtonTextRef.fontInfo = FontDisabled;
			}
			
			if(displayTextDisabled != string.Empty)
			{
				ButtonTextRef.text = displayTextDisabled;
			}
			
			if(!useDefaultColor)
			{
				ButtonTextRef.topColor = textColorDisabled;
				ButtonTextRef.botColor = textColorDisabled;
			}
			
			ButtonTextRef.Commit();
		}
		
		currentButtonState = ButtonState.STATE_DISABLED;
	}
	
	private void ShowButtonSelected()
	{
		if(buttonSelectedIndex == -1)
		{
			Debug.LogWarning(gameObject.name + ": Cannot diplay the button on Selected state.");
			return;
		}
		
		spriteComponent.SetSprite(spriteAtlas, buttonSelectedIndex);
		spriteComponent.Commit();
		currentButtonIndex = buttonSelectedIndex;
		
		if(ButtonTextRef != null)
		{
			if(FontSelected != null)
			{
				ButtonTextRef.fontInfo = FontSelected;
			}
			
			if(displayTextSelected != string.Empty)
			{
				ButtonTextRef.text = displayTextSelected;
			}
			
			if(!useDefaultColor)
			{
				ButtonTextRef.topColor = textColorSelected;
				ButtonTextRef.botColor = textColorSelected;
			}
			
			ButtonTextRef.Commit();
		}
		
		currentButtonState = ButtonState.STATE_SELECTED;
	}
	
	private void ShowButtonSelectedDown()
	{
		if(buttonSelectedDownIndex == -1)
		{
			Debug.LogWarning(gameObject.name + ": Cannot diplay the button on Selected Down state.");
			return;
		}
		
		spriteComponent.SetSprite(spriteAtlas, buttonSelectedDownIndex);
		spriteComponent.Commit();
		currentButtonIndex = buttonSelectedDownIndex;
		
		if(ButtonTextRef != null)
		{
			if(FontSelectedDown != null)
			{
				ButtonTextRef.fontInfo = FontSelectedDown;
			}
			
			if(displayTextSelectedDown != string.Empty)
			{
				ButtonTextRef.text = displayTextSelectedDown;
			}
			
			if(!useDefaultColor)
			{
				ButtonTextRef.topColor = textColorSelectedDown;
				ButtonTextRef.botColor = textColorSelectedDown;
			}
			
			ButtonTextRef.Commit();
		}
		
		currentButtonState = ButtonState.STATE_SELECTED_DOWN;
	}
	
	/// <summary>
	/// Each Set method gives all five states one value, then reruns Reset, which returns the button
	/// to Up or Disabled and clears any selection.
	/// </summary>
	public void SetButtonTexture(Texture buttonTexture)
	{
		ButtonDown = buttonTexture;
		ButtonUp = buttonTexture;
		ButtonDisabled = buttonTexture;
		ButtonSelected = buttonTexture;
		ButtonSelectedDown = buttonTexture;
		
		Reset();
	}
	
	public void SetButtonFont(exBitmapFont buttonFont)
	{
		FontDown = buttonFont;
		FontUp = buttonFont;
		FontDisabled = buttonFont;
		FontSelected = buttonFont;
		FontSelectedDown = buttonFont;
		
		Reset();
	}
	
	/// <summary>
	/// Passing an empty string leaves the current label, because the Show methods skip empty text.
	/// </summary>
	public void SetButtonDisplayText(string displayText)
	{
		displayTextDown = displayText;
		displayTextUp = displayText;
		displayTextDisabled = displayText;
		displayTextSelected = displayText;
		displayTextSelectedDown = displayText;
		
		Reset();
	}
	
	public void SetButtonTextColor(Color textColor)
	{
		textColorDown = textColor;
		textColorUp = textColor;
		textColorDisabled = textColor;
		textColorSelected = textColor;
		textColorSelectedDown = textColor;
		
		
		Reset();
	}
	
	public ButtonState GetCurrentButtonState()
	{
		return currentButtonState;
	}
}
