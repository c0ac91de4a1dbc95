using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// The embalming machine's button: it also holds the machine's fluid level, its on light and its
/// running sound.
/// </summary>
public class EmbalmingButton : StationButton
{
    public RectTransform Liquid;
    public GameObject ButtonOn;
    [EventRef] public string MachineSound;

    private EventInstance m_machineInstance;

    /// <summary>
    /// A sound still running from an earlier start is stopped first.
    /// </summary>
    public void StartMachine()
    {
        StopMachine();
        m_machineInstance = RuntimeManager.CreateInstance(MachineSound);
        m_machineInstance.start();
    }

    public void StopMachine()
    {
        if (null != m_machineInstance)
        {
            m_machineInstance.stop(STOP_MODE.ALLOWFADEOUT);
            m_machineInstance.release();
            m_machineInstance = null;
        }
    }
}
