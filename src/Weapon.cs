/*
 * A weapon carried by a Unit. For ranged weapons, each Update solves the launch angles to the
 * user's attackTarget and tilts the weapon to one of them, and the friendly commander's weapon
 * also draws the predicted arc. The Unit calls Attack, which fires only when the reload has
 * elapsed, the game isn't paused and Update has run at least once. Ranged shots spawn a projectile
 * with random spread, and melee sweeps sphere casts across attackArc. The reload counter counts
 * physics steps rather than seconds.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public enum Type
    {
        Range,
        Melee
    }
    public enum WeaponType
    {
        Range,
        Melee
    }

    public WeaponType weaponType;
    public int damage;

    public float reloadTime;
    /// <summary>
    /// Incremented once per FixedUpdate, so reloadTime is measured in physics steps. With the
    /// default 0.02 s step, a reloadTime of 50 is one second.
    /// </summary>
    float time;

    public Unit weaponUser;
    public bool outOfRange;
    public LayerMask friendlyMask;
    public LayerMask enemyMask;
    Player p;

    public GameObject projectile;
    public GameObject projector;
    public float inacuracy;
    public float minimumRadius;

    /// <summary>
    /// The launch speed the angle solution assumes. Start caches v, v squared and v to the fourth
    /// from it for ranged weapons only, so later changes to velocity don't reach the angle
    /// solution.
    /// </summary>
    public float velocity = 10;
    /// <summary>
    /// RenderArc steps the flight by timeRes seconds up to maxTime, which allows up to maxTime /
    /// timeRes points: 5000 with these defaults.
    /// </summary>
    public float timeRes = 0.002f;
    public float maxTime = 10;
    bool useHighArc;
    public float s;
    float v;
    float vSquared;
    float vToTheFourth;

    Vector2 calculatedAngles;
    LineRenderer _lineRenderer;
    Vector3 predictedHitPoint;

    public float meleeAttackRange;

    public float attackArc;

    /// <summary>
    /// Set at the end of Update so that Attack does nothing before the first aiming pass.
    /// </summary>
    bool initialized;

    Transform _transform;

    void Start()
    {
        outOfRange = true;
        p = GameObject.Find("Player").GetComponent<Player>();
        _lineRenderer = GetComponent<LineRenderer>();
        _lineRenderer.SetColors((Color.blue + Color.green) / 2, (Color.blue + Color.green) / 2);
        _transform = transform;
        reloadTime += Random.Range(5f, -0.5f);

        if(weaponType == WeaponType.Range)
        {
            v = velocity;
            vSquared = v * v;
            vToTheFourth = vSquared * vSquared; 
        }
    }

    void FixedUpdate()
    {
        time++;
    }

    void Update()
    {



        // Melee weapons take the enemy path whatever the user's standing; that path picks its cast
        // mask from the standing.
        if(weaponUser != null)
        {
            if (weaponType == WeaponType.Range)
            {
                CalculateTrajectoryAngles();
                if (weaponUser.standing == Unit.Standing.Friendly)
                {
                    FriendlyAI(false);
                }
                else if (weaponUser.standing == Unit.Standing.Enemy)
                {
                    EnemyAI("range", false);
                }
            }
            else if (weaponType == WeaponType.Melee)
            {
                EnemyAI("melee", false);
            }
        }
        initialized = true;
    }

    void FriendlyAI(bool attack)
    {
        // The commander's arc line widens at its end as the reload fills: halfway through, it ends
        // at width 0.5. It stops updating once time reaches reloadTime.
        if (weaponUser.isCommander)
        {
            RenderArc();
            if(time/reloadTime < 1)
                _lineRenderer.SetWidth(0.0f, (time / reloadTime));
        }
        else
        {
            _lineRenderer.SetWidth(0.0f, 0.0f);
        }

        if (!outOfRange)
        {
            // A negative x rotation tilts the forward axis upward. FriendlyAI never changes
            // useHighArc.
            _transform.localEulerAngles = new Vector3(-(useHighArc ? calculatedAngles.x : calculatedAngles.y), 0, 0);
        }

        if (attack)
        {
            weaponUser.anim.Play("Sling", -1, 0f);
            GameObject obj = (GameObject)Instantiate(projectile, _transform.FindChild("firePos").position, Quaternion.identity);
            
            // The direction is firePos forward plus up to ±inacuracy of its right axis. Its
            // strength is velocity × 5 scaled by 1 ± inacuracy, so velocity 10 with inacuracy 0.1
            // gives roughly 45 to 55.
            obj.GetComponent<Rigidbody>().AddForce(((_transform.FindChild("firePos").forward + (_transform.FindChild("firePos").right * Random.Range(-inacuracy, inacuracy))) * velocity) * Random.Range(1f - inacuracy, 1f + inacuracy) *5);
            // The weapon's damage is added to whatever damage the projectile prefab already
            // carries.
            obj.GetComponent<Projectile>().damage += damage;
            obj.layer = 8;
        }
    }

    void EnemyAI(string type, bool attack)
    {
        _lineRenderer.SetWidth(0.0f, 0.0f);
        if (type == "range")
        {
            // Mounted enemies lob on the high arc at or inside minAttackDistance. With min 8, they
            // lob at 6 and shoot flat at 12.
            if (weaponUser.mounted)
            {
                if (weaponUser.distanceFromCommander <= weaponUser.minAttackDistance)
                {
                    useHighArc = true;
                }
                else if(weaponUser.distanceFromCommander > weaponUser.minAttackDistance)
                {
                    useHighArc = false;
                }
            }

            if (!outOfRange)
            {
                _transform.localEulerAngles = new Vector3(-(useHighArc? calculatedAngles.x : calculatedAngles.y), 0, 0);

                if (attack)
                {
                    // An enemy shot spawns a marker 2 units above the target, rotated to face
                    // straight down.
                    Instantiate(projector, weaponUser.attackTarget + new Vector3(0f, 2f, 0f), Quaternion.Euler(90, 0, 0));
                    weaponUser.anim.Play("Sling", -1, 0f);
                    GameObject obj = (GameObject)Instantiate(projectile, _transform.FindChild("firePos").position, Quaternion.identity);
                    obj.GetComponent<Rigidbody>().AddForce(((_transform.FindChild("firePos").forward + (_transform.FindChild("firePos").right * Random.Range(-inacuracy, inacuracy))) * velocity) * Random.Range(1f - inacuracy, 1f + inacuracy) * 5);
                    obj.GetComponent<Projectile>().damage += damage;
                    obj.layer = 12;
                }
            }
        }
        else if (type == "melee")
        {

            if (Vector3.Distance(weaponUser.attackTarget, _transform.position) > meleeAttackRange)
            {
                outOfRange = true;
            }
            else if (Vector3.Distance(weaponUser.attackTarget, _transform.position) <= meleeAttackRange)
            {
                outOfRange = false;
                if (attack)
                {
                    
                    weaponUser.anim.Play("Club", -1, 0f);
                    RaycastHit hit;
                    // hitObject starts as the object named Player Units so that object is never
                    // damaged. After that it holds the last object hit, so consecutive casts
                    // striking the same collider deal damage once, but an object struck again
                    // after a gap takes damage again.
                    GameObject hitObject = GameObject.Find("Player Units");
                    // firePos is swept from -attackArc to attackArc in 1-degree steps. An
                    // attackArc of 30 makes 60 sphere casts of radius 1, each reaching
                    // meleeAttackRange.
                    for(float i = -attackArc; i < attackArc; i += 1)
                    {
                        _transform.FindChild("firePos").localRotation = Quaternion.Euler(0, i, 0);
                        if (Physics.SphereCast(transform.FindChild("firePos").position, 1f, transform.FindChild("firePos").forward, out hit, meleeAttackRange, (weaponUser.standing == Unit.Standing.Friendly ? friendlyMask : enemyMask)))
                        {
                            if (hit.collider.gameObject.GetComponent<GameObj>() != null && hit.collider.gameObject != hitObject)
                            {
                                hit.collider.gameObject.GetComponent<GameObj>().Damage(damage, transform.FindChild("firePos").forward * 20);
                                hit.collider.gameObject.GetComponent<GameObj>().playHitEffect(hit.point, hit.normal);
                                hitObject = hit.collider.gameObject;
                            }
                        }
                    }
                }
            }
        }
    }

    void CalculateTrajectoryAngles()
    {
        // x is the horizontal distance and y the height difference from firePos to the target. The
        // angles come from atan((v² ± √(v⁴ − g(gx² + 2yv²))) / gx).
        Vector3 flatTargetDistanceVect = weaponUser.attackTarget - _transform.FindChild("firePos").position;
        float yPosOfTarget = flatTargetDistanceVect.y;

        flatTargetDistanceVect.y = 0f;
        float xPosOfTarget = flatTargetDistanceVect.magnitude;

        float gravity = Mathf.Abs(Physics.gravity.y);
        // For v = 10, g = 9.81, x = 5 and y = 0, this gives about 7594. Its root is about 87.1, so
        // the angles are about 75.3° and 14.7°.
        float sqrtValue = vToTheFourth - gravity * (gravity * xPosOfTarget * xPosOfTarget + 2f * yPosOfTarget * vSquared);

        float sqrtToAdd = Mathf.Sqrt(sqrtValue);
        float angleWithSqrtAdded = vSquared + sqrtToAdd;
        float angleWithSqrtSubtracted = vSquared - sqrtToAdd;
        float angleDenominator = gravity * xPosOfTarget;

        calculatedAngles.x = Mathf.Atan2(angleWithSqrtAdded, angleDenominator) * Mathf.Rad2Deg;
        calculatedAngles.y = Mathf.Atan2(angleWithSqrtSubtracted, angleDenominator) * Mathf.Rad2Deg;

        // A negative sqrtValue means the target is out of reach. Mathf.Sqrt then gives NaN, both
        // angles become NaN, and outOfRange is set. A mix of NaN and valid angles leaves
        // outOfRange unchanged.
        if (!float.IsNaN(calculatedAngles.x) && (!float.IsNaN(calculatedAngles.y)))
        {
            outOfRange = false;
        }
        else if (float.IsNaN(calculatedAngles.x) && (float.IsNaN(calculatedAngles.y)))
        {
            outOfRange = true;
        }
    }

    void RenderArc()
    {
        // This holds the simulated velocity, not a force. Each step moves the position by velocity
        // × timeRes and adds gravity × timeRes to the velocity.
        Vector3 forwardForce = _transform.forward * velocity;
        _lineRenderer.SetVertexCount((int)(maxTime / timeRes));
        int index = 0;
        Vector3 pos = _transform.FindChild("firePos").position;
        for (float t = 0; t < maxTime; t += timeRes)
        {
            _lineRenderer.SetPosition(index, pos);

            RaycastHit hit;

            // A 1-unit ray along the current velocity looks ahead of each small step. On a hit the
            // line is cut to end at the hit point, which is stored in predictedHitPoint.
            if (Physics.Raycast(pos, forwardForce, out hit, 1.0f, (weaponUser.standing == Unit.Standing.Friendly ? friendlyMask : enemyMask)))
            {
                _lineRenderer.SetVertexCount(index + 2);
                _lineRenderer.SetPosition(index + 1, hit.point);
                predictedHitPoint = hit.point;
                break;
            }

            pos += forwardForce * timeRes;
            forwardForce += Physics.gravity * timeRes;
            index += 1;
        }
    }

    public void Attack(Unit user)
    {
        // Three nested guards must all pass: the reload is done, timeScale is not 0, and Update
        // has run at least once.
        if(time >= reloadTime)
        if (Time.timeScale != 0)
        if (initialized)
        {
            // The counter resets before any branch is chosen, so a call that fires nothing still
            // costs a full reload. This happens for an out-of-range ranged enemy, an out-of-range
            // melee weapon or a neutral user.
            time = 0;
            if (weaponUser != user)
            {
                // The last caller becomes the user that Update then aims for.
                weaponUser = user;
            }

            if (weaponUser.standing == Unit.Standing.Enemy)
            {
                if (weaponType == WeaponType.Melee)
                {
                    EnemyAI("melee", true);
                }
                else if (weaponType == WeaponType.Range)
                {
                    EnemyAI("range", true);
                }
            }
            else if (weaponUser.standing == Unit.Standing.Friendly)
            {
                FriendlyAI(true);
            }
        }
    }
}
