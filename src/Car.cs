/*
 * Drives one pooled traffic car along a path of target points using wheel colliders. CarsGreate
 * creates each car once through FirstStart, which registers and deactivates it, and later places
 * it on a free spawn point with CarStart. Each frame, Update measures speed in km/h and casts a
 * ray ahead to brake behind a car on the same path. FixedUpdate steers toward the current target,
 * caps speed, and applies throttle or braking near BrakePoint triggers. A tap calls Acceleration
 * for a one-time boost, and a collision with another car either counts as a visible crash or
 * quietly returns the car to the pool.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using Random = UnityEngine.Random;

public class Car : MonoBehaviour
{
    /// <summary>
    /// Only entries 0 and 1 receive motor torque and steering; braking applies to every wheel.
    /// </summary>
    public WheelCollider[] WheelColliders = new WheelCollider[4];

    public float powerEngine = 3000f;
    public float acceleration = 1f;
    public float maxBrake = 3000f;
    
    public float force = 10f;
    public float steer = 45f;

    public GameObject CoM;
    public Transform forwardCar;


    /// <summary>
    /// Speed cap in km/h that applies after the boost has been used; ControlGame overwrites it just
    /// before boosting.
    /// </summary>
    public float maxSpeedForce = 110f;
    /// <summary>
    /// Cruise cap in km/h, picked at random in FirstStart from the limitSpeed range.
    /// </summary>
    public float maxSpeed;

    /// <summary>
    /// Current speed in km/h, recomputed in Update from the rigidbody velocity.
    /// </summary>
    public float speed;

    private Rigidbody rb;

    public int score;
    int currentPathObj;

    /// <summary>
    /// move is cleared only by a visible crash; moveDis is cleared while a same-path car is ahead
    /// or a brake point is entered.
    /// </summary>
    private bool move = true;

    [HideInInspector]
    public bool visible;

    [HideInInspector]
    public bool oneForce = true;

    [SerializeField]
    private GameObject shadow;
    
    [SerializeField]
    private GameObject lights;

    public Vector3 rayForward;
    /// <summary>
    /// Set by a BrakePoint trigger and cleared only in CarStart, so the car keeps its turn
    /// behaviour until it is reused.
    /// </summary>
    private bool brakeTrigger;
    /// <summary>
    /// Distance at which the current path target counts as reached.
    /// </summary>
    private float distanceFromPath = 3;
    public float distanceRay = 10;

    public GameObject explosion;

    public ParticleSystem powerEffect;

    private bool moveDis = true;

    private RaycastHit hit;
    
    private PathSript path;

    /// <summary>
    /// Spawn point this car is occupying; Update releases it once the car is more than 8 units
    /// away, so another car can spawn there.
    /// </summary>
    private Points.Point pointPath;

    public bool crash;

    private Vector3 posStart;

    /// <summary>
    /// limitSpeed needs at least two entries, a minimum and a maximum; the float Random.Range picks
    /// the cap between them.
    /// </summary>
    public void FirstStart(float[] limitSpeed, bool shadow, bool lights)
    {
        CarsGreate.instance.allCars.Add(this);
        rb = GetComponent<Rigidbody>();
        rb.centerOfMass = CoM.transform.localPosition;
        maxSpeed = Random.Range(limitSpeed[0], limitSpeed[1]);
        
        if (forwardCar == null)
        {
            forwardCar = transform;
        }

        this.shadow.SetActive(shadow);
        this.lights.SetActive(lights);

        Active(false);
    }

    /// <summary>
    /// Resets every per-run flag because the same object is reused from the pool, and marks the
    /// spawn point busy.
    /// </summary>
    public void CarStart(Points.Point pointPath)
    {
        Active(true);
        transform.SetPositionAndRotation(pointPath.startPoint.position, pointPath.startPoint.rotation);
        path = pointPath.path;
        pointPath.busy = true;
        this.pointPath = pointPath;
        oneForce = true;
        moveDis = true;
        move = true;
        brakeTrigger = false;
        currentPathObj = 0;
        explosion.SetActive(false);
        crash = false;
        visible = false;
    }

    public void Active(bool value)
    {
        gameObject.SetActive(value);
    }

    void FixedUpdate()
    {
        GetSteer();
        
        // Before the boost the velocity is clamped to maxSpeed; after it, velocity is clamped only
        // above maxSpeedForce. Dividing by 3.6 converts km/h to m/s, e.g. 72 km/h becomes 20 m/s.
        if (speed >= maxSpeed)
        {
            if (oneForce)
            {
                rb.velocity = (maxSpeed / 3.6f) * rb.velocity.normalized;
            }
            else
            {
                if(speed > maxSpeedForce)
                    rb.velocity = (maxSpeedForce / 3.6f) * rb.velocity.normalized;
            }
        }
        else if(move && moveDis && !brakeTrigger)
            Accel("Accel standard");

        if (!crash)
        {
            // At a turn the car brakes above 35 km/h, but only once offsetAccel is below zero,
            // which gives a 0.2 s grace after a boost; below 35 km/h it keeps accelerating through
            // the turn.
            if (brakeTrigger && speed >= 35)
            {
                if (offsetAccel < 0)
                {
                    Brake("brake to turn");
                }
            }
            else
            {
                if (brakeTrigger && speed < 35)
                {
                    Accel("accel in turn");
                }
            }
        }
    }

    private void Update()
    {
        // Multiplying m/s by 3.6 gives km/h, matching maxSpeed and the 35 km/h turn threshold.
        speed = rb.velocity.magnitude * 3.6f;

        if (shadow.activeSelf)
        {
            // The shadow stays at a fixed height and lies flat, following only the car's
            // horizontal position and yaw.
            shadow.transform.position = new Vector3(transform.position.x, 3.5f, transform.position.z);
            shadow.transform.rotation = Quaternion.Euler(90f, transform.eulerAngles.y, 0f);
        }

        // The ray starts at rayForward, an offset in the car's local space, and reaches
        // distanceRay ahead.
        if (Physics.Raycast(transform.position + transform.TransformDirection(rayForward), transform.forward, out hit, distanceRay))
        {
            Debug.DrawLine(transform.position, hit.point, Color.green);

            if (hit.collider.gameObject.CompareTag("Player"))
            {
                Debug.DrawLine(transform.position, hit.point, Color.white);
                // Brakes only for a car on the same path; cars on other paths can cross without
                // stopping this one.
                if (path == hit.collider.transform.root.gameObject.GetComponent<Car>().path)
                {
                    Debug.DrawLine(transform.position, hit.point, Color.blue);
                    Brake("brake distance to car");
                    moveDis = false;
                }   
                else
                {
                    moveDis = true;
                }
            }
            else
            {
                moveDis = true;
            }
        }
        else
        {
            moveDis = true;
        }
            
        
        if (pointPath != null && pointPath.busy)
        {
            if(Vector3.Distance(transform.position, pointPath.startPoint.position) > 8)
            {
                pointPath.busy = false;
                pointPath = null;
            }
        }

        posDebug = transform.position + transform.TransformDirection(rayForward);

        // Counts down the grace period that Acceleration sets.
        offsetAccel -= Time.deltaTime;
    }
    private Vector3 posDebug;
    public string _debug;

    void Brake(string s)
    {
        foreach (WheelCollider wheel in WheelColliders)
        {
            wheel.motorTorque = 0;
            wheel.brakeTorque = maxBrake * 2;
        }

        _debug = s;
    }

    /// <summary>
    /// Like Brake, but also clears move so FixedUpdate stops the standard acceleration.
    /// </summary>
    void BrakeCrash(string s)
    {
        move = false;
        foreach (WheelCollider wheel in WheelColliders)
        {
            wheel.motorTorque = 0;
            wheel.brakeTorque = maxBrake * 2;
        }

        _debug = s;
    }

    /// <summary>
    /// Drives only the first two wheels and releases every brake.
    /// </summary>
    public void Accel(string s)
    {
        WheelColliders[0].motorTorque = powerEngine;
        WheelColliders[1].motorTorque = powerEngine;
        foreach (WheelCollider wheel in WheelColliders)
        {
            wheel.brakeTorque = 0;
        }
        
        _debug = s;
    }

    /// <summary>
    /// The steer angle scales with the sideways share of the direction to the target: a target
    /// straight ahead gives 0, and one directly to the side gives the full steer angle. The
    /// target's height is replaced with the car's own, so only the horizontal direction counts.
    /// </summary>
    void GetSteer()
    {
        if (path == null)
        {
            return;
        }

        try
        {
            var relativeVector = forwardCar.InverseTransformPoint(new Vector3(path.target[currentPathObj].position.x, transform.position.y, path.target[currentPathObj].position.z));
            float newSteer = steer * (relativeVector.x / relativeVector.magnitude);
            WheelColliders[0].steerAngle = newSteer;
            WheelColliders[1].steerAngle = newSteer;

            if (relativeVector.magnitude <= distanceFromPath)
            {
                // A path with a single target is never advanced past it; any exception from the
                // lookup is ignored, leaving the last steer angle in place.
                if (path.target.Length > 1)
                {
                    currentPathObj++;
                }
            }
        }
        catch
        {
            //ignore
        }
    }

    private float offsetAccel;
    /// <summary>
    /// One-time boost: pushes the car forward, plays the effect and sound, and starts the 0.2 s
    /// turn-brake grace. Clearing oneForce also switches the speed cap to maxSpeedForce.
    /// </summary>
    public void Acceleration()
    {
        if (oneForce)
        {
            offsetAccel = 0.2f;
            rb.AddForce(transform.forward * force, ForceMode.Acceleration);
            powerEffect.Play();

            UseSound.instance.engineCar.Play();
            oneForce = false;
        }
    }

    /// <summary>
    /// Only visible cars crash; a car hit while inside a TriggerVisible zone is pooled, deactivated
    /// and moved below the scene.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {
        if (col.collider.gameObject.CompareTag("Player"))
        {
            if (visible)
            {
                Menu.instance.CrashCar();
                crash = true;
                BrakeCrash("brake crash");
                lights.SetActive(false);

                explosion.SetActive(true);

                UseSound.instance.PlayCrash();
            }
            else
            {
                CarsGreate.instance.AddPoolCar(this);
                Active(false);
                transform.position = new Vector3(0, -20, 0);
                
            }
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("BrakePoint"))
        {
            brakeTrigger = true;
            moveDis = false;
        }

       

        // visible is false inside a TriggerVisible zone and becomes true after leaving it.
        if (col.gameObject.CompareTag("TriggerVisible"))
        {
            visible = false;

        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.CompareTag("TriggerVisible"))
        {
            visible = true;

        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.black;
        
        Gizmos.DrawSphere(posDebug, 0.2f);

    }
}
