/*
 * Makes sprite-based Unity widgets clickable. ex2DWidget fades its child sprites, borders and
 * fonts and switches its collider on and off as the component is enabled or disabled. It also
 * tracks the widget under the mouse in the shared static fields Active and Selected.
 * ex2DButtonCallback builds on it to call a named method on a target object, either on press or on
 * release. The rest declares enums and a delegate.
 */
using UnityEngine;
using System;

public class ex2DButtonCallback : ex2DWidget
{
    public UnityEngine.Object Target;
    public string MethodName;
    /// <summary>
    /// The BUTTON_UP default fires only through OnMouseUpAsButton, which runs when the mouse is
    /// released over the same collider it was pressed on.
    /// </summary>
    public ClickMode buttonClickMode = ClickMode.BUTTON_UP;

    protected override void OnMouseDown()
    {
        // Calling the base first updates the static Active field before the callback runs.
        base.OnMouseDown();
        if (buttonClickMode == ClickMode.BUTTON_DOWN)
        {
            RunCallBackFunction();
        }
    }

    protected override void OnMouseUpAsButton()
    {
        base.OnMouseUpAsButton();
        if (buttonClickMode == ClickMode.BUTTON_UP)
        {
            RunCallBackFunction();
        }
    }

    private void RunCallBackFunction()
    {
        // After OnDisable, enabled is false, so a disabled button ignores clicks. The !Target test
        // uses Unity's object truth check, which also treats destroyed objects as absent.
        if (!enabled || !Target)
        {
            return;
        }

        Type targetType = Target.GetType();
        // A MonoBehaviour target runs MethodName as a coroutine on that component. A GameObject
        // target sends it as a message to its components. Any other object type is ignored.
        if (typeof(MonoBehaviour).IsAssignableFrom(targetType))
        {
            ((MonoBehaviour)Target).StartCoroutine(MethodName);
        }
        else if (typeof(GameObject).IsAssignableFrom(targetType))
        {
            ((GameObject)Target).SendMessage(MethodName);
        }
    }

    public enum ClickMode
    {
        BUTTON_DOWN = 0,
        BUTTON_UP = 1,
    }
}

/// <summary>
/// With this attribute, enabling or disabling the widget also fades it in the editor.
/// </summary>
[ExecuteInEditMode]
public class ex2DWidget : MonoBehaviour
{
    public static ex2DWidget Selected;
    private Collider colliderComponent;
    public bool UseAlphaDisableVisual = true;
    public static ex2DWidget Active = null;

    /// <summary>
    /// Awake runs before OnEnable, so the collider is cached in time for the first ApplyVisualState
    /// call.
    /// </summary>
    private void Awake()
    {
        colliderComponent = GetComponent<Collider>();
    }

    private void OnEnable()
    {
        ApplyVisualState(1f, true);
    }

    private void OnDisable()
    {
        ApplyVisualState(0.5f, false);
    }

    /// <summary>
    /// For example, disabling sets alpha to 0.5 and turns the collider off, so the widget gets no
    /// mouse events, and enabling restores alpha 1. Any earlier alpha is overwritten. When
    /// UseAlphaDisableVisual is false, the collider is left alone too.
    /// </summary>
    private void ApplyVisualState(float alpha, bool colliderEnabled)
    {
        if (!UseAlphaDisableVisual)
        {
            return;
        }

        foreach (exSprite sprite in GetComponentsInChildren<exSprite>())
        {
            Color color = sprite.color;
            color.a = alpha;
            sprite.color = color;
        }

        foreach (exSpriteBorder border in GetComponentsInChildren<exSpriteBorder>())
        {
            Color color = border.color;
            color.a = alpha;
            border.color = color;
        }

        foreach (exSpriteFont font in GetComponentsInChildren<exSpriteFont>())
        {
            Color top = font.topColor;
            Color bottom = font.botColor;
            top.a = alpha;
            bottom.a = alpha;
            font.topColor = top;
            font.botColor = bottom;
        }

        if (colliderComponent != null)
        {
            colliderComponent.enabled = colliderEnabled;
        }
    }

    protected virtual void OnMouseDown()
    {
        // Active holds the pressed widget only until release, while Selected keeps the last
        // clicked widget.
        Active = this;
    }

    protected virtual void OnMouseUp()
    {
        Active = null;
    }

    protected virtual void OnMouseUpAsButton()
    {
        Selected = this;
    }
}

public enum FacebookSessionDefaultAudience
{
    None = 0,
    OnlyMe = 1,
    Friends = 2,
    Everyone = 3,
}

public enum FacebookSessionLoginBehavior
{
    SSO_ONLY = 0,
    SSO_WITH_FALLBACK = 1,
    SUPPRESS_SSO = 2,
}

public enum FlurryAdPlacement
{
    BannerBottom = 0,
    BannerTop = 1,
    FullScreen = 2,
}

public enum GPGLeaderboardTimeScope
{
    Unknown = -1,
    Today = 1,
    ThisWeek = 2,
    AllTime = 3,
}

public enum GPGToastPlacement
{
    Top = 0,
    Bottom = 1,
    Center = 2,
}

public enum MD5InitializerConstant : uint
{
    A = 0x67452301u,
    B = 0xEFCDAB89u,
    C = 0x98BADCFEu,
    D = 0x10325476u,
}

public delegate void OnEndCallback();

public enum TTSQueueMode
{
    Flush = 0,
    Add = 1,
}

public enum eEndPointsMode
{
    AUTO = 0,
    AUTOCLOSED = 1,
    EXPLICIT = 2,
}

public enum eOrientationMode
{
    NODE = 0,
    TANGENT = 1,
}

public enum eWrapMode
{
    ONCE = 0,
    LOOP = 1,
}

namespace Galretix.Framework.Network
{
    public enum ServerProcessMode
    {
        PROCESS_TEXT = 0,
        PROCESS_JSON = 1,
    }

    public enum ServerStatus
    {
        TIMEOUT = -2,
        NONE = -1,
        FAILED = 0,
        SUCCESS = 1,
        NO_RECORD = 2,
        HAS_RECORD = 3,
        FAILED_NETWORK = 4,
        FAILED_FIELD_NOT_CORRECT = 5,
        UPDATE_NEWER_VERSION_REQUIRED = 6,
        UPDATE_OLDER_VERSION_REQUIRED = 7,
        UPDATE_SAME_VERSION_MISSING = 8,
    }

    /// <summary>
    /// Modes combine bitwise, so URI_ESCAPE | COMPRESS is 5.
    /// </summary>
    [Flags]
    public enum ServerURLMode
    {
        URI_ESCAPE = 1,
        ENCRYPT = 2,
        COMPRESS = 4,
    }
}
