/*
 * A Unit is a GameObj, so it shares that class's health, Damage and Destroy. While alive, each
 * frame OrganizeUnit drives it by standing. One friendly unit holds the static commander slot and
 * moves by keyboard, other friendlies follow it through the NavMeshAgent, and enemies attack the
 * commander or patrol with their Squad. Firing goes through Weapon.Attack, which enforces reloads.
 * Once destroyed, the unit gives up the commander slot, strips its controller, agent and children,
 * and moves under Rubble. SetColors tints the body by standing, agro, commander role and
 * destruction.
 */
using UnityEngine;

[System.Serializable]
public class Unit : GameObj
{
    public enum Standing
    {
        Friendly,
        Enemy,
        Neutral
    }

    public Standing standing;
    public bool isCommander;
    public bool mounted;

    /// <summary>
    /// Mounted units record their height on first landing. Dropping more than 2 below it destroys
    /// them.
    /// </summary>
    float startHeight;
    bool beenGrounded;

    Transform _transform;
    Unit _unit;
    SkinnedMeshRenderer _smr;
    public float moveSpeed;

    public Vector3 attackTarget;
    float deltaTimeMoveSpeed;
    Squad _s;
    /// <summary>
    /// The transform shared by all units, which friendlies follow and enemies target. It is null
    /// until a friendly claims it and is cleared when the commander is destroyed.
    /// </summary>
    public static Transform commanderUnit;

    public Weapon weapon;
    public float minAttackDistance;
    public float maxAttackDistance;

    public bool agro;
    public bool moving;

    CharacterController cc;

    NavMeshAgent _nma;
    public Animator anim;
    /// <summary>
    /// Looked up by the first unit to start, then shared by all.
    /// </summary>
    static Player player;
    /// <summary>
    /// Measured in Update after OrganizeUnit, so movement uses the previous frame's distance. It
    /// stays 0 until first measured, and the movement checks treat 0 as unknown.
    /// </summary>
    public float distanceFromCommander;
    Vector3 commanderMoveVect;
    int moveDirections;

    void Start()
    {
        _transform = transform;
        _unit = GetComponent<Unit>();
        cc = GetComponent<CharacterController>();
        _nma = GetComponent<NavMeshAgent>();
        // A unit must have a parent transform; _s is set only when that parent is a Squad.
        if (transform.parent.GetComponent<Squad>() != null)
        {
            _s = transform.parent.GetComponent<Squad>();
        }
        
        if (transform.FindChild("soldier") != null)
        {
            anim = transform.FindChild("soldier").GetComponent<Animator>();
            // The body is the model's second child; a unit without one keeps no body.
            if (transform.FindChild("soldier").childCount > 1)
            {
                _smr = transform.FindChild("soldier").GetChild(1).GetComponent<SkinnedMeshRenderer>();
            }
        }
        else
        {
            print("Unit Doesn't Have a model");
        }

        if (player == null)
        {
            // An object named Player must exist.
            player = GameObject.Find("Player").GetComponent<Player>();
        }

        SetColors();

        if (isCommander)
        {
            commanderUnit = _transform;
        }

        if (weapon != null)
        {
            weapon.transform.parent = _transform;
            weapon.transform.position = _transform.position;
        }

        // Mounted units never move themselves.
        if (mounted)
        {
            moveSpeed = 0;
        }

        // Members of a patrolling squad start walking at half speed toward the squad's current
        // point.
        if (_s != null && _s.patrolling)
        {
            moving = true;
            _nma.speed = moveSpeed / 2;
            _nma.SetDestination(_s.currentPoint);
        }
    }

    void Update()
    {
        if (!destroyed)
        {
            if (mounted)
            {
                if (!beenGrounded && cc.isGrounded)
                {
                    startHeight = transform.position.y; beenGrounded = true;
                }
                else if (beenGrounded)
                {
                    if (transform.position.y < startHeight - 2)
                    {
                        Destroy(Vector3.zero);
                    }
                }
            }

            OrganizeUnit();
            // Animation has already read moving inside OrganizeUnit, so clearing it here makes
            // each frame's movement code set it again.
            moving = false;
            deltaTimeMoveSpeed = moveSpeed * Time.deltaTime;
            if (commanderUnit != null)
            {
                distanceFromCommander = Vector3.Distance(transform.position, commanderUnit.position);
            }
            // Gravity goes through the CharacterController every frame. This Move also refreshes
            // isGrounded for the mounted-height check.
            cc.Move(Physics.gravity * Time.deltaTime);
        }
        else if (destroyed)
        {
            if (isCommander)
            {
                isCommander = false;
                commanderUnit = null;
            }

            // After the components are destroyed, Unity's null check on cc reports true, so this
            // cleanup runs on the first destroyed frame only. It also removes children such as the
            // model and the weapon attached in Start.
            if (cc != null)
            {
                Destroy(cc);
                Destroy(_nma);
                foreach (Transform child in _transform)
                {
                    Destroy(child.gameObject);
                } 
            }

            // The unit is reparented every frame it stays destroyed.
            _transform.parent = GameObject.Find("Rubble").transform;

        }
    }

    void OrganizeUnit()
    {
        if (standing == Standing.Friendly)
        {
            // With no commander, the first friendly unit to reach this claims the role and turns
            // blue.
            if (commanderUnit == null)
            {
                commanderUnit = _transform;
                isCommander = true;
                SetColors();
            }
            else if (commanderUnit != null)
            {
                if (isCommander)
                {
                    CommanderMovement();
                }
                else if (!isCommander)
                {
                    FriendlyMovement();
                }
            }

            attackTarget = player.attackTarget;
            // The target's height is replaced by the unit's own, so the unit only turns about the
            // vertical axis.
            _transform.LookAt(new Vector3(attackTarget.x, _transform.position.y, attackTarget.z));

            if (Input.GetKey(KeyCode.Mouse0))
            {
                // Friendly units try to fire every frame the button is held, and the weapon
                // decides whether its reload allows a shot.
                if (weapon != null)
                    weapon.Attack(_unit);
            }
        }
        else if (standing == Standing.Enemy)
        {
            EnemyAI();
        }
        Animation();
    }

    void CommanderMovement()
    {
        // The agent is disabled so only the CharacterController moves the commander. Directions
        // come from the player transform, with W along -forward and D along -right.
        _nma.enabled = false;
        commanderMoveVect = Vector3.zero;
        moveDirections = 0;
        if (Input.GetKey(KeyCode.D))
        {
            commanderMoveVect += -player.transform.right;
            moveDirections += 1;
            moving = true;
        }
        if (Input.GetKey(KeyCode.A))
        {
            commanderMoveVect += player.transform.right;
            moveDirections += 1;
            moving = true;
        }
        if (Input.GetKey(KeyCode.W))
        {
            commanderMoveVect += -player.transform.forward;
            moveDirections += 1;
            moving = true;
        }
        if (Input.GetKey(KeyCode.S))
        {
            commanderMoveVect += player.transform.forward;
            moveDirections += 1;
            moving = true;
        }

        // Dividing by the key count averages the directions. With two keys, (a+b)/2 gives a
        // diagonal shorter than one key; with no keys held there is nothing to move.
        if (moveDirections > 0)
        {
            // Opposite keys cancel out: W and S together give a zero vector, so the commander
            // stays put although moving is true.
            cc.Move((commanderMoveVect / moveDirections) * deltaTimeMoveSpeed);
        }
    }

    void FriendlyMovement()
    {
        // Within 2.5 units a follower steps straight away from the commander at moveSpeed, so
        // followers spread out. The distance is 0 until Update first measures it.
        if (distanceFromCommander < 2.5 && distanceFromCommander > 0)
        {
            _nma.Stop();
            cc.Move(((-(commanderUnit.position - _transform.position)) / distanceFromCommander) * moveSpeed * Time.deltaTime);
            moving = true;
        }
        else if (distanceFromCommander <= player.playerUnitCount && distanceFromCommander >= 2.5)
        {
            // Between 2.5 and player.playerUnitCount away, a follow radius that grows with the
            // army (10 units gives 2.5 to 10), followers only move while the commander travels at
            // 1 or more per second; otherwise they stop in place.
            if (commanderUnit.GetComponent<CharacterController>().velocity.magnitude >= 1)
            {
                if (_nma.speed != moveSpeed)
                {
                    _nma.speed = moveSpeed;
                }
                _nma.Resume();
                _nma.SetDestination(commanderUnit.position);
                moving = true;
            }
            else if (commanderUnit.GetComponent<CharacterController>().velocity.magnitude < 1)
            {
                _nma.SetDestination(_transform.position);
                _nma.Stop();
                moving = false;
            }
        }
        else if (distanceFromCommander > player.playerUnitCount)
        {
            // Beyond the follow radius, a follower keeps pathing to the commander even if it is
            // standing still.
            if (_nma.speed != moveSpeed)
            {
                _nma.speed = moveSpeed;
            }
            _nma.Resume();
            _nma.SetDestination(commanderUnit.position);
            moving = true;
        }
    }

    void EnemyAI()
    {
        if (commanderUnit != null)
        {
            // With no commander, attackTarget keeps its last value.
            attackTarget = commanderUnit.position;
        }

        if (agro && player.playerUnitCount > 0)
        {
            _transform.LookAt(new Vector3(attackTarget.x, _transform.position.y, attackTarget.z));
            if (!mounted)
            {
                // Melee weapons check their own range when Attack runs, and ranged ones check
                // their solvable arc.
                if (distanceFromCommander >= minAttackDistance)
                {
                    if (weapon != null)
                        weapon.Attack(_unit);
                }
                // Closer than minAttackDistance the unit backs straight away, and beyond
                // maxAttackDistance it paths in. Between the two the agent is left as it was. With
                // min 5 and max 15, the unit retreats at 3, holds at 10 and advances at 20.
                if (distanceFromCommander < minAttackDistance && distanceFromCommander > 0)
                {
                    _nma.Stop();
                    cc.Move(((-(commanderUnit.position - _transform.position)) / distanceFromCommander) * moveSpeed * Time.deltaTime);
                    moving = true;
                }
                else if (distanceFromCommander > maxAttackDistance)
                {
                    if (_nma.speed != moveSpeed)
                    {
                        _nma.speed = moveSpeed;
                    }
                    _nma.Resume();
                    _nma.SetDestination(commanderUnit.position);
                    moving = true;
                }
            }
            else if (mounted)
            {

                if (weapon != null)
                    weapon.Attack(_unit);
            }
        }
        else if (!agro && !mounted)
        {
            if (_s != null && _s.patrolling)
            {
                moving = true;
                // Only the squad's first child advances the route: within 2 of its destination it
                // asks for NextPoint, while the others keep heading for currentPoint.
                if (_s.transform.GetChild(0) == transform && _nma.remainingDistance <= 2)
                {

                    _nma.SetDestination(_s.NextPoint());
                }
                else
                {
                    _nma.SetDestination(_s.currentPoint);
                }
            }
            else if (_s == null || !_s.patrolling)
            {
                _nma.Stop();
            }
        }
    }

    void Animation()
    {
        if (moving && anim != null)
        {
            // Walk is restarted only when it isn't already playing, so the clip isn't reset every
            // frame. While a commander exists, playback speed is moveSpeed / 5 (a moveSpeed of 10
            // plays at 2x); otherwise the agent's speed is used.
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Walk"))
            {
                if (commanderUnit)
                    anim.SetFloat("Speed", moveSpeed / 5);
                else
                    anim.SetFloat("Speed", _nma.speed / 5);
                anim.Play("Walk", -1, 0f);
            }
        }
    }

    public void Befriend()
    {
        // Neutral and enemy units become friendly, while friendly ones are only recoloured.
        if (standing == Standing.Neutral)
        {
            standing = Standing.Friendly;
        }
        else if (standing == Standing.Enemy)
        {
            standing = Standing.Friendly;
        }

        SetColors();
    }

    void SetColors()
    {
        // A unit without a model has no body to colour.
        if (_smr == null)
        {
            return;
        }
        // The checks run in order, each overwriting the last: the commander's blue beats the
        // standing colour, and destroyed white beats everything. Calm enemies are yellow and agro
        // enemies red.
        if (standing == Standing.Friendly)
        {
            _smr.material.color = Color.green;
        }
        if (standing == Standing.Enemy)
        {
            if (!agro)
            {
                _smr.material.color = Color.yellow;
            }
            else if (agro)
            {
                _smr.material.color = Color.red;
            }
        }
        if (standing == Standing.Neutral)
        {
            _smr.material.color = new Color32(139, 69, 19, 255);
        }
        if (isCommander)
        {
            _smr.material.color = Color.blue;
        }
        if (destroyed)
        {
            _smr.material.color = Color.white;
        }
    }

    public void Agro()
    {
        // EnemyAI reads this flag.
        agro = true;
        SetColors();
    }
}
