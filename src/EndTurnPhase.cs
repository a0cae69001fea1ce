/*
 * Ends a half turn. StartService gains concealment for the active player outside tutorials, resets
 * ground weapons, switches activity and records the turn player. Aktion, called once per frame,
 * then waits 0.3 seconds before EndService asks MapStrategic to move on.
 */
using UnityEngine;

public class EndTurnPhase
{
    private bool m_bRunning;
    private bool m_bInAktion;
    private World world;
    private float fWaitTime;
    private MapStrategic MapStrategic;
    private string sName = "EndTurnPhase";

    public EndTurnPhase(World _world, MapStrategic _MapStrategic)
    {

        MapStrategic = _MapStrategic;

        world = _world;
    }
    public void StartService()
    {
         m_bRunning = true;
        fWaitTime = 0.3f;

        m_bInAktion = true;
        if(!world.ScenarioLoader.bIsTutorial)
        {
            world.activePlayer.ConcealmentGain();
        }
        world.SetAllWeaponsOnGroundToNotFiredAndNotMoved();

        world.non_activePlayer.Activate();
        // This is assigned after the Activate call above, so it takes whichever player is active
        // at that point.
        world.activeTurnPlayer = world.activePlayer;
        if (world.bDebugPhases)
        {
            Debug.Log(sName + " Start Service " + world.activePlayer.sName);
        }
        m_bInAktion = false;
    }

    private void EndService()
    {
        m_bInAktion = true;
        if (world.bDebugPhases)
        {
            Debug.Log(sName + " EndService" + world.activePlayer.sName);
        }

        // The next phase is entered only when the half-turn advance reports true.
        if (MapStrategic.ProceedToNextHalfTurn(true))
        {
            MapStrategic.ProceedToNextPhase("End Turn Phase");
        }
        m_bInAktion = false;
        m_bRunning = false;
    }


    public void Aktion()
    {
        // m_bInAktion blocks re-entry while the start or end work runs; once EndService clears
        // m_bRunning, later calls stop at the running check.
        if (m_bInAktion)
        {
            return;
        }

        fWaitTime -= Time.deltaTime;
        if (fWaitTime > 0.0f)
        {
            return;
        }

        if (!m_bRunning)
        {
            return;
        }

        EndService();
    }

}
