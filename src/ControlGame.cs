/*
 * Starts the run through Menu on load. On each click or tap, it casts a capsule of radius 2 from
 * just above the camera along the pointer ray, and a car it hits gets this component's speed cap
 * and a one-time boost.
 */
using UnityEngine;

public class ControlGame : MonoBehaviour
{

    public float maxSpeedForce = 110f;
    
    void Start()
    {
        Menu.instance._Start();
    }

    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

         
            RaycastHit hit;

            Vector3 p1 = Camera.main.transform.position + Vector3.up;
            Vector3 p2 = p1 + Vector3.up;
            float radius = 2;
            if (Physics.CapsuleCast(p1, p2, radius, ray.direction, out hit))
            {
                if (hit.collider.gameObject.CompareTag("Player"))
                {
                    hit.collider.transform.root.GetComponent<Car>().maxSpeedForce = maxSpeedForce;
                    hit.collider.transform.root.GetComponent<Car>().Acceleration();
                }
            }
        }
    }
}
