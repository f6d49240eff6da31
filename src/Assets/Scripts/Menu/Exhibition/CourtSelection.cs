/*
 * Shows the court colour choices for the selected stadium and marks which ones the player owns.
 * LoadedData fills listOfUnlockCourt from the saved court strings for one stadium.
 * SelectCourtColor then moves the highlight onto the chosen colour and checks it against that
 * list. A colour in the list enables the confirm button. Any other colour shows its price and the
 * lock image instead. The index taken from listOfColorCourt doubles as the court number used in
 * the price lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class CourtSelection : MonoBehaviour {

    /// <summary>
    /// Colour sprites; the position in this list is the court number passed to SelectCourtColor,
    /// and each sprite's name is what the unlock check matches.
    /// </summary>
    public List<exSprite> listOfColorCourt;
    private List<int> visibleStadiumList;

    /// <summary>
    /// Holds sprite names, not indices, and Start replaces whatever the inspector held.
    /// </summary>
    public List<string> listOfUnlockCourt;

    //SELECTION
    public StadiumSelection stadiumSelectionRef;

    public PurchasingScript purchaseStadium;
    private DataManager.StadiumInfo selectedStadiumInfo;

    //UI
    public exSprite lockImage;
    public exSprite stadiumImage;
    public exSpriteFont stadiumName;
    public exSpriteFont costMenuText;
    public ButtonEvent confirmButtonEvent;
    public GameObject costMenu;
    public Transform colorSelection;
    exAtlas atlasComponent;

    public int selectedStadiumIndex;
    public int currentSelectedCourt;

	void Start()
	{
        visibleStadiumList = new List<int>();
        listOfUnlockCourt = new List<string>();
        // Registers for stadium changes, so the handler runs each time the stadium selection
        // changes.
        stadiumSelectionRef.OnSelectionChangedCallbackFunctions += UpdateCourtSelection;
    }
	
	/// <summary>
	/// The index arrives as a string and is parsed with int.Parse, so a non-numeric value throws
	/// before anything changes; the same string is what the unlock check looks up.
	/// </summary>
	public void SelectCourtColor(string index)
	{
        currentSelectedCourt = int.Parse(index);

        Vector3 newPos = colorSelection.position;

        newPos.x = listOfColorCourt[currentSelectedCourt].transform.position.x;
        newPos.y = listOfColorCourt[currentSelectedCourt].transform.position.y;
        colorSelection.position = newPos;

        // A colour counts as unlocked only when a sprite whose name equals this index string was
        // added by LoadedData.
        if(!listOfUnlockCourt.Contains(index))
        {
            Debug.Log(selectedStadiumIndex * 3 + currentSelectedCourt + " " + currentSelectedCourt);
            // Assumes three courts per stadium in listOfStadiumCourt: stadium 2, court 1 gives 2 *
            // 3 + 1 = 7.
            int actualIndex = ((stadiumSelectionRef.GetSelectedStadiumIndex()) * 3) + currentSelectedCourt;
            costMenuText.text = "-" + DataManager.Instance.listOfStadiumCourt[actualIndex].price.ToString();
            costMenu.SetActive(true);
            lockImage.gameObject.SetActive(true);
            confirmButtonEvent.DisableButton();
        }
        else
        {
            costMenu.SetActive(false);
            lockImage.gameObject.SetActive(false);
            confirmButtonEvent.EnableButton();
        }
	}

    public void UpdateCourtSelection()
    {

    }

    public void LoadedData(DataManager.StadiumInfo stadium)
    {
        listOfUnlockCourt.Clear();

        foreach (string stadiumData in DataManager.Instance.StadiumCourtSavedData)
        {
            // Splitting on both '_' and ',' turns "5_1,0,2" into ["5","1","0","2"]: element 0 is
            // matched against the stadium ID, element 1 is skipped and elements 2 onward are
            // compared to sprite names.
            string[] listOfUnlockedStadium = stadiumData.Split(new char[] { '_', ',' });

            if (stadium.ID.ToString() == listOfUnlockedStadium[0])
            {
                for (int i = 0; i < listOfColorCourt.Count; i++)
                {
                    for (int j = 2; j < listOfUnlockedStadium.Length; j++ )
                    {
                        if (listOfColorCourt[i].name == listOfUnlockedStadium[j])
                        {
                            listOfUnlockCourt.Add(listOfColorCourt[i].name);
                        }
                    }
                }
            }
        }
    }
}
