/*
 * Plays the intro movie full screen once; a PlayerPrefs flag, set right after playback is
 * requested, skips the movie on later launches.
 */
using UnityEngine;

public class IntroVideoPlayer : UnityEngine.MonoBehaviour
{
	private void Awake()
	{
		if (UnityEngine.PlayerPrefs.GetInt("isTrailerPlayed", 0) != 0)
		{
			return;
		}
		UnityEngine.Handheld.PlayFullScreenMovie("RalteVo_Quality.mp4", UnityEngine.Color.black, UnityEngine.FullScreenMovieControlMode.Minimal, UnityEngine.FullScreenMovieScalingMode.AspectFit);
		UnityEngine.PlayerPrefs.SetInt("isTrailerPlayed", 1);
	}
}
