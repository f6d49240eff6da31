// The achievements screen (J29): its list of rows (text, medal image, reward button sent to the screen), its J$ counter,
// and the achievement pop-up of the boot manager. Only what the code looks up is built.
using UnityEngine;

public static partial class GameHost
{
	/// <summary>The Achievement screen root with its back key: the rows' ScrollerScript and the J$ counter it pays through.</summary>
	static void AchievementScreen(string rootName)
	{
		BackKey(Screen<Achievement>(rootName, screen =>
		{
			screen.jcashScriptRef = Cash(screen, "JcashDisplay");
			screen.scrollerScriptRef = Child<ScrollerScript>(screen, "scrollerScriptRef", scroller =>
			{
				scroller.scrollBarMenu = Child<exSprite>(scroller, "ScrollBar", row =>
				{
					Child<exSpriteFont>(row, "ScrollBarFont");
					Child<exSprite>(row, "complete");
					Child<ButtonEvent>(row, "reward", b =>
					{
						// Up/down/selected images; selectable: a collected reward shows "Claimed" (Achievement.Initialize selects it).
						b.ButtonUp = Image("reward_up"); b.ButtonDown = Image("reward_down"); b.ButtonSelected = Image("reward_claimed");
						b.gameObject.AddComponent<exSprite>().atlas = Atlas("reward_up", "reward_down", "reward_claimed");
						b.isSelectable = true;
						b.methodTarget = screen.gameObject; b.methodName = "ClickCollect";
						b.ButtonTextRef = Child<exSpriteFont>(b, "text");
					});
				});
				scroller.masking = Child<exSoftClip>(scroller, "masking");
			});
		}), "GoBack");
	}

	static Texture2D Image(string name) { return new Texture2D(2, 2) { name = name }; }

	/// <summary>The boot manager's pop-up: a sprite with its "decription" text.</summary>
	static void AchievementPopUp(AchievementManager manager)
	{
		manager.popUpMenu = Child<exSprite>(manager, "AchievementPopUp", popUp => Child<exSpriteFont>(popUp, "decription"));
	}
}
