/*
 * Switches this screen's cameras and handles the back button, which closes any open character or
 * quit dialog before it ever opens the quit dialog.
 */
using UnityEngine;

public class TournamentSelection : MonoBehaviour {
    
    public Camera cameraMain, cameraUI;

    public GameObject messageMenu;

    public void Start() 
    {
        // Half the screen height makes one world unit one pixel; a 1080-pixel screen gives 540.
        cameraUI.orthographicSize = Screen.height * 0.5f;
        TurnOffCameras();
    }

    public void TurnOnCameras()
    {
        // Hands this UI camera to the scene controller before enabling it.
        SceneController.Instance.cameraUI = cameraUI;
        cameraMain.gameObject.SetActive(true);
        cameraUI.gameObject.SetActive(true);
    }

    public void TurnOffCameras()
    {
        cameraMain.gameObject.SetActive(false);
        cameraUI.gameObject.SetActive(false);
    }

    public void QuitTournament()
    {
        GetComponent<QuitTournament>().ShowFrame(true);
    }

    public void BackButtonPressed()
    {
        CharacterSelection C = GetComponent<CharacterSelection>();
        QuitTournament Q = GetComponent<QuitTournament>();
        
        bool hasOpenFrame = false;
        if(C != null && C.messageMenu.activeSelf)
        {
            hasOpenFrame = true;
            C.ShowFrame(false);
        }
        if(Q != null && Q.quitMenu.activeSelf)
        {
            hasOpenFrame = true;
            Q.ShowFrame(false);
        }
        // Only when no dialog was closed does back ask to quit.
        if(!hasOpenFrame) 
        { 
            QuitTournament();
        }
    }
}
