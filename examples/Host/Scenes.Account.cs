// The account menus: the player-tags container MainMenu loads (login, register, logout, sync, save and load dialogs as
// siblings under the container, each pointing at the others as the prefab's inspector does; the text fields' sprites
// one under the other).
using UnityEngine;

public static partial class GameHost
{
	static void RegisterPrefabsAccount()
	{
		EngineHost.RegisterResource("Prefabs/PlayerTags/PlayerTagsContainer", () => Prefab<PlayerTagsController>("PlayerTagsContainer", tags =>
		{
			RegisterMenu register = Child<RegisterMenu>(tags, "RegisterMenu", r =>
			{
				r.controllerRef = tags;
				(r.email, r.password, r.confirmPassword) = (FieldSprite(r, "email", 100f), FieldSprite(r, "password", 20f), FieldSprite(r, "confirmPassword", -60f));
				r.agreementCheckboxRef = Child<ButtonEvent>(r, "AgreementCheckbox", box => { box.gameObject.AddComponent<exSprite>(); box.isToggleable = box.toggle = true; });
			});
			tags.loginMenu = Child<LoginMenu>(tags, "LoginMenu", login =>
			{
				login.controllerRef = tags;
				login.registerMenuRef = register.gameObject;
				(login.email, login.password) = (FieldSprite(login, "email", 100f), FieldSprite(login, "password", 20f));
			}).gameObject;
			register.loginMenuRef = tags.loginMenu;
			tags.logoutMenu = Child<LogoutMenu>(tags, "LogoutMenu", logout => logout.controllerRef = tags).gameObject;
			tags.syncMenuRef = Child<SyncMenu>(tags, "SyncMenu", sync =>
			{
				sync.controllerRef = tags;
				sync.saveMenuRef = Child<SaveMenu>(tags, "SaveMenu", save => { save.controllerRef = tags; save.syncMenuRef = sync; }).gameObject;
				sync.loadMenuRef = Child<LoadMenu>(tags, "LoadMenu", load => { load.controllerRef = tags; load.syncMenuRef = sync; }).gameObject;
			});
		}));
	}

	// A text field's sprite in its place on the menu: the menu draws its OnGUI field over it.
	static exSprite FieldSprite(Component menu, string name, float y)
	{
		exSprite field = Child<exSprite>(menu, name, s => { s.width = 400f; s.height = 50f; });
		field.transform.localPosition = new Vector3(0f, y, 0f);
		return field;
	}
}
