/*
 * Handles the start countdown: PlayTimer plays its tick sound, and TimerEnd unpauses the game and
 * shows the game panel.
 */
using UnityEngine;

public class AnimTimer : MonoBehaviour
{
    public void TimerEnd()
    {
	    Menu.PlayGame = true;

	    Time.timeScale = 1;

	    Menu.instance.panelGame.SetActive(true);
		gameObject.SetActive(false);
		UseSound.instance.cityAmbience.Play();
	}

    public void PlayTimer()
    {
	    UseSound.instance.timer.Play();
    }
}
