/*
 * Lets outside configuration change the splash screen. Awake passes this component to
 * ConfigurationManager.Configure. Start runs later, so anything set before then takes effect: if
 * activated, it swaps in whichever of the new background and logo sprites is not null.
 */
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using UnityEngine;
using UnityEngine.UI;

public class SplashDecorator : MonoBehaviour {
	[SerializeField] public Image splashLogo;
	[SerializeField] public Image splashBackground;
	/// <summary>
	/// False by default, so without SetActivation(true) the scene's own sprites stay in place.
	/// </summary>
	private bool isActivated;
	private Sprite splashNewLogoSprite;
	private Sprite splashNewBackgroundSprite;

	// init splash screen
	private void Awake() {
		ServiceLocator.Find<ConfigurationManager>().Configure<SplashDecorator>(this);
	}

	public void SetActivation(bool isActivated) {
		this.isActivated = isActivated;
	}

	public void InitSplashNewBackgroundSprite(Sprite splashNewBackgroundSprite) {
		this.splashNewBackgroundSprite = splashNewBackgroundSprite;
	}

	public void InitSplashNewLogoSprite(Sprite splashNewLogoSprite) {
		this.splashNewLogoSprite = splashNewLogoSprite;
	}

	private void Start() {
		if (!isActivated) {
			return;
		}

		// A sprite left as null keeps the image that the scene assigned.
		if (splashNewBackgroundSprite != null) {
			splashBackground.sprite = splashNewBackgroundSprite;
		}

		if (splashNewLogoSprite != null) {
			splashLogo.sprite = splashNewLogoSprite;
		}
	}
}
