/*
 * Shows the seeded bracket eight entrants at a time as switchable groups on a row of rank slots,
 * highlighting the main player, and can swap to a semi-final layout. Start asks the
 * TournamentPlayers component on the same GameObject for a bracket, cuts it into groups of eight
 * and opens the group that holds the player. NextGroup and PrevGroup cycle the groups through
 * ShowGroup. Slot animations are paused at times derived from stage. StartMatch either logs the
 * player's opponent or, once stagesRound reaches 7, copies the first entrants into the semi-final
 * boxes and topFour.
 */
using UnityEngine;
using System.Collections.Generic;

public class TournamentPositioning : MonoBehaviour {

	/// <summary>
	/// Groups take 8 entrants each, so 32 gives four groups, A to D. Entrants beyond a multiple of
	/// 8 are not placed in any group.
	/// </summary>
	public int AmountOfPlayer = 32;

	public string player = "Sam Carter";

	public GameObject tournamentLayout;

	public GameObject semiFinalLayout;
	
	public string[] NumberOfPlayer;
	
	public GameObject[] rank;

	public GameObject[] SemiFinalList;

	public Material white;
	
	public Material blue;
	
	public List<exSpriteFont> playerWon;

	public List<List<string>> listOfPlayer;

	public List<string> topFour;
	
	public exSpriteFont GroupText;
	
	private TournamentPlayers tournamentPlayers;
	
	private exAtlas spriteAtlas;
	
	private exSprite sprite;

	private List<Animation> animationList;

	private List<AnimationState> animationStateList;

	private int stage;

	private int groupIndex;

	private int MaxGroups ;

	private int stagesRound;

	private int time;

	private int previous;

	private bool once;

	private bool semiFinalMode;

	// Use this for initialization
	void Start () {

		MaxGroups = AmountOfPlayer/8;

		playerWon = new List<exSpriteFont>(AmountOfPlayer);

		listOfPlayer = new List<List<string>>(8);

		animationList = new List<Animation>(8);
		animationStateList = new List<AnimationState>(8);

		NumberOfPlayer = new string[AmountOfPlayer];
		
		tournamentPlayers = this.GetComponent<TournamentPlayers>();
		
		
		// The atlas of the first rank slot's sprite is reused for every slot's tag sprite.
		sprite = rank[0].GetComponent<exSprite>();
		spriteAtlas = sprite.atlas;
		
		
		// Only the array length matters on this call, because start is true.
		NumberOfPlayer = tournamentPlayers.GetTournamentList(NumberOfPlayer,player,true);

		foreach(GameObject i in rank){

			Animation a = i.GetComponentInChildren<Animation>();

			animationList.Add(a);

				// Each slot keeps the state of its child animation's default clip, so Update and
				// NextRound can set its time and speed.
				animationStateList.Add(a[a.clip.name]);

		}
				
		int index = 0;

		for(int i=0;i<MaxGroups;i++){

			List<string> group = new List<string>(8);

			for(int j=0;j<8;j++){
			
				// The group that contains the player is shown first, and the header gets that
				// group's letter.
				if(NumberOfPlayer[index]==player){

					groupIndex = i;

					ChangeText(groupIndex);
					
				}

				group.Add(NumberOfPlayer[index]);

				index++;
			}

			listOfPlayer.Add(group);
		}

		tournamentLayout.SetActive(true);
		semiFinalLayout.SetActive(false);

		ShowGroup();

	}

	/// <summary>
	/// Redraws each rank slot from the current group, which relies on rank having no more than 8
	/// slots. The player's slot gets the winner tag and white font; the others get the player tag
	/// and blue font.
	/// </summary>
	void ShowGroup(){
		int colorSelection = 0;

		for(int i=0;i<rank.Length;i++){


			if(listOfPlayer[groupIndex][i]==player){
				
				colorSelection = spriteAtlas.GetIndexByName("tag-winner");
				rank[i].GetComponentInChildren<exSpriteFont>().renderer.material = white;
				
			}else{
				
				colorSelection = spriteAtlas.GetIndexByName("tag-player");
				rank[i].GetComponentInChildren<exSpriteFont>().renderer.material = blue;
				
			}
			
			rank[i].GetComponent<exSprite>().SetSprite(spriteAtlas,colorSelection,false);
			
			rank[i].GetComponentInChildren<exSpriteFont>().text = listOfPlayer[groupIndex][i];
			

		}



		// After the opening stage, slot tags and animations are refreshed for the current stage.
		if(stage>0){

			NextRound();

		}

	}

	
	// Update is called once per frame
	void Update () {
	
		if(!semiFinalMode){
		
			// The ternary binds more loosely than the multiplication, so stage 1 gives 2, stage 2
			// gives 4 and stage 3 gives 7.
			stagesRound = stage==3?7:2 * stage;

			// Once any slot's animation passes stagesRound, it is paused and time records that
			// value, so this check is skipped until stagesRound grows.
			if(time < stagesRound){
				for (int i=0;i< rank.Length;i++){
					
					if(animationStateList[i].time > stagesRound){

					animationStateList[i].speed = 0;

					time = stagesRound;
				}
		

				}
			}
		}

	}




	/// <summary>
	/// Restarts each slot's animation paused at 0 with the loser tag. Slots whose name is still
	/// among the current entrants jump to stagesRound and get the player tag instead. Only the
	/// first call sets those animations playing; later calls leave them paused there.
	/// </summary>
	void NextRound(){

		int colorSelection = 0;
		string backgroundIndex = string.Empty;

		for (int i=0;i< rank.Length;i++){

			animationList[i].Play();
			animationStateList[i].time = 0;
			animationStateList[i].speed = 0;
		
			colorSelection = spriteAtlas.GetIndexByName("tag-loser");


			for(int j =0; j < NumberOfPlayer.Length ; j++){

				if(NumberOfPlayer[j].Equals(listOfPlayer[groupIndex][i])){

					animationStateList[i].time = stagesRound;

					
					colorSelection = spriteAtlas.GetIndexByName("tag-player");

					backgroundIndex = (i+1).ToString() + stage.ToString();

					if(!once){

						animationStateList[i].speed = 1.0f;

					}else{

						animationStateList[i].time = stagesRound;

					}
										
				}

			}


			// The player's own slot keeps the winner tag set by ShowGroup.
			if(rank[i].GetComponentInChildren<exSpriteFont>().text != player){
			
				rank[i].GetComponent<exSprite>().SetSprite(spriteAtlas,colorSelection,false);
			}






		}

		once = true;

	}

	//Showing the players that are in the final 4. make sure that you have 4 GUI cube for each for semi fina yo winners

	void FinalRound(){

		 // All semi-final boxes start as losers. A box turns winner and plays its animation when
		 // its topFour name is still in NumberOfPlayer. topFour's order matches the boxes because
		 // StartMatch fills both in the same loop.
		 exAtlas atlas = SemiFinalList[0].GetComponent<exSprite>().atlas;

		int boxLose = atlas.GetIndexByName("tagWindow-loser");
		int boxWin = atlas.GetIndexByName("tagWindow-winner");
		
		foreach(GameObject i in SemiFinalList){
			
			i.GetComponent<exSprite>().SetSprite(atlas,boxLose,false);
			
		}


		for (int i=0;i< NumberOfPlayer.Length;i++){
		
			if(topFour.Contains(NumberOfPlayer[i])){

				int index = topFour.IndexOf(NumberOfPlayer[i]);
				
				SemiFinalList[index].GetComponent<exSprite>().SetSprite(atlas,boxWin,false);

				SemiFinalList[index].GetComponentInChildren<Animation>().Play();

				Debug.Log(SemiFinalList[index].GetComponentInChildren<Animation>().name);
				Debug.Log(NumberOfPlayer[i] + "  " + i);

			}

		}


	}

	/// <summary>
	/// Rebuilds playerWon from the slot fonts whose text is still among the current entrants.
	/// </summary>
	void UpdateWonPlayers(){

		playerWon.Clear();

		foreach(GameObject i in rank){

			exSpriteFont sprite = i.GetComponentInChildren<exSpriteFont>();

			for (int j=0;j< NumberOfPlayer.Length;j++){

				if(sprite.text.Equals(NumberOfPlayer[j])){

					playerWon.Add(sprite);

				}

			}

			
		}



	}

	public void StartMatch(){
			Debug.Log(stagesRound);
		// Before the semi-final stage, the player's opponent is the other slot of its pair: an odd
		// index i pairs with i-1, and an even one with i+1.
		if(stagesRound<7){
		
			for(int i=0;i<NumberOfPlayer.Length;i++){

				if(NumberOfPlayer[i].Equals(player)){

				int oddeven = i % 2;

				if(oddeven==1){
					
					Debug.Log(NumberOfPlayer[i] + " " + NumberOfPlayer[i-1]);
				}else{

					Debug.Log(NumberOfPlayer[i] + " " + NumberOfPlayer[i+1]);
				}


				}


			}

		}else{

			tournamentLayout.SetActive(false);
			
			semiFinalLayout.SetActive(true);

			// Setting semiFinalMode stops Update from pausing rank animations.
			semiFinalMode = true;
			
			for (int i=0;i< SemiFinalList.Length;i++){
				

				 // Box i gets entrant i, so NumberOfPlayer must hold at least as many entries as
				 // there are boxes.
				 SemiFinalList[i].GetComponentInChildren<exSpriteFont>().text = NumberOfPlayer[i];

				topFour.Add(NumberOfPlayer[i]);
			}



		}






	}



	public void NextGroup(){

		groupIndex++;
		// Wraps around: with 4 groups, moving past 3 returns to 0, and PrevGroup moves from 0 to
		// 3.
		groupIndex = groupIndex > (MaxGroups-1) ? 0:groupIndex;
			Debug.Log(groupIndex);
		ChangeText(groupIndex);
		
		ShowGroup();
	}

	public void PrevGroup(){

		groupIndex--;
		groupIndex = groupIndex <0 ? (MaxGroups-1):groupIndex;
		Debug.Log(groupIndex);
		ChangeText(groupIndex);
		ShowGroup();
	}

	void ChangeText(int index){

		 string groupLetter = string.Empty;

		// Any index outside 0 to 3 leaves the letter empty, so the header reads just "GROUP ".
		switch(index){

			case 0:
				groupLetter = "A";
			break;
			case 1:

				groupLetter = "B";
			break;
			case 2:
				groupLetter = "C";
			break;
			case 3:
				groupLetter = "D";
			break;

		}


		GroupText.text = "GROUP " + groupLetter;


	}







}
