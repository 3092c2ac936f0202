/*
 * Trigger zone whose inspector flags choose what happens to a car entering it: destroy hides the
 * car and returns it to the pool, score adds its score and gold, and crash marks it as crashed.
 * Several flags can be set at once.
 */
using UnityEngine;

public class EnterTrigger : MonoBehaviour
{
    public bool destroy;

    public bool score;

    public bool crash;
    void OnTriggerEnter(Collider col)
    {
        if (destroy && col.gameObject.CompareTag("Player"))
        {
            var car = col.transform.root.gameObject.GetComponent<Car>();
            car.Active(false);
            CarsGreate.instance.AddPoolCar(car);
        }

        if (score && col.gameObject.CompareTag("Player"))
        {
            Score.instance.ScorePlus(col.transform.root.gameObject.GetComponent<Car>().score);
            Score.instance.GoldPlus();
        }

        if (crash && col.gameObject.CompareTag("Player"))
        {
            col.transform.root.gameObject.GetComponent<Car>().crash = true;
        }
    }
}
