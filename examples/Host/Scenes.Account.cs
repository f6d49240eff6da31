// The account menus: the player-tags container MainMenu loads (login, register, logout, sync, save and load dialogs as
// siblings under the container, each pointing at the others as the prefab's inspector does).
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
				r.agreementCheckboxRef = Child<ButtonEvent>(r, "AgreementCheckbox", box => { box.gameObject.AddComponent<exSprite>(); box.isToggleable = box.toggle = true; });
			});
			tags.loginMenu = Child<LoginMenu>(tags, "LoginMenu", login => { login.controllerRef = tags; login.registerMenuRef = register.gameObject; }).gameObject;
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
}
