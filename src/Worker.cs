/*
 * Moves one NavMeshAgent-driven worker between GaragePoints handed out by a WorkerManager. Init
 * places the worker on a start point and claims it. Update then runs a small state machine:
 * trigger the walk animation, wait until the agent reaches its point, stop and idle for a random
 * time, then ask for a new point and walk again. Each move releases the old point with UnSetWorker
 * and claims the new one with SetWorker, and the manager offers only points whose bFree is true.
 */
using UnityEngine;
using UnityEngine.AI;

public class Worker : MonoBehaviour
{
    public bool bAvoidancePriority;

    public MeshRenderer GasMaskHead;
    public MeshRenderer GasMaskHeadGlases;
    public MeshRenderer Canister;
    public MeshRenderer Wheel;

    public MeshRenderer GasMask;
    public MeshRenderer GasMaskGlass;
    public MeshRenderer ToolBox;

    public SkinnedMeshRenderer Head;
    public Material HeadBrown;
    public Material HeadDark;
    public Material HeadRed;
    public Material HeadYellow;

    public SkinnedMeshRenderer Head_1;
    public SkinnedMeshRenderer Head_2;
    public SkinnedMeshRenderer Head_3;
    public SkinnedMeshRenderer Head_4;
    public SkinnedMeshRenderer Head_5;
    public SkinnedMeshRenderer Head_6;

    private int nHead = -1;
    /// <summary>
    /// The gas mask methods return early while this is true, and true is its initial value.
    /// </summary>
    private bool bOldWorker = true;

    Animator anim;
    NavMeshAgent agent;

    bool bIdling;
    bool bStarted;
    bool bAnimStarted;
    bool m_bMoving;
    float IdleTime;

    WorkerManager workerManager;

    GaragePoint targetPoint;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        // The agent stays disabled until Init has warped it onto its start point.
        agent.enabled = false;
        SetGasMaskHead_Off();
    }

    public void Init(WorkerManager _workerManager, int nNumber, GaragePoint startpoint)
    {
        anim = GetComponent<Animator>();
        if (anim == null)
            Debug.LogError("No Animator Found");

        agent = GetComponent<NavMeshAgent>();
        if (agent == null)
            Debug.LogError("No Agent Found");

        // Adds the worker's index, so a prefab priority p gives the three workers p, p+1 and p+2
        // and makes them yield to each other consistently.
        if(bAvoidancePriority)
            agent.avoidancePriority += nNumber; 

        workerManager = _workerManager;

        // Warping before enabling puts the agent on its start point rather than wherever the
        // prefab spawned.
        agent.Warp(startpoint.transform.position);
        agent.enabled = true;

        targetPoint = startpoint;
        targetPoint.SetWorker(this);

        bAnimStarted = false;
        // Entering the moving state with bAnimStarted false makes the next Update trigger the walk
        // animation.
        m_bMoving = true;
    }

    /// <summary>
    /// Returns false only when no point is claimed yet. Leaving a hidden point, which the manager
    /// sets on start points, first calls SetProp. The new point is drawn from the manager's walking
    /// points, excluding the current one.
    /// </summary>
    public bool SetNextPathPoint()
    {
        if (targetPoint == null)
            return false;

        if(targetPoint.bHidden)
            SetProp();

        targetPoint.UnSetWorker(this);
        targetPoint = workerManager.GetTargetPoint(targetPoint);
        targetPoint.SetWorker(this);

        // If no destination can be set, the worker is teleported to the point by disabling,
        // warping and re-enabling the agent.
        if (!(agent.SetDestination(targetPoint.transform.position)))
        {
            agent.enabled = false;
            agent.Warp(targetPoint.transform.position);
            agent.enabled = true;
        }

        return true;
    }

    private void SetAnimMove()
    {
        // The opposite trigger is reset so a pending trigger cannot fire a second transition
        // later.
        anim.ResetTrigger("Stop");
        anim.SetTrigger("Walk");
    }

    private void SetAnimStop()
    {
        anim.ResetTrigger("Walk");
        anim.SetTrigger("Stop");
    }

    void Update()
    {
        if (m_bMoving)
        {
            // The first moving frame only starts the walk animation; arrival is checked from the
            // next frame on.
            if (!bAnimStarted)
            {
                SetAnimMove();
                bAnimStarted = true;
                return;
            }
            else
            {
                if (bStarted)
                {
                    if (!agent.pathPending && agent.remainingDistance <= agent.stoppingDistance)
                    {
                        SetNextPathPoint();
                        bStarted = false;
                        return;
                    }
                }
                else
                {
                    // Arrival means a complete path whose remaining distance is within the
                    // stopping distance; the worker then stops and idles.
                    if (agent.pathStatus == NavMeshPathStatus.PathComplete && agent.remainingDistance <= agent.stoppingDistance)
                    {
                        bStarted = false;
                        m_bMoving = false;
                        bAnimStarted = false;
                        SetAnimStop();
                        // IdleTime counts down by Time.deltaTime, so it is in seconds, drawn from
                        // getRandomRange(2, 15).
                        IdleTime = myFunctions.Functions.getRandomRange(2, 15);
                        return;
                    }
                }
            }
        }
        else
        {
            // When the idle time runs out, the next point is chosen and walking starts again;
            // bAnimStarted false makes the next frame trigger Walk once more.
            IdleTime -= Time.deltaTime;
            if(IdleTime <= 0f)
            {
                bAnimStarted = false;
                m_bMoving = true;
                SetNextPathPoint();
                SetAnimMove();
            }
        }
    }

    private void SetProp()
    {

    }

    private void SetHead()
    {

    }

    public void SetGasMaskHead_Off()
    {
        if (bOldWorker)
            return;

        GasMaskHead.enabled = false;
        GasMaskHeadGlases.enabled = false;
    }

    public void SetGasMaskHead_On()
    {
        if (bOldWorker)
            return;

        GasMaskHead.enabled = true;
        GasMaskHeadGlases.enabled = true;
    }

}
