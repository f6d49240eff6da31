/*
 * Fills a result screen with the chosen player and computer characters, which are read by ID from
 * DataManager and looked up in CharacterDatabase. Initialize sets each side's portrait, name,
 * country flag and star count. Portraits come from whichever atlas in atlasList holds the image
 * name. Flags come from the atlas already on each flag sprite.
 */
using UnityEngine;

public class SelectionResult : MonoBehaviour {
	public exSprite	playerSpriteRef;
	public exSpriteFont	playerNameFontRef;
	public exSprite playerFlagSpriteRef;
	public StarListController playerStarList;
	
	public exSprite	computerSpriteRef;
	public exSpriteFont	computerNameFontRef;
	public exSprite computerFlagSpriteRef;
	public StarListController computerStarList;
	public exAtlas[] atlasList;
	// Country Flag Atlases;
	exAtlas playerFlagAtlas, computerFlagAtlas;
	
	public void Initialize(){
		// Flag atlases are taken from the sprites as set up in the scene, so the flag texture
		// names must exist in those atlases.
		this.playerFlagAtlas = playerFlagSpriteRef.atlas;
		this.computerFlagAtlas = computerFlagSpriteRef.atlas;
		
		CharacterData player = CharacterDatabase.Instance.GetCharacterDataByID(DataManager.Instance.playerCharacterID);
		CharacterData computer = CharacterDatabase.Instance.GetCharacterDataByID(DataManager.Instance.computerCharacterID);
		
		// Set up Player
		exAtlas atlas = GetAtlas(player.imagePath);
		playerSpriteRef.SetSprite(
			atlas,
			atlas.GetIndexByName(player.imagePath)
		);
		playerSpriteRef.Commit();
		playerNameFontRef.text = player.characterName;		
		playerFlagSpriteRef.SetSprite(
			playerFlagAtlas,
			playerFlagAtlas.GetIndexByName(player.GetCountryTexturePath())
		);
		playerFlagSpriteRef.Commit();		
		playerStarList.UpdateStars(player.GetNumberOfStars());
		
		// Set up Computer
		atlas = GetAtlas(computer.imagePath);
		computerSpriteRef.SetSprite(
			atlas,
			atlas.GetIndexByName(computer.imagePath)
		);
		computerSpriteRef.Commit();
		computerNameFontRef.text = computer.characterName;		
		computerFlagSpriteRef.SetSprite(
			computerFlagAtlas,
			computerFlagAtlas.GetIndexByName(computer.GetCountryTexturePath())
		);
		computerFlagSpriteRef.Commit();		
		computerStarList.UpdateStars(computer.GetNumberOfStars());
	}
	
	private exAtlas GetAtlas( string textureName ){
		// Returns the first atlas in list order whose index for the name is not -1, so a name
		// present in two atlases resolves to the earlier one; with no match the result is null.
		foreach(exAtlas atlas in atlasList){
			if(atlas.GetIndexByName(textureName) != -1) return atlas;
		}
		return null;
	}
}
