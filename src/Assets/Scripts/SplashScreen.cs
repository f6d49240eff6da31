/*
 * Plays the opening splash sequence, then hands control to SceneController. Start either shows the
 * company logo, a language menu and then the disclaimer and sponsorship images, or, once
 * skipSplashScreen is set, goes straight to GoToNextScene. Each image is loaded from Resources
 * onto targetRenderer and faded in, held and faded out by FadingManager while the coroutine waits
 * the same total time. Coroutines are started by name, so renaming one means changing its string
 * as well.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour {
	public Camera cameraUI;
	public Renderer targetRenderer;
	public float waitingTime = 0.5f;
	public float fadingDuration = 1.0f;
	public System.Action onCompleteCallbackFunctions;
	
	public GameObject LanguageSelection;
	
	public string pathForCompanyLogo = string.Empty;
	public float durationForCompanyLogo = 1.0f;
	
	public string pathForDisclaimer = string.Empty;
	public float durationForDisclaimer = 1.0f;
	
	public string pathForSponsorship = string.Empty;
	public string pathForSamsungSponsorship = string.Empty;
	public float durationForSponsorship = 1.0f;
	
	public string pathForNokia = string.Empty;
	public float durationForNokia = 1.0f;
	
	public void Start () {
		// WaitForSeconds follows scaled time, so a time scale of 0 would stall every wait below;
		// this sets it back to normal speed.
		Time.timeScale= 1;
		
		cameraUI.orthographicSize = Screen.height * 0.5F;

		// Skip the splash screen!
		if( !SceneController.Instance.skipSplashScreen ){
			StartCoroutine("RunCompanyLogoSplashScreen");
		}
		else {
			StartCoroutine("GoToNextScene");	
		}
	}
	
	/// <summary>
	/// Shows one extra logo with its own duration, then chains into the company logo coroutine.
	/// </summary>
	private IEnumerator RunNokiaSplashScreen(){
		yield return new WaitForSeconds(waitingTime);
		
		exSprite spriteComponent = targetRenderer.GetComponent<exSprite>();
		
		float displayDuration = this.durationForNokia;
		
		targetRenderer.material.mainTexture = Resources.Load( pathForNokia ) as Texture;
		
		FadingManager.FadeInAndOut( 
			spriteComponent,
			Color.white, 
			fadingDuration,
			displayDuration
		);
		
		// Covers fade in, hold and fade out: with fadingDuration 1.0 and a display time of 1.0,
		// the wait is 3 seconds.
		yield return new WaitForSeconds(2.0f * fadingDuration + displayDuration);
		
		StartCoroutine("RunCompanyLogoSplashScreen");
	}
	
	private IEnumerator RunCompanyLogoSplashScreen(){
		yield return new WaitForSeconds(waitingTime);
		
		exSprite spriteComponent = targetRenderer.GetComponent<exSprite>();
		
		float displayDuration = 0.0f;
		
		targetRenderer.material.mainTexture = Resources.Load( pathForCompanyLogo ) as Texture;
		
		displayDuration = this.durationForCompanyLogo;

		FadingManager.FadeInAndOut( 
			spriteComponent,
			Color.white, 
			fadingDuration,
			displayDuration
		);
		
		yield return new WaitForSeconds(2.0f * fadingDuration + displayDuration);
		
		// The prefab field is replaced by its instance, so OnLanguageSelected destroys the spawned
		// menu and not the prefab.
		LanguageSelection = (GameObject)Instantiate(LanguageSelection);
		LanguageSelection.GetComponent<LanguageMenu>().Initialize(OnLanguageSelected);
	}
	
	private void OnLanguageSelected(){
		// Destroy the selection
		if(LanguageSelection != null){
			Destroy(this.LanguageSelection);
		}
		
		// The language short name is appended to both paths so each one names a per-language
		// resource; without a TranslateManager the paths stay unchanged.
		string langPostFix = string.Empty;
		if(TranslateManager.Instance){
			langPostFix = TranslateManager.Instance.ConvertToShortName(TranslateManager.Instance.translate);	
		}
		this.pathForDisclaimer = pathForDisclaimer + langPostFix;
		this.pathForSponsorship = pathForSponsorship + langPostFix;
		
		StartCoroutine("RunSplashScreen");
	}
	
	private IEnumerator RunSplashScreen(){
		exSprite spriteComponent = targetRenderer.GetComponent<exSprite>();
		
		float displayDuration = 0.0f;
		
		// Starting at 1 shows the disclaimer and then the sponsorship image; on this path the
		// company logo was already shown before the language menu.
		for(int i = 1; i < 3; ++i){
			
			switch(i){
				case 0:
					targetRenderer.material.mainTexture = Resources.Load( pathForCompanyLogo ) as Texture;
				displayDuration = this.durationForCompanyLogo;
					break;
				
				case 1:
					targetRenderer.material.mainTexture = Resources.Load( pathForDisclaimer ) as Texture;
				displayDuration = this.durationForDisclaimer;
					break;
				
				case 2:
					// The platform type chosen in SetupManager decides which of the two
					// sponsorship paths is loaded.
					if(SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.SAMSUNG_STORE){
						targetRenderer.material.mainTexture = Resources.Load( pathForSamsungSponsorship ) as Texture;
					}
					else {
						targetRenderer.material.mainTexture = Resources.Load( pathForSponsorship ) as Texture;
					}
				displayDuration = this.durationForSponsorship;
					break;
			}

			FadingManager.FadeInAndOut( 
				spriteComponent,
				Color.white, 
				fadingDuration,
				displayDuration
			);
			
			yield return new WaitForSeconds(2 * fadingDuration + displayDuration);
		}
		
		// Hide the screen...
		targetRenderer.material.mainTexture = null;
		
		// Destroy the mesh
		Destroy( targetRenderer.gameObject );
		
		OnFadingComplete();
	}
	
	private void OnFadingComplete(){
		StartCoroutine("GoToNextScene");
	}
	
	private IEnumerator GoToNextScene(){
		yield return null;
		
		SceneController.Instance.skipSplashScreen = true;	// This flag should only be false for the initial scene
		
		// Start music
		SoundManager.GetInstance();
		
		// There could be a failure to delete the camera, so we check and destroy it here.
		SceneController.Instance.DeleteExtraCameras();
		
		// Just in case that there may be some more cameras which need to be destroyed
		SceneController.Instance.Initialize(SceneController.GameMode.SETUP);
		
		// Removes the splash object itself once SceneController has been set up for the SETUP
		// mode.
		Object.Destroy( this.gameObject );
	}
}
