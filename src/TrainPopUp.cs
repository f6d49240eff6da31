/*
 * Shows a training prompt frame only when allowed, off the DALNONOR_ROAD_SHOW platform, and while
 * the stored training stage index is -1; confirming opens the training menu.
 */
using UnityEngine;

public class TrainPopUp : MonoBehaviour
{
    public GameObject trainFrame;

    public bool allowShow = true;

    void Start()
    {
        ShowFrame(false);
    }

    public void Init()
    {
        bool showFrame = false;

        if (allowShow && SetupManager.Instance.selectedPlatformType != SetupManager.PlatformType.DALNONOR_ROAD_SHOW)
        {
            if (DataManager.Instance.GetTrainingStageIndex() == -1)
            {
                showFrame = true;
            }
        }
        ShowFrame(showFrame);
    }

    public void ShowFrame(bool show)
    {
        trainFrame.SetActive(show);
        // The frame's text is translated on every show or hide.
        TranslateManager.Instance.TranslateTextInObject(trainFrame);
    }

    public void TrainConfirm()
    {
        SceneController.Instance.SelectGameMode(SceneController.GameMode.TRAININGMENU);
    }

    public void TrainCancel()
    {
        // Storing 0 differs from the -1 that Init checks for.
        DataManager.Instance.SetTrainingStageIndex(0, false);
        ShowFrame(false);
    }
}
