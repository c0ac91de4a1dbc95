/*
 * Checks agent movement and arrival through NavMeshAgentController. Each test starts a scene with
 * Play.Start, drives time and input with Play.Run and Play.WaitFor, and counts the controller's
 * destination-changed and arrival events. The first test uses the player in the prep room, and the
 * rest use a bare agent from NewAgent. Together they cover arrival waiting for a requested facing,
 * re-subscribing from inside an arrival handler, and refusing destinations while CanControl is
 * false.
 */
using SoldeNix;
using UnityEngine;
using Xunit;

/// <summary>
/// Agents: NavMeshAgentController and the player's NavMeshAgentStrafeSetController.
/// </summary>
public class AgentTests
{
    /// <summary>
    /// Runs Play.Start on the initialization scene before the controller is added to a new empty
    /// object, so a test that needs only an agent still runs inside a started game.
    /// </summary>
    private static NavMeshAgentController NewAgent()
    {
        Play.Start("InitializationScene");
        return new GameObject("Agent").AddComponent<NavMeshAgentController>();
    }

    [Fact]
    public void ThePlayerWalksToAClickedPointWithTheStrafeSetAnimatorNotIdle()
    {
        Play.Start("PrepRoom", "PrepRoom_1_1");
        Play.WaitFor(() => RoomController.Instance.Cursor.CanControlCharacter, 3f, "control");
        PlayerManager player = RoomController.Instance.Player;
        Animator animator = player.GetComponentInChildren<Animator>();
        int changes = 0;
        int arrivals = 0;
        // The change handler is attached before the click so the click's one destination is
        // counted. The arrival handler can be attached after the click because arrival comes later
        // in game time.
        player.AgentController.AgentDestinationChangedEvent += () => changes++;

        Play.Run("click 840 460");
        player.AgentController.AgentArrivalEvent += () => arrivals++;
        // One click gives exactly one destination change, and the animator has already left Idle
        // by the time Play.Run returns.
        Assert.Equal(1, changes);
        Assert.False(animator.GetBool("Idle"));
        Play.WaitFor(() => arrivals == 1, 3f, "the arrival");
        // Worked example: the agent starts at (0, 0, -1), as the overlay tests show, and the click
        // maps to (2, 0.1, 1). Dropping y from the difference (2, 0.1, 2) gives the facing (2, 0,
        // 2) normalized. The transform sits exactly on the agent's nextPosition.
        Assert.Equal(new Vector3(2f, 0.1f, 1f), player.AgentController.Agent.nextPosition);
        Assert.Equal(player.AgentController.Agent.nextPosition, player.transform.position);
        Assert.Equal(new Vector3(2f, 0f, 2f).normalized, player.transform.forward);

        // Taking control away sets the animator back to Idle within 0.1 s of game time.
        player.AgentController.CanControl = false;
        Play.Run("wait 0.1");
        Assert.True(animator.GetBool("Idle"));
    }

    [Fact]
    public void ArrivalFiresOnceAndOnlyAfterTheRequestedFacing()
    {
        NavMeshAgentController agent = NewAgent();
        int arrivals = 0;
        Quaternion facing = Quaternion.identity;
        // The destination is set before the handler is attached, and the handler records the
        // rotation at the moment arrival fires.
        agent.SetAgentDestination(new Vector3(2f, 0f, 0f), Vector3.back);
        agent.AgentArrivalEvent += () => { arrivals++; facing = agent.transform.rotation; };

        // The path ends first, yet 0.1 s later no arrival has fired and the agent is still
        // Rotating. Arrival comes only once the turn to Vector3.back is done.
        Play.WaitFor(() => !agent.Agent.hasPath, 2f, "the destination");
        Play.Run("wait 0.1");
        Assert.Equal(0, arrivals);
        Assert.True(agent.Rotating);
        Play.WaitFor(() => arrivals == 1, 3f, "the arrival");
        Assert.Equal(Quaternion.LookRotation(Vector3.back), facing);

        // The count stays at 1 through a second trip of 2 seconds, so this listener is not called
        // again for the later arrival.
        agent.SetAgentDestination(Vector3.zero);
        Play.Run("wait 2");
        Assert.Equal(1, arrivals);
    }

    [Fact]
    public void AListenerThatSendsTheAgentOnAndSubscribesAgainHearsTheNextArrival()
    {
        NavMeshAgentController agent = NewAgent();
        int arrivals = 0;
        NavMeshAgentController.OnAgentArrival onArrival = null;
        // The lambda refers to itself, so the variable is declared as null first. On the first
        // arrival the lambda sends the agent on to x = 2 and subscribes again, and a count of 2
        // shows that the re-added listener hears the second trip.
        onArrival = () =>
        {
            if (++arrivals == 1)
            {
                agent.SetAgentDestination(new Vector3(2f, 0f, 0f));
                agent.AgentArrivalEvent += onArrival;
            }
        };
        agent.SetAgentDestination(new Vector3(1f, 0f, 0f));
        agent.AgentArrivalEvent += onArrival;

        Play.WaitFor(() => arrivals == 2, 3f, "the second arrival");
        // The agent ends exactly on the second destination.
        Assert.Equal(new Vector3(2f, 0f, 0f), agent.transform.position);
    }

    [Fact]
    public void DestinationsAreRefusedWithoutControlAndAcceptedOnesAreAnnounced()
    {
        NavMeshAgentController agent = NewAgent();
        int changes = 0;
        agent.AgentDestinationChangedEvent += () => changes++;

        agent.CanControl = false;
        // With CanControl false, both overloads return false and leave no path, no rotation and no
        // change event.
        Assert.False(agent.SetAgentDestination(new Vector3(2f, 0f, 0f)));
        Assert.False(agent.SetAgentDestination(new Vector3(2f, 0f, 0f), Vector3.left));
        Assert.False(agent.Agent.hasPath || agent.Rotating);
        Assert.Equal(0, changes);

        agent.CanControl = true;
        // Once control is back, each call returns true and raises one change event. Right after
        // the second call, which has no facing, Rotating is false and the destination is the later
        // (3, 0, 0).
        Assert.True(agent.SetAgentDestination(new Vector3(2f, 0f, 0f), Vector3.left));
        Assert.True(agent.SetAgentDestination(new Vector3(3f, 0f, 0f)));
        Assert.False(agent.Rotating);
        Assert.Equal(new Vector3(3f, 0f, 0f), agent.Agent.destination);
        Assert.Equal(2, changes);
    }
}
