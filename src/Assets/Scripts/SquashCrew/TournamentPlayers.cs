/*
 * Builds and advances a knockout bracket stored as arrays of entrant strings, where slots (0,1),
 * (2,3) and so on meet each round. Start collects real roster entries as character ID strings and
 * dummy entries as "name|countryFileName" strings. GetTournamentList either seeds a new bracket
 * around the main player or halves the current one into that round's winners. Seeding puts
 * real-roster entrants into each branch the main player would meet, then fills the remaining slots
 * from shuffled dummies and leftover real entrants. The static Instance holds the first copy
 * created.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class TournamentPlayers : MonoBehaviour {

	public static TournamentPlayers Instance{get;private set;}

	[System.Serializable]
	public class DummyPlayer {

		public string name;

		public string chineseName;

		public string countryFileName;
	}


	public List<DummyPlayer> dummyList = new List<DummyPlayer>();

	private List<string> realPlayerList;
	private List<string> dummyPlayerList;

	void Awake(){
		
		// The first instance to wake keeps the slot, and any later copy destroys its whole
		// GameObject.
		if(Instance){
			
			Destroy(this.gameObject);
				
			return;
		}
		
		Instance=this;
		
	}


	// Use this for initialization
	void Start () {
	
		realPlayerList = new List<string>();

		// Only characters flagged as available in tournaments enter. They are stored as ID
		// strings, the same form that bracket slots are compared against later.
		foreach(CharacterData i in CharacterDatabase.Instance.GetCharacterDataList(false)){

			if(i.isAvailableInTournament){
			
				realPlayerList.Add(i.GetCharacterID().ToString());

			}


		}

		dummyPlayerList = new List<string>();

		foreach(DummyPlayer i in dummyList){

			// Dummies are encoded as name and country file joined by '|', so these strings differ
			// from the plain name that CheckDummyInList compares.
			dummyPlayerList.Add(i.name + "|" + i.countryFileName);
			
		}


	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// When start is true, only the length of listOfPlayer is used and a new bracket of that size
	/// is seeded. Otherwise the given bracket is reduced to half its length.
	/// </summary>
	public string[] GetTournamentList(string[] listOfPlayer,string mainPlayer,bool start){

		string[] list;

		if(start){
		
			list = GetRandomTournamentPlayers(listOfPlayer.Length, mainPlayer);

		}else{
		
			list = GetAdvancedPlayers(listOfPlayer, mainPlayer);
		
		}


		return list;

	}

	bool ArrayContains(string[] array,string match){
	
		for(int i=0;i<array.Length;i++){

			if(array[i]== match){
			
				return true;
			}

		}

		return false;
	}

	void PrintArray(string[] array){

		StringBuilder sb = new StringBuilder();

		for(int i=0;i<array.Length;i++){

			sb.AppendLine((i+1).ToString() +" : " + array[i]);

		}
			Debug.Log(sb.ToString());
	
	}


	string[] GetRandomTournamentPlayers(int numberOfPlayers,string playerName){

		string[] playerList = new string[numberOfPlayers];

		//Calculating the size of the tournament
		int numberOfLevel = 1;

		int reverseNumber = numberOfPlayers;

		// Counts halvings down to 2. With 32 players the values 32, 16, 8 and 4 pass the test,
		// giving 5 levels, one per round the main player plays.
		while(reverseNumber>2){

			numberOfLevel++;

			reverseNumber/=2;
		
		}



		//obtaining randomed player index;
		int randomedPlayerIndex = Random.Range(0,numberOfPlayers);

		//putting the real player into the list
		playerList[randomedPlayerIndex] = playerName;

		//Assigning players based on numberOfPlayers in a group e.g 2 4 8 16


		for(int j=0;j<numberOfLevel;j++){
			// At level j the player's block of 2g slots (g = 2^j) is cut in half, and
			// beginningIndex is the start of the half the player is not in. For index 5 of 32 this
			// gives slot 4, then 6-7, then 0-3, then 8-15, then 16-31.
			int numberOfPlayersInGroup = Mathf.RoundToInt(Mathf.Pow(2,j));
			int sizeOfLevel =numberOfPlayersInGroup*2;
			int diffBetweenSelectedAndTop = randomedPlayerIndex%sizeOfLevel;

			int beginningIndex;

			if(diffBetweenSelectedAndTop<numberOfPlayersInGroup){

				beginningIndex = randomedPlayerIndex + numberOfPlayersInGroup-diffBetweenSelectedAndTop;
			}else{
				beginningIndex  = randomedPlayerIndex - diffBetweenSelectedAndTop;
			}


			// The widest opposing half is filled as two groups, so it receives two real-roster
			// entrants, one in each quarter.
			if(j!=numberOfLevel-1){

				RandomPlayersInGroup(playerList, numberOfPlayersInGroup,beginningIndex);
			}else{
				//Check the top 2 players, beginning player			
				RandomPlayersInGroup(playerList, numberOfPlayersInGroup/2,beginningIndex);
				

				RandomPlayersInGroup(playerList, numberOfPlayersInGroup/2,beginningIndex
				                     +numberOfPlayersInGroup/2);
			}
			

		}

		//randoming players for every groups


		int numberOfDummyPlayers = numberOfPlayers-realPlayerList.Count;
		
		// Slots still holding string.Empty are filled from this list: the first dummies of a
		// shuffled copy plus real entrants not yet placed, shuffled together and taken in order.
		List<string> randomedPlayerList = new List<string>();
		
		List<string> shuffledDummyList = new List<string>(dummyPlayerList.ToArray());

		shuffledDummyList = ExtRandom<string>.Shuffle(shuffledDummyList);
		
		for(int j=0;j<numberOfDummyPlayers;j++){
			
			randomedPlayerList.Add(shuffledDummyList[j]);
		}
		
		
		foreach(string s in realPlayerList){
			
			if(!ArrayContains(playerList,s)){
				
				randomedPlayerList.Add(s);
			}
		}
		
		randomedPlayerList = ExtRandom<string>.Shuffle(randomedPlayerList);
		
		int currentNumber = 0;






		for(int k=0;k<playerList.Length;k++){

			if(playerList[k] == string.Empty){
			
				playerList[k]=randomedPlayerList[currentNumber];
				currentNumber++;

			}


		}






		return playerList;

	}

	/// <summary>
	/// Writes numberOfPlayersInGroup slots starting at s. One randomly chosen slot gets a
	/// real-roster ID that is not already anywhere in the bracket, redrawn until it is unique, and
	/// every other slot gets string.Empty for the later fill pass. This needs an unused real
	/// entrant to remain.
	/// </summary>
	void RandomPlayersInGroup(string[] playerList,int numberOfPlayersInGroup,int s){


		int randomAbleIndex = Random.Range(0,numberOfPlayersInGroup);

		for(int i=0;i<numberOfPlayersInGroup;i++){

			string characterID = string.Empty;

			do{

				if(i==randomAbleIndex){
				
					characterID = realPlayerList[Random.Range(0,realPlayerList.Count)];
					
				}
				
			}while(ArrayContains(playerList,characterID)&& characterID!=string.Empty);
			
			playerList[s+i] = characterID;

		}

	
	}

	/// <summary>
	/// Pairs slots (0,1), (2,3) and so on, writing one winner per pair into a half-length array.
	/// The main player always advances, and a real-roster entrant beats a non-roster one; otherwise
	/// SplitChance picks a or b.
	/// </summary>
	public string[] GetAdvancedPlayers(string[] playerList,string playerName){

	
		string[] list = new string[playerList.Length/2];

		for(int j=0;j<playerList.Length;j+=2){
			
			string a = playerList[j];
			
			string b = playerList[j+1];
			
			string v;
			
			if(a == playerName || b == playerName){
				
				v = playerName;
				
				
			}else if(realPlayerList.Contains(a)&&!realPlayerList.Contains(b)){
				
				v = a;
				
			}else if(realPlayerList.Contains(b)&&!realPlayerList.Contains(a)){
				
				v = b;
				
			}else{
				
				v = ExtRandom<string>.SplitChance()?a:b;
				
			}

			list[j/2] = v;
		}

		return list;

	}
	/// <summary>
	/// Returns totalPlayerList minus the first occurrence of each entry in secondList; entries that
	/// are not present are ignored.
	/// </summary>
	public List<string> GetRemainingPlayers(string[] totalPlayerList,string[] secondList){

		List<string> firstList = new List<string>(totalPlayerList);

		List<string> s = new List<string>(secondList);

		for(int i=0;i<s.Count;i++){

			if(firstList.Contains(s[i])){

				firstList.Remove(s[i]);
			}
		

		}
	
		return firstList;
	}

	/// <summary>
	/// Matches either the English or the Chinese name of a dummy.
	/// </summary>
	public bool CheckDummyInList(string name){
		foreach(DummyPlayer i in dummyList){
			
			if(i.name ==name || i.chineseName == name){
				
				return true;
				
			}
			
		}
	
		return false;
	}

	/// <summary>
	/// Returns the dummy's Chinese name only when the name matches and the current language is
	/// Chinese. In every other case the input comes back unchanged.
	/// </summary>
	public string ChangeToChinese(string name){
		foreach(DummyPlayer i in dummyList){

			if(i.name == name && TranslateManager.Instance.translate == TranslateManager.Language.Chinese){

				return i.chineseName;

			}

		}

		return name;
	}

}
