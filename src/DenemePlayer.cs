/*
 * Models a blob whose mass decays once per second and sets its uniform scale, which in turn sets
 * its drag and rigidbody mass. OnEnable picks a random mass and starts the decay loop. FixedUpdate
 * pushes the body along direction with a constant force and refreshes size while visible;
 * offscreen, the once-a-second loop refreshes it instead. OnDisable resets the fields so the
 * object can be enabled again fresh, and goToDirection also turns attackPath toward the new
 * heading.
 */
using UnityEngine;
using UnityEngine.UI;

public class DenemePlayer : MonoBehaviour {

    public GameObject playerPrefab;
    Rigidbody rb;
    [HideInInspector]
    public Vector3 direction;
    public GameObject massText;
    public GameObject ejectedMass;
    public GameObject attackPath;
    public Transform spawnPoint;
    public Transform pathCheckLocation1;
    public Transform pathCheckLocation2;
    public Transform pathCheckLocation3;
    public Transform pathPivotPoint;

    private static float decayCoefficient = 200f;
    private static float reMergeTime = 20f;
    private static float splitTreshold = 20f;
    private static float ejectTreshold = 15f;
    private static float startMass = 10f;
    private static float moveForce = 15f;
    private static float dragMultiplier = 6;
    private static float massEjectForce = 15000f;
    private static float splitAttackForce = 6500f;
    private static float virusSplitForce = 500f;
    private static float joinForce = 25f;
    private static float dragPowerMultiplier = 0.35f;

    public string agarID = string.Empty;
    public float totalMass = 1f;
    public float mass = 1f;
    private float massPrevious = 1f;
    [HideInInspector]
    public bool eatable = true;
    private bool isPlayer;
    private bool onScreen = true;
    private int aiEjectLooperCount = 0;
    public string playerName = string.Empty;
    // Use this for initialization
    void Start () {

    }
    void OnEnable()
    {
        rb = GetComponent<Rigidbody>();
        name = agarID;
        gameObject.name = agarID;
        // The int overload of Random.Range excludes the upper bound, so mass starts as a whole
        // number from 5 to 49.
        mass = Random.Range(5, 50);

        // Decay starts at once and repeats every second until CancelInvoke in OnDisable stops it.
        InvokeRepeating("updateSizeRepeater", 0f, 1f);

    }

    void OnGUI()
    {
        if (GUILayout.Button("deneme"))
        {
            goToDirection(Vector3.forward);
        }

        if (GUILayout.Button("deneme"))
        {
            rb.AddForce(Vector3.forward * -10f, ForceMode.Impulse);
        }
    }


    void OnDisable()
    {
        CancelInvoke();
        direction = Vector3.zero;
        mass = 1;
        totalMass = 1;
        agarID = "00000";
        name = "00000";
        isPlayer = false;
        if (massText)
        {
            massText.SetActive(false);
        }
        // Applies one decay step to the reset mass; size is refreshed here only if the object is
        // offscreen at that moment.
        updateSizeRepeater();

    }


    public string getID()
    {
        return agarID;
    }

    public string playerStart()
    {
        isPlayer = true;
        mass = startMass;
        if (massText)
        {
            massText.SetActive(true);
        }
        return agarID;
    }

    void FixedUpdate()
    {
        if (onScreen)
        {
            updateSize();
        }
        Debug.Log(direction.normalized * moveForce + " ---- " + rb.velocity);
        rb.AddForce(direction.normalized * moveForce);
        totalMass = mass;
    }

    private void updateSizeRepeater()
    {
        // Each call removes 1/200 of the current mass, so mass shrinks geometrically: 50 becomes
        // 49.75, then about 49.50.
        mass -= mass / decayCoefficient;

        if (!onScreen)
        {
            updateSize();
        }
    }

    void updateSize()
    {
        // Skipping unchanged mass avoids resetting scale, drag and rigidbody mass on every physics
        // step.
        if (massPrevious != mass)
        {
            // Scale is sqrt(mass / 3.14), the radius of a circle with that area, e.g. mass 10
            // gives about 1.78.
            float scaledMass = Mathf.Sqrt(mass / 3.14f);
            transform.localScale = new Vector3(scaledMass,scaledMass,scaledMass);
            updateDrag();
            massPrevious = mass;
        }
    }


    void updateDrag()
    {
        // Drag is 6 * scale^0.35, so a bigger piece slows more; rigidbody mass is a fifth of the drag.
        rb.drag = dragMultiplier * Mathf.Pow(transform.localScale.x, dragPowerMultiplier);
        // With scale 1.78, drag is about 6 * 1.22 = 7.35, so the rigidbody mass becomes about
        // 1.47.
        rb.mass = rb.drag / 5f;
    }

    void OnBecameVisible()
    {
        onScreen = true;
    }

    void OnBecameInvisible()
    {
        onScreen = false;
    }

    public void addMass(float value)
    {
        mass += value;
    }


    public void goToDirection(Vector3 directionValue)
    {
        direction = directionValue;
        updateAttackPath(direction);
    }

    public void updateAttackPath(Vector3 directionValue)
    {
        // A zero heading has no direction to rotate toward, so the previous attackPath rotation is
        // kept.
        if (directionValue != Vector3.zero)
        {
            Quaternion rotationQ = Quaternion.identity;
            // Rotates attackPath so that its local +X axis points along the heading.
            rotationQ.SetFromToRotation(Vector3.right, directionValue);
            attackPath.transform.localRotation = rotationQ;
        }

    }
}
