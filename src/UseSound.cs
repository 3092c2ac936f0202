using UnityEngine;

public class UseSound : MonoBehaviour
{
    public static UseSound instance;

    public AudioSource cityAmbience;
    public AudioSource timer;
    public AudioSource engineCar;
    public AudioSource panelEffect;
    public AudioSource[] crash;

    private void Awake()
    {
        instance = this;
    }

    public void PlayCrash()
    {
        cityAmbience.Stop();
        crash[Random.Range(0, crash.Length)].Play();
    }
}
