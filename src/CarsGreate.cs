/*
 * Spawns traffic from a pool of cars at random free spawn points, spawning faster as play goes on.
 * Start instantiates 50 cars one per frame, picking each prefab by weight, and then tells Menu to
 * start. While Menu.PlayGame is set, Update counts timeLast down and spawns a car each time it
 * runs out, while the interval startLvl shrinks toward minTime. _Start refills the pool from
 * allCars, which each car joins in FirstStart, and resets the interval for a new run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using Random = UnityEngine.Random;

public class CarsGreate : MonoBehaviour
{
    /// <summary>
    /// Seconds between spawns; it decreases during play, and stLvl keeps the initial value for
    /// resets.
    /// </summary>
    public float startLvl = 3.5f;
    /// <summary>
    /// startLvl drops by 1/speedLvl per second, so with 20 it falls from 3.5 to 1 in 50 seconds.
    /// </summary>
    public float speedLvl = 20;
    
    public int pointLenght = 8;
    
    /// <summary>
    /// Recent spawn point indices, trimmed to a short history in RandomCar.
    /// </summary>
    public List<int> ran = new List<int>();
    private int historyLength = 3;
    private int x;

    public float minTime = 1;

    public int[] ranLenght = {3, 5};
    /// <summary>
    /// Relative weights, one per prefab in cars; Choose returns an index with probability
    /// weight/total.
    /// </summary>
    public float[] carPrefabs;

    public float[] limitSpeed = new float[2];

    public List<Car> carPool = new List<Car>();
    
    private float stLvl;
    public static CarsGreate instance;
    private bool carDestroyGreate = true;
    
    public GameObject triggerCrash;

    
    [Header("Time last")]
    public float timeLast;

    public bool isLight;
    public GameObject[] cars;
    public bool isShadow;

    void Awake()
    {
        instance = this;
        stLvl = startLvl;
    }

    public void _Start()
    {
        carPool.Clear();

        startLvl = stLvl;
        timeLast = startLvl;
        
        for (int i = 0; i < allCars.Count; i++)
        {
            carPool.Add(allCars[i]);
        }

        Points.instance.Default();
    }
    IEnumerator Start()
    {
        carPool.Clear();
        for (int i = 0; i < 50; i++)
        {
            float id = Choose(carPrefabs);
            // Every car is created at the first spawn point, and FirstStart hides it until it is
            // used.
            Instantiate(cars[(int)id], Points.instance.points[0].startPoint.transform.position, Points.instance.points[0].startPoint.transform.rotation).GetComponent<Car>().FirstStart(limitSpeed, isShadow, isLight);
            yield return new WaitForEndOfFrame();
        }
        
        Menu.instance.StartCar();

        yield return new WaitForEndOfFrame();
    }

    public void AddPoolCar(Car _car)
    {
        carPool.Add(_car);
    }

    /// <summary>
    /// Tries up to three random picks to find an inactive car but uses the last pick in any case;
    /// the chosen car then leaves the pool.
    /// </summary>
    void CarCreate(int point)
    {
        if (carPool.Count == 0)
        {
            return;
        }

        int index = Random.Range(0, carPool.Count);

        if (carPool[index].gameObject.activeSelf)
        {
            index = Random.Range(0, carPool.Count);
            if (carPool[index].gameObject.activeSelf)
            {
                index = Random.Range(0, carPool.Count);
            }
        }
			
        carPool[index].CarStart(Points.instance.points[point]);
        carPool.RemoveAt(index);
    }

    /// <summary>
    /// Weighted pick: weights {1, 3} give a total of 4; a random point of 2.5 is not below 1,
    /// becomes 1.5, is below 3, so index 1 is returned. The final return covers a point equal to
    /// the total.
    /// </summary>
    private float Choose(float[] probs)
    {
        float total = 0;

        foreach (float elem in probs)
        {
            total += elem;
        }

        float randomPoint = UnityEngine.Random.value * total;

        for (int i= 0; i < probs.Length; i++)
        {
            if (randomPoint < probs[i])
                return i;
            else
                randomPoint -= probs[i];
        }
        return probs.Length - 1;
    }

    /// <summary>
    /// Hides crashed cars without putting them back in the pool.
    /// </summary>
    public void RemoveCrashCar()
    {
        for (int i = 0; i < allCars.Count; i++)
        {
            if (allCars[i].crash)
            {
                allCars[i].Active(false);
            }
        }
    }

    void RandomCar()
    {
        int r = RandomFreePoint(Points.instance.points);
            
        // -2 means every spawn point is busy, so nothing spawns on this tick.
        if (r == -2)
            return;

        CarCreate(r);
        // History length is ranLenght[0] while the interval is above minTime + 0.2, otherwise
        // ranLenght[1]. The list grows to historyLength + 1 entries, then rolls.
        historyLength = startLvl > minTime + 0.2f ? ranLenght[0] : ranLenght[1];
        if (ran.Count > historyLength)
        {
            ran.RemoveAt(0);
            ran.Add(r);
        }
        else
        {
            ran.Add(r);
        }
    }

    public void GreatCarDestroy(int _point)
    {
       
    }

    void Update()
    {
        if (Menu.PlayGame)
        {
            
            // The interval stops shrinking once it goes below minTime, so it ends slightly under
            // that value.
            if (startLvl >= minTime)
            {
                startLvl -= Time.deltaTime / speedLvl;
                
            }

            timeLast -= Time.deltaTime;
            if (timeLast < 0)
            {
                RandomCar();
                carDestroyGreate = true;
                timeLast = startLvl;
            }
        }
    }

    /// <summary>
    /// Tries as many random indices as there are points. If none of them was free, it scans every
    /// point and keeps the last free index, or returns -2 when all are busy.
    /// </summary>
    int RandomFreePoint(Points.Point[] list)
    {
        int a = -1;
        int i = 0;
        while (a == -1)
        {
            int r = Random.Range(0, list.Length);
            if (!list[r].busy)
            {
                a = r;
            }

            i++;

            if (i >= list.Length)
            {
                a = -2;
                for (int j = 0; j < list.Length; j++)
                {
                    if (!list[j].busy)
                    {
                        a = j;
                    }
                }
            }
        }

        return a;
    }
    /// <summary>
    /// Each car created registers here in FirstStart, and _Start copies this list into the pool.
    /// </summary>
    public List<Car> allCars = new List<Car>();
}
