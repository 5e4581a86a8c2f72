/*
 * Drives one enemy character through the EnemyStates machine, using a NavMeshAgent to move it,
 * raycasts to see, and sound events to hear. The component disables itself in Awake and only runs
 * once MyStart has cached its sibling components, reset the transform and entered IDLE.
 * OnStateChange is the hub: each state branch stops every coroutine and then starts polling
 * coroutines (path refresh, sight, combat range, chase, cover). Each poll calls OnStateChange
 * again once its condition trips. Update adds per-frame COMBAT and RUNUNTILINSIGHT logic, and
 * public event methods (HearSound, GetShot, Rampage and others) push transitions from outside.
 * Shared fields such as navMeshTarget, randomInt, randomIsNew and lastSightTime link these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Needs an Animator, GunController, Player, NavMeshAgent, AudioSource and PlayerAnimator on the
/// same GameObject, which MyStart fetches, plus the AIController, AIVoice and MatchManager
/// singletons.
/// </summary>
public class AI : MonoBehaviour {

    /// <summary>
    /// OnStateChange has a branch for each of these eight values; Update adds per-frame logic only
    /// for COMBAT and RUNUNTILINSIGHT.
    /// </summary>
    public enum EnemyStates { IDLE, HEARDPLAYER, CHASEPLAYER, COMBAT, LOOKFORPLAYER, RUNTOCOVER, STRAFETOCOVER, RUNUNTILINSIGHT };

    [Multiline(6)]
    public string status;
    public Gun gun;
    public EnemyStates currentState; // The state that the enemy is in.

    [Header("Patrol")]
    public Transform[] patrolWaypoints; // Array of the locations of nodes, which define to where the enemy should patrol. These will be the relative position from the enemy and will place them in the world when the selection starts as the coordinates are relative to the parent.
    /// <summary>
    /// getNextPatrolPoint wraps this back to 0 after the last waypoint, and every return to IDLE
    /// restarts it at 0.
    /// </summary>
    public int currentPatrolPoint; // The index of the current patrol point, used to increment the patrolWaypoints array.
    public bool isPatroling;
    public float patrolSpeed = 2f; // The speed that the Enemy will move around at when they are idle and just exploring.

    private PlayerAnimator playerAnimator;

    [Header("Sight")]
    public float fieldOfViewAngle = 190f;
    public float minFieldOfViewAngle = 190f;
    /// <summary>
    /// Serves as the sight raycast length, the combat range watched by IfLeaveCombatRangeCoroutine
    /// and the "caught" distance in ChasePlayerCoroutine.
    /// </summary>
    public float viewDistance = 20f;
    public float coverRange = 20f;
    /// <summary>
    /// ChasePlayerCoroutine keeps chasing only while the straight-line distance to the player stays
    /// below this.
    /// </summary>
    public float chaseDistance = 30f;
    public Vector3 offset = Vector3.zero;
    [Tooltip("The object that we are searching for. If this value is null then the objectLayerMask will be used")]
    public Transform targetObject; // The object that we are searching for. If this value is null then the objectLayerMask will be used.
    [Tooltip("The LayerMask of the objects that we are searching for")]
    public LayerMask AISightLayerMask; // The LayerMask of the objects that we are searching for.
    public Transform objectInSight; // The returned object that is within site.

    [Tooltip("How far away the unit can hear")]
    [Header("Hearing")] // The ability for enemies to hear players footsteps/gun shots.
    public float hearingRadius = 50f; // How far away the unit can hear.
    /// <summary>
    /// Seconds HeardSoundCoroutine stands still, facing the sound, before walking to it.
    /// </summary>
    public float waitsOnHearingSound = 2f;
    [Tooltip("The returned object that is heard")]
    public Transform objectHeard; // The returned object that is heard.

    [Tooltip("The further away a sound source is the less likely the agent will be able to hear it. Set a threshold for the the minimum audibility level that the agent can hear")]
    public float audibilityThreshold = 0.05f;

    public SpeechBubble speechBubble;
    public AIVoice aiVoice;

    public Transform activePlayerTransform;
    public Vector3 navMeshTarget; // This is a temporary Vaector3 that is used as a parameter in the NavMesh update.
    public Transform headTransform; // The head transform for aiming

    public float walkSpeed;
    /// <summary>
    /// Besides setting agent speed, this normalises the animator velocity in
    /// GetScreenSpaceVelocity.
    /// </summary>
    public float runSpeed;

    /// <summary>
    /// Compared with the squared distance in DoMeleeIfNear, so a value of 4 means melee within 2
    /// units.
    /// </summary>
    public float meleeDistanceThreshold;
    [Space]
    public float runIfOutOfSightFor = 5f;

    public Vector3 playerLastKnownPosition;

    public NavMeshAgent pathfinder; // This is the NavMeshAgent that is attached to the character and helps with the navigation and pathing around the scene. The NavMeshAgent will automtically make the object turn to face the direction they are going in.
    private Animator animator;
    private AudioSource audioSource;

    [Range(1, 10)]
    public int difficulty = 5;

    private GunController gunController;

    public Player thisPlayer;

    private float initialSpeed;

    /// <summary>
    /// OnEnable records this pose each time the component is enabled; MyStart moves the transform
    /// back to it.
    /// </summary>
    public Vector3 initialPosition;
    public Quaternion initialRotation;

    private float initialPositionDistanceThreshold = 3f;
    /// <summary>
    /// Redrawn in 0..9 by setRandomFactor; it gates shooting (against difficulty), melee (below 6)
    /// and the COMBAT behaviour switch (modulo 6).
    /// </summary>
    private int randomInt;
    
    /// <summary>
    /// setRandomFactor sets this and the end of each COMBAT frame clears it, so the cover cases act
    /// once per draw rather than every frame.
    /// </summary>
    private bool randomIsNew;

    /// <summary>
    /// Camera yaw basis taken once in MyStart; later camera turns do not change it.
    /// </summary>
    private Quaternion screenMovementSpace;
    private Vector3 screenMovementForward;
    private Vector3 screenMovementRight;

    [Header("Components To Disable On Death")]
    public GameObject[] componentsToDisableOnDeath;

    /// <summary>
    /// In COMBAT, sight is re-raycast at most every rampageSightCheckingInterval seconds, and
    /// rampageInSight holds the last result in between.
    /// </summary>
    private float rampageStartTime;
    private float rampageSightCheckingInterval = .5f;
    private bool rampageInSight = true;

    private float sqrDstToPlayer;
    private float lastMeleeTime;
    /// <summary>
    /// With 3 seconds, a melee at t=10 blocks the next one until after t=13.
    /// </summary>
    private float minIntervalBetweenMelees = 3f;
    /// <summary>
    /// Both sight checks stamp this whenever they succeed, so any check that sees the player keeps
    /// COMBAT from timing out.
    /// </summary>
    private float lastSightTime;

    Vector3 PrevPosition; // This will store the previous frame's position.
    Vector3 currentPathfinderVelocity;
    Vector3 appropriateCoverPoint;

    /// <summary>
    /// False while strafing, so RunToCover turns the body toward the player itself; RunToCover
    /// resets it to true on arrival.
    /// </summary>
    bool updateRotation = true;

    Vector3 FrameVelocity;
    Vector3 currFrameVelocity;
    float velocityMagnitude;

    Vector3 prevPos;
    Vector3 currVel;
    float positionChangeMagnitude;


    /// <summary>
    /// OnStateChange clears this on every transition, so "second time" means a second sound heard
    /// while still in the same state.
    /// </summary>
    bool heardOnce; // the first time ai hears a sound it looks for player, the second time it runs right away
    /// <summary>
    /// Kept because the chase is started from an enumerator, which the name-based StopCoroutine
    /// overload does not stop.
    /// </summary>
    IEnumerator chasePlayerRoutine; // the running chase, so that it can be stopped

    // --------------------------------------

    public int getNextPatrolPoint() {
        if (currentPatrolPoint + 1 >= this.patrolWaypoints.Length) {
            return 0;
        }
        else {
            return (currentPatrolPoint + 1);
        }
    }

    /// <summary>
    /// Stops first so only one name-started RefreshPath runs; the string overload stops every
    /// coroutine of that name on this component.
    /// </summary>
    public void StartCoroutineRefreshingPath() {
        StopCoroutineRefreshingPath();
        pathfinder.updateRotation = true;
        StartCoroutine("RefreshPath");
    }

    public void StopCoroutineRefreshingPath() {
        StopCoroutine("RefreshPath");
    }

    /// <summary>
    /// The target state travels as the single object argument allowed by StartCoroutine(string,
    /// object); startedBy is only logged.
    /// </summary>
    public void StartCoroutineIfEnterSight(EnemyStates ifFoundPlayer, string startedBy=" auto ") {
        StopCoroutineSightChecking();
        print("SightChecking started by " + startedBy);
        StartCoroutine("RefreshSight", ifFoundPlayer);
    }

    public void StopCoroutineSightChecking() {
        StopCoroutine("RefreshSight");
        print("Stopped sight checking");
    }

    /// <summary>
    /// Same stop-then-start pattern, so at most one range watcher started by name is active.
    /// </summary>
    public void StartCoroutineIfLeaveCombatRange(EnemyStates ifPlayerLeftCombatRange) {
        StopCoroutineIfLeaveCombatRange();
        StartCoroutine("IfLeaveCombatRangeCoroutine", ifPlayerLeftCombatRange);
    }

    public void StopCoroutineIfLeaveCombatRange() {
        StopCoroutine("IfLeaveCombatRangeCoroutine");
    }

    public void StartCoroutineChasePlayer(EnemyStates ifPlayerEscaped, EnemyStates ifPlayerCought) {
        StopCoroutineChasePlayer();
        print("Starting coroutine CHASEPLAYER2");
        // The field is assigned inside the call so StopCoroutineChasePlayer can later stop this
        // exact enumerator.
        StartCoroutine(chasePlayerRoutine = ChasePlayerCoroutine(ifPlayerEscaped, ifPlayerCought));
    }

    public void StopCoroutineChasePlayer() {
        if (chasePlayerRoutine != null) {
            StopCoroutine(chasePlayerRoutine);
        }
    }

    public void StopAllCorouts() {
        StopAllCoroutines();
    }

    void OnDrawGizmosSelected() {
    }

    /// <summary>
    /// Casts one ray from the enemy's origin toward the player, up to viewDistance and including
    /// triggers. The result is true only if the first collider hit carries the player tag and lies
    /// within viewDistance and half of fieldOfViewAngle on the horizontal plane. On success it also
    /// raises the controller alert and stamps lastSightTime.
    /// </summary>
    public bool IsPlayerInSight() {
        if (activePlayerTransform == null) {
            return false;
        }
        RaycastHit hit;
        var isInSight = false;
        if (Physics.Raycast(new Ray(transform.position, activePlayerTransform.position - transform.position), out hit, viewDistance, AISightLayerMask, QueryTriggerInteraction.Collide)) {
            if (hit.collider.tag == GameManager.TAG_PLAYER) {
                var directionToHit = hit.transform.position - transform.position;
                // Dropping the height keeps a player above or below from widening the angle or
                // stretching the distance.
                directionToHit.y = 0;
                var angleToHit = Vector3.Angle(directionToHit, transform.forward);

                if (directionToHit.magnitude < viewDistance && angleToHit < fieldOfViewAngle * 0.5f) {
                    print("In Sight");
                    AIController.Instance.MGSAlert();
                    isInSight = true;
                    lastSightTime = Time.time;
                }
            }
        }

        return isInSight;
    }

    /// <summary>
    /// Same ray test without the angle and distance limits and with a 2000-unit range;
    /// ChasePlayerCoroutine uses it to decide whether the chase may continue.
    /// </summary>
    public bool IsPlayerInInfiniteSight() {
        if (activePlayerTransform == null) {
            return false;
        }
        RaycastHit hit;
        var isInSight = false;
        if (Physics.Raycast(new Ray(transform.position, activePlayerTransform.position - transform.position), out hit, 2000, AISightLayerMask, QueryTriggerInteraction.Collide)) {
            if (hit.collider.tag == GameManager.TAG_PLAYER) {
                print("In Sight");
                AIController.Instance.MGSAlert();
                isInSight = true;
                lastSightTime = Time.time;
            }
        }

        return isInSight;
    }

    void FixedUpdate() {
        // Feeds the animator the agent's velocity, rotated into camera-yaw space and then into
        // this character's local space.
        var movementDirection = GetScreenSpaceVelocity();

        playerAnimator.SetMovementParameters(movementDirection.x, movementDirection.z);
    }

    void Awake () {
        // Keeps Update and FixedUpdate from running before MyStart has cached the components they
        // use.
        this.enabled = false;
    }

    public void SetStatus(string status) {
        this.status = status;
    }

    public void AppendStatus(string status) {
        this.status += status;
    }

    void OnEnable() {
        initialPosition = this.transform.position;
        initialRotation = this.transform.rotation;
    }

    /// <summary>
    /// Must receive a non-null player, since its transform is dereferenced right away. Calling it
    /// again cancels the earlier setRandomFactor repetition, so only one draw loop runs. Its
    /// interval is chosen once per call, between 0.8 and 1.6 seconds, with the first draw
    /// immediate.
    /// </summary>
    public void MyStart(Player player, int difficulty) {
        this.enabled = true;
        animator = GetComponent<Animator>();
        gunController = GetComponent<GunController>();
        thisPlayer = GetComponent<Player>();
        pathfinder = GetComponent<NavMeshAgent>();
        audioSource = GetComponent<AudioSource>();
        playerAnimator = GetComponent<PlayerAnimator>();

        print("Player is " + player);
        activePlayerTransform = player.transform;
        this.difficulty = difficulty;

        initialSpeed = pathfinder.speed;

        this.transform.position = this.initialPosition;
        this.transform.rotation = this.initialRotation;

        playerLastKnownPosition = activePlayerTransform.position;

        screenMovementSpace = Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0);
        screenMovementForward = screenMovementSpace * Vector3.forward;
        screenMovementRight = screenMovementSpace * Vector3.right;

        if (IsInvoking("setRandomFactor")) {
            CancelInvoke("setRandomFactor");
        }
        InvokeRepeating("setRandomFactor", 0, UnityEngine.Random.Range(0.8f, 1.6f));

        // Starting the target at the current position keeps RefreshPath from moving the agent
        // unless the IDLE patrol sets a waypoint.
        navMeshTarget = this.transform.position;
        if(patrolWaypoints.Length > 0) {
            isPatroling = true;
        }
        OnStateChange(EnemyStates.IDLE, " from start function");
    }

    /// <summary>
    /// RefreshPath calls this after each half-second wait while the agent is within stopping
    /// distance. IDLE patrols move on to the next waypoint, while HEARDPLAYER and LOOKFORPLAYER
    /// start a give-up timer.
    /// </summary>
    void OnReachedNavmeshTarget() {
        //If Enemy state is IDLE.
        if (currentState == EnemyStates.IDLE) {
            if (isPatroling) {
                this.SetStatus("Going to next patrol point. Remaining Distance: " + pathfinder.remainingDistance);
                currentPatrolPoint = getNextPatrolPoint();
                SetNavmeshTarget(patrolWaypoints[currentPatrolPoint].position, patrolSpeed);
            }
        }
        if (currentState == EnemyStates.HEARDPLAYER) {
            StartCoroutine(CouldNotFindPlayerCoroutine());
        }
        if (currentState == EnemyStates.LOOKFORPLAYER) {
            StartCoroutine(CouldNotFindPlayerCoroutine());
        }
    }

    /// <summary>
    /// Waits 4 seconds and then returns to IDLE; the voice and bubble appear only when PlayVoice
    /// reports it played. Any state change in those 4 seconds stops this coroutine, because every
    /// OnStateChange branch calls StopAllCoroutines.
    /// </summary>
    IEnumerator CouldNotFindPlayerCoroutine() {
        yield return new WaitForSeconds(4);
        if(AIVoice.Instance.PlayVoice(audioSource, AIVoice.DialogueType.PlayerNotFound, this.gameObject.name)) {
            speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.CONFUSED);
        }
        OnStateChange(EnemyStates.IDLE, " from could not find player ");
        yield return null;
    }

    //Use this to set nav mesh target and speed simultaneously.
    public void SetNavmeshTarget(Vector3 newTarget, float speed) {
        pathfinder.Resume();
        navMeshTarget = newTarget;
        pathfinder.speed = speed;
    }

    /// <summary>
    /// Stops sound and coroutines and disables both the agent and this component, so Update no
    /// longer runs.
    /// </summary>
    public void Die() {
        audioSource.Stop();
        StopAllCoroutines();
        if (pathfinder != null) {
            pathfinder.enabled = false;
        }
        this.enabled = false;
    }


    void Update () {
        // While the character cannot move or no match is running, the agent is pinned to its own
        // position and no state logic runs.
        if(thisPlayer.CannotMove || !MatchManager.Instance.matchRunning) {
            if(pathfinder != null && pathfinder.enabled) {
                pathfinder.SetDestination(this.transform.position);
            }
            return;
        }

        switch(currentState) {

            case EnemyStates.COMBAT: {
                    // Example: last seen at t=10 with the default 5 seconds, so the first frame
                    // after t=15 leaves COMBAT.
                    if (Time.time > lastSightTime + this.runIfOutOfSightFor) {
                        this.StopEverythingAndGoToPlayerAndShoot("from combat state from update function");
                        return;
                    }


                    this.transform.LookAt(activePlayerTransform);
                    // Passing COMBAT keeps the state unchanged if a melee happens.
                    DoMeleeIfNear(EnemyStates.COMBAT);

                    // rampageStartTime is reset on entering COMBAT, so the first re-check comes
                    // half a second in.
                    if (Time.time > rampageStartTime + rampageSightCheckingInterval) {
                        rampageStartTime = Time.time;
                        rampageInSight = IsPlayerInSight();
                    }

                    //Shoot
                    if (rampageInSight && difficulty > randomInt) {
                        gunController.Shoot();
                        if (AIVoice.Instance.PlayVoice(audioSource, AIVoice.DialogueType.Curses, this.gameObject.name)) {
                            speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.SHOOT);
                        }
                    }
                    // randomInt is 0..9, so the remainder 0 comes from 0 and 6, 1 from 1 and 7, 2
                    // from 2 and 8, and 3 from 3 and 9. Cases 0 to 3 are therefore twice as likely
                    // as cases 4 and 5. This runs every frame until the next draw; cases 4 and 5
                    // pick a cover once a draw.
                    switch(randomInt % 6) {
                        case 0: {
                                // Case 0 keeps the current destination but slows to walk speed;
                                // case 1 stands still.
                                pathfinder.speed = walkSpeed;
                                break;
                            }
                        case 1: {
                                pathfinder.speed = 0;
                                break;
                            }
                        // Cases 2 and 3 leave COMBAT: with no line of sight the enemy runs at the
                        // player, otherwise it heads to cover, strafing (facing the player) in
                        // case 2 and running in case 3.
                        case 2: {
                                if(!IsPlayerInSight()) {
                                    OnStateChange(EnemyStates.RUNUNTILINSIGHT, "from combat state from update function");
                                }
                                else {
                                    OnStateChange(EnemyStates.STRAFETOCOVER);
                                }
                                break;
                            }
                        case 3: {
                                if (!IsPlayerInSight()) {
                                    OnStateChange(EnemyStates.RUNUNTILINSIGHT, "from combat state from update function");
                                }
                                else {
                                    OnStateChange(EnemyStates.RUNTOCOVER);
                                }
                                break;
                            }
                        case 4: {
                                if (randomIsNew) {
                                    // Because randomIsNew is cleared below, a cover point is
                                    // picked once per draw even though this case repeats every
                                    // frame.
                                    SetNavmeshTarget(AIController.Instance.RandomCoverPoint(this).position, runSpeed);
                                }
                                break;
                            }
                        case 5: {
                                if (randomIsNew) {
                                    SetNavmeshTarget(AIController.Instance.RandomCoverPoint(this).position, runSpeed);
                                }
                                break;
                            }
                    }
                    randomIsNew = false;
                    break;
                }

            case EnemyStates.RUNUNTILINSIGHT: {
                    // Within half a second of the last sighting the frame does nothing; after that
                    // every frame re-raycasts and switches to COMBAT on success.
                    if(Time.time > lastSightTime + .5f) {
                        if (IsPlayerInSight()) {
                            OnStateChange(EnemyStates.COMBAT);
                        }
                        return;
                    }
                    else {
                        break;
                    }
                }
        }
    }

    // Changes the enemy's state
    void OnStateChange(EnemyStates newState, string fromCoroutine = "") {
        Debug.LogWarning("OnStateChange currentState is " + newState);

        if (thisPlayer.dead) {
            return;
        }

        heardOnce = false;

        // Assigned before the switch: a coroutine started there can change the state again in its
        // first step (the player already in sight), and that newer state must stand.
        currentState = newState;

        switch(newState) {
            case EnemyStates.IDLE: {
                    fieldOfViewAngle = minFieldOfViewAngle;
                    if (isPatroling) {
                        currentPatrolPoint = 0;
                        // StopAllCoroutines below does not lose this waypoint, since it sits in
                        // navMeshTarget and the RefreshPath started next applies it.
                        SetNavmeshTarget(patrolWaypoints[0].position, patrolSpeed);
                    }
                    StopAllCoroutines();
                    StartCoroutineRefreshingPath();
                    StartCoroutineIfEnterSight(EnemyStates.COMBAT, "Idle state");
                    break;
                }

            case EnemyStates.HEARDPLAYER: {
                    StopAllCoroutines();
                    StartCoroutineRefreshingPath();
                    StartCoroutineIfEnterSight(EnemyStates.COMBAT, "Heard Player state");
                    break;
                }

            case EnemyStates.RUNUNTILINSIGHT: {
                    fieldOfViewAngle = 360;
                    AIController.Instance.NotUsingCover(this);
                    StopAllCoroutines();
                    updateRotation = true;
                    // This state starts no RefreshPath; RunToPlayerAndShoot sets the destination
                    // itself every half second.
                    SetNavmeshTarget(activePlayerTransform.position, runSpeed);
                    StartCoroutine(RunToPlayerAndShoot());
                    break;
                }

            case EnemyStates.CHASEPLAYER: {
                    fieldOfViewAngle = 360;
                    AIController.Instance.NotUsingCover(this);
                    if (AIVoice.Instance.PlayVoice(audioSource, AIVoice.DialogueType.EngageEnemy, this.gameObject.name)) {
                        speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.ALERT);
                    }
                    StopAllCoroutines();
                    StartCoroutineRefreshingPath();
                    // A chase ends either in COMBAT when caught or in LOOKFORPLAYER when the
                    // player escapes.
                    StartCoroutineChasePlayer(EnemyStates.LOOKFORPLAYER, EnemyStates.COMBAT);  // EnemyStates.LOOKFORPLAYER if player escaped from my chasing
                    break;
                }

            case EnemyStates.COMBAT: {
                    fieldOfViewAngle = 360;
                    StopAllCoroutines();
                    StartCoroutineRefreshingPath();
                    // COMBAT runs no sight coroutine because Update checks sight itself; this
                    // watcher moves to CHASEPLAYER once the player is viewDistance away or more.
                    StartCoroutineIfLeaveCombatRange(EnemyStates.CHASEPLAYER);
                    rampageStartTime = Time.time;
                    break;
                }

            case EnemyStates.LOOKFORPLAYER: {
                    fieldOfViewAngle = 360;
                    AIController.Instance.NotUsingCover(this);
                    if (AIVoice.Instance.PlayVoice(audioSource, AIVoice.DialogueType.LookingForPlayer, this.gameObject.name)) {
                        speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.LOOKINGFOR);
                    }
                    AppendStatus("Looking for player, going to last known position...");
                    StopAllCoroutines();
                    StartCoroutineRefreshingPath();
                    SetNavmeshTarget(activePlayerTransform.position, patrolSpeed); // Despite what was said in the original tutorial it is NOT likely that the player will be in the last known location the enemy was in. Deal with this. Note the original tutorial was chosen as this was a dungeon crawler action game. Location based ambushes with combatants well hidden is a crucial idea that can be developed. This is entirely relevant to a tactical survival game.
                    StartCoroutineIfEnterSight(EnemyStates.COMBAT, "LookForPlayer state");
                    break;
                }

            case EnemyStates.RUNTOCOVER: {
                    fieldOfViewAngle = 360;
                    if (AIVoice.Instance.PlayVoice(audioSource, AIVoice.DialogueType.RunForCover, this.gameObject.name)) {
                        speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.ALERT);
                    }
                    StopAllCoroutines();
                    StartCoroutineIfLeaveCombatRange(EnemyStates.CHASEPLAYER);
                    // Running to cover lets the agent turn with its path, whereas strafing below
                    // disables that and RunToCover aims at the player instead.
                    pathfinder.updateRotation = true;
                    updateRotation = true;
                    StartCoroutine(RunToCover());
                    break;
                }

            case EnemyStates.STRAFETOCOVER: {
                    fieldOfViewAngle = 360;
                    StopAllCoroutines();
                    StartCoroutineIfLeaveCombatRange(EnemyStates.CHASEPLAYER);
                    pathfinder.updateRotation = false;
                    updateRotation = false;
                    StartCoroutine(RunToCover());
                    break;
                }
            default: {
                    break;
                }
        }

        if (this.gameObject.name == "Enemy") {
            Debug.LogWarning(this.gameObject.name + "State changed to " + newState + fromCoroutine);
        }
    }

    /// <summary>
    /// Ignored while IDLE; otherwise the enemy ends up running at the player through ChasePlayer.
    /// </summary>
    public void playerRunningAway() {
        if(currentState == EnemyStates.IDLE) {
            return;
        }
        ChasePlayer();
    }

    //Called from map manager when player escapes
    public void playerRanAway() {
        // WalkToPlayerLastPosition runs after the LOOKFORPLAYER entry, so its walkSpeed replaces
        // the patrolSpeed that entry set.
        StopAllCoroutines();
        if (currentState == EnemyStates.IDLE || currentState == EnemyStates.LOOKFORPLAYER) {
            return;
        }
        OnStateChange(EnemyStates.LOOKFORPLAYER);
        playerLastKnownPosition = activePlayerTransform.position;
        WalkToPlayerLastPosition();
    }

    public void StopEverythingAndGoToPlayerAndShoot(string reason="") {
        print("Stop everything and run to player and shoot");
        OnStateChange(EnemyStates.RUNUNTILINSIGHT, reason);
    }

    /// <summary>
    /// Switches the agent and every object in componentsToDisableOnDeath together; DisableSenses
    /// below is the reverse.
    /// </summary>
    public void EnableSenses() {
        this.pathfinder.enabled = true;

        foreach (var x in this.componentsToDisableOnDeath) {
            x.SetActive(true);
        }
    }

    public void DisableSenses() {
        this.pathfinder.enabled = false;

        foreach (var x in this.componentsToDisableOnDeath) {
            x.SetActive(false);
        }
    }

    /// <summary>
    /// Melee requires the squared distance below meleeDistanceThreshold, 3 seconds since the last
    /// melee and a draw under 6 (six of ten values). The agent's speed is zeroed for the melee
    /// animation and then restored. The state is written directly rather than through
    /// OnStateChange, so running coroutines are left alone.
    /// </summary>
    void DoMeleeIfNear(EnemyStates stateAfterMelee) {
        //Melee
        sqrDstToPlayer = (activePlayerTransform.position - transform.position).sqrMagnitude;
        if (sqrDstToPlayer < meleeDistanceThreshold && Time.time > lastMeleeTime + minIntervalBetweenMelees && randomInt < 6) {
            lastMeleeTime = Time.time;
            thisPlayer.meleeController.UserInputMeleeButton();
            this.transform.LookAt(activePlayerTransform);
            float oldSpeed = pathfinder.speed;
            pathfinder.speed = 0;
            StartCoroutine(WaitForMeleeToFinish(oldSpeed));
            currentState = stateAfterMelee;
        }
    }

    //Called From Gun Class On Hit
    public void ReceivedBullet() {
        GetShot();
    }

    public void ReceivedGrenadeExplosion() {
        // A grenade hit sends the enemy at the player whatever its state, unlike GetShot, which
        // only reacts from IDLE or LOOKFORPLAYER.
        OnStateChange(EnemyStates.RUNUNTILINSIGHT, "received grenade explosion");
    }

    /// <summary>
    /// Places the world z speed along the camera-yaw forward and the x speed along its right,
    /// scaling both by 1/(runSpeed+1). Example: camera yaw 0, runSpeed 4 and velocity (0,0,5) give
    /// (0,0,1) before conversion to local space. The +1 keeps the divisor above zero when runSpeed
    /// is 0.
    /// </summary>
    Vector3 GetScreenSpaceVelocity() {
        Vector3 movement = screenMovementForward * pathfinder.velocity.z * (1 / (runSpeed + 1)) + screenMovementRight * pathfinder.velocity.x * (1 / (runSpeed + 1));
        return this.transform.InverseTransformDirection(movement);
    }

    // Updates the instance variable with a new value every random.Range(0.8, 1.6) seconds.
    // The value is then used to randomly vary bahviours from melee to normal gunplay to evading.
    void setRandomFactor() {
        // The integer overload excludes its upper bound, so the draw is 0 to 9.
        randomInt = UnityEngine.Random.Range(0, 10);
        randomIsNew = true;
    }

    public void HearGrenade() {
        if (AIVoice.Instance.PlayVoice(audioSource, AIVoice.DialogueType.GetAlerted, this.gameObject.name)) {
            speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.ALERT);
        }
        StopEverythingAndGoToPlayerAndShoot("after hearing grenade");
    }

    /// <summary>
    /// The first sound while IDLE starts the listen-and-walk routine, and the first while looking
    /// either engages or runs at the player. A second sound in IDLE or LOOKFORPLAYER runs straight
    /// at the player. Since HeardSoundCoroutine stays in IDLE while it waits, a second sound during
    /// that pause triggers the run. In other states the sound only sets heardOnce.
    /// </summary>
    public void HearSound(Vector3 atPosition) {

        Debug.LogWarning("heard sound current state is " + currentState);

        if (heardOnce) {
            if (currentState == EnemyStates.IDLE || currentState == EnemyStates.LOOKFORPLAYER) {
                OnStateChange(EnemyStates.RUNUNTILINSIGHT, "HearSound : heardOnce is true Current state was " + currentState);
                return;
            }
        }

        heardOnce = true;
        if (currentState == EnemyStates.IDLE) {
            print("Heard Player");
            // Started by name so RefreshSight can cancel it with the string overload once the
            // player is seen.
            StartCoroutine("HeardSoundCoroutine", atPosition);
        }
        if (currentState == EnemyStates.LOOKFORPLAYER) {
            if(!IsPlayerInSight()) {
                OnStateChange(EnemyStates.RUNUNTILINSIGHT, "HearSound : heardOnce is false, current State was LOOKFORPLAYER");
            }
            else {
                OnStateChange(EnemyStates.COMBAT);
            }
        }
    }

    public void GetShot() {
        if (currentState == EnemyStates.IDLE || currentState == EnemyStates.LOOKFORPLAYER) {
            OnStateChange(EnemyStates.RUNUNTILINSIGHT, "because Got Shote (from GetShot())");
        }
    }

    /// <summary>
    /// Seeing the player means immediate COMBAT; otherwise only a chasing enemy reacts, dropping
    /// its chase coroutines to run at the player until it sees them.
    /// </summary>
    public void EnteredRampageCollider() {
        if (IsPlayerInSight()) {
            OnStateChange(EnemyStates.COMBAT);
        }
        else if (currentState == EnemyStates.CHASEPLAYER) {
            StopAllCoroutines();
            StartCoroutine(RunTowardsPlayerUntilInSight());
        }
    }

    /// <summary>
    /// Sets the destination directly instead of navMeshTarget, so a running RefreshPath replaces it
    /// on its next pass.
    /// </summary>
    public void WalkToPlayerLastPosition() {
        pathfinder.speed = walkSpeed;
        pathfinder.SetDestination(playerLastKnownPosition);
    }

    // *A*n event from the controller player near component that, as the name suggests, makes enemies rampage.
    public void Rampage() {
        OnStateChange(EnemyStates.COMBAT);
    }

    /// <summary>
    /// Whichever branch runs, the method finishes in RUNUNTILINSIGHT unless the character is dead,
    /// because that last state change stops any chase coroutine started just before.
    /// </summary>
    public void ChasePlayer() {
        if (IsPlayerInSight()) {
            OnStateChange(EnemyStates.CHASEPLAYER);
        }
        pathfinder.speed = runSpeed;
        navMeshTarget = activePlayerTransform.position;
        StopEverythingAndGoToPlayerAndShoot("from ChasePlayer() function");
    }

    // -------
    // COROUTINES
    // -------

    // This coroutine keeps updating the destination of the navMesh agent
    IEnumerator RefreshPath() {
        float refreshRate = .5f;
		while (true) {
            if (!thisPlayer.dead) {
                pathfinder.SetDestination(navMeshTarget);
                yield return new WaitForSeconds(refreshRate);
                if (pathfinder.remainingDistance <= pathfinder.stoppingDistance) {
                    OnReachedNavmeshTarget();
                }
            }
        }
	}

    /// <summary>
    /// Every half second the chase retargets the player's position. The player counts as caught
    /// once within viewDistance and as escaped once beyond chaseDistance or out of the long sight
    /// ray. Example: chaseDistance 30, viewDistance 20: at 25 units the chase continues, at 18 it
    /// switches to COMBAT and at 31 it gives up. Starting beyond chaseDistance gives up at once.
    /// </summary>
    IEnumerator ChasePlayerCoroutine(EnemyStates ifPlayerEscaped, EnemyStates ifPlayerCought) {
        bool playerCought = false;
        {
            float refreshRate = .5f;
            {
                var distanceToPlayer = Vector3.Distance(transform.position, activePlayerTransform.position);
                while (distanceToPlayer < chaseDistance && !playerCought) {
                    SetNavmeshTarget(activePlayerTransform.position, runSpeed);
                    yield return new WaitForSeconds(refreshRate);
                    distanceToPlayer = Vector3.Distance(transform.position, activePlayerTransform.position);
                    if (distanceToPlayer < viewDistance) {
                        print("Player cought, changing to " + ifPlayerCought);
                        OnStateChange(ifPlayerCought, " from ChasePlayerCoroutine");
                        playerCought = true;
                        break;
                    }
                    if (!IsPlayerInInfiniteSight()) {
                        break;
                    }
                }
            }
        }
        if (!playerCought) {
            print("Player ran away, changing to " + ifPlayerEscaped);
            AppendStatus("Player Left My Chase Range");
            OnStateChange(ifPlayerEscaped, " from ChasePlayerCoroutine");
        }
        yield return null;
    }

    /// <summary>
    /// Polls straight-line distance, not line of sight, every half second; if the player already
    /// stands out of range, the transition happens while this coroutine is being started.
    /// </summary>
    IEnumerator IfLeaveCombatRangeCoroutine(EnemyStates ifPlayerLeftRange) {
        float refreshRate = .5f;
        while (Vector3.Distance(transform.position, activePlayerTransform.position) < viewDistance) {
            yield return new WaitForSeconds(refreshRate);
        }
        AppendStatus("Player Left My Combat Range");
        OnStateChange(ifPlayerLeftRange, " from IfLeaveCombatRangeCoroutine");
        yield return null;
    }

    /// <summary>
    /// If the player is already visible, nothing happens and the running sight check handles it.
    /// Otherwise the enemy stops and turns to the sound, then after the pause walks there in
    /// HEARDPLAYER. That state sets no target of its own, so the one set here stands, and the
    /// 360-degree view stays in place.
    /// </summary>
    IEnumerator HeardSoundCoroutine(Vector3 atPosition) {
        if (!IsPlayerInSight()) {
            pathfinder.Stop();
            fieldOfViewAngle = 360;
            this.transform.LookAt(atPosition);
            if (AIVoice.Instance.PlayVoice(audioSource, AIVoice.DialogueType.GetAlerted, this.gameObject.name)) {
                speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.ALERT);
            }
            yield return new WaitForSeconds(waitsOnHearingSound);
            if (AIVoice.Instance.PlayVoice(audioSource, AIVoice.DialogueType.LookingForPlayer, this.gameObject.name)) {
                speechBubble.ShowSpeechBubble(SpeechBubble.SpeechBubbleMode.LOOKINGFOR);
            }
            print("Waited for " + waitsOnHearingSound + " seconds, now moving to sound source.");
            SetNavmeshTarget(atPosition, patrolSpeed);
            OnStateChange(EnemyStates.HEARDPLAYER);
        }

        yield return null;
    }

    IEnumerator WaitForMeleeToFinish(float oldSpeed) {
        // If a state change stops coroutines during this wait, the speed stays at 0 until another
        // call sets it.
        yield return new WaitForSeconds(thisPlayer.meleeController.meleeAnimDuration);
        pathfinder.speed = oldSpeed;
        yield return null;
    }

    /// <summary>
    /// The first check happens as soon as the coroutine starts, then every half second.
    /// </summary>
    IEnumerator RefreshSight(EnemyStates ifPlayerFound) {
        float refreshRate = .5f;
        while (!IsPlayerInSight()) {
            yield return new WaitForSeconds(refreshRate);
        }
        AppendStatus("Player In Sight");
        StopCoroutine("HeardSoundCoroutine");
        OnStateChange(ifPlayerFound, " from RefreshSight coroutine");
        yield return null;
    }

    IEnumerator RunTowardsPlayerUntilInSight() {
        pathfinder.speed = runSpeed;
        float refreshRate = .5f;
        while (activePlayerTransform != null && !IsPlayerInSight()) {
            if (!thisPlayer.dead) {
                pathfinder.SetDestination(activePlayerTransform.position);
            }

            yield return new WaitForSeconds(refreshRate);
        }
        // A draw of 0 makes the first COMBAT frame shoot at any difficulty of 1 or more, slow to
        // walk speed and allow a melee.
        randomInt = 0;
        OnStateChange(EnemyStates.COMBAT);
        yield return null;
    }

    IEnumerator RunToCover() {
        yield return null;

        pathfinder.speed = runSpeed;
        appropriateCoverPoint = AIController.Instance.FindMostAppropriateCover(this, activePlayerTransform.position).position;

        // A cover point at the world origin counts as no cover, and the enemy goes straight back
        // to COMBAT.
        if (appropriateCoverPoint == Vector3.zero) {
            OnStateChange(EnemyStates.COMBAT);
        }
        else {
            print(this.gameObject.name + " found cover point " + appropriateCoverPoint + " and moving to it");
            pathfinder.SetDestination(appropriateCoverPoint);
            pathfinder.updateRotation = updateRotation;
            // From a standstill the velocity is still zero until the agent has moved a frame.
            yield return null;
            // Zero velocity ends the move, either on arrival or when the agent stops for any other
            // reason.
            while (pathfinder.velocity.magnitude > 0) {
                if(!updateRotation) {
                    this.transform.LookAt(activePlayerTransform);
                }
                yield return null;
	        }

            pathfinder.updateRotation = true;
            updateRotation = true;

            var timestamp = Time.time;

            AIController.Instance.NotUsingCover(this);
            // Started from an enumerator, so only StopAllCoroutines can end it; whichever comes
            // first, a sighting or the 2 to 4 second wait, switches to COMBAT.
            StartCoroutine(RefreshSight(EnemyStates.COMBAT));
            yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 4f));
            OnStateChange(EnemyStates.COMBAT);
        }
    }

    IEnumerator RunToPlayerAndShoot() {
        Debug.LogWarning("In RunToPlayerAndShoot coroutine");
        float refreshRate = .5f;
        
        // We are on NavMesh Surface, this should be the first thing done after respawning(enabling the gameobject), otherwise it will throw an error and ignore all further navmesh call
        pathfinder.Resume();
        // Speed and destination are reapplied on each pass. If the character dies, the loop exits
        // and OnStateChange ignores the COMBAT request.
        while (!thisPlayer.dead && !IsPlayerInSight()) {
            Debug.LogWarning("In RunToPlayerAndShoot While Loop, isplayerinsight = " + IsPlayerInSight());
            pathfinder.speed = runSpeed;
            pathfinder.SetDestination(activePlayerTransform.position);
            yield return new WaitForSeconds(refreshRate);
        }
        Debug.LogWarning("RunToPlayerAndShoot while loop end, IsPlayerInSight is " + IsPlayerInSight());
        OnStateChange(EnemyStates.COMBAT);
        Debug.LogWarning("State Changed To Combat");
        yield return null;
    }
}
