/*
 * Sets the station's default text to PromptText and completes at once.
 */
using UnityEngine;

public class StationTextPrompt : SequenceableAction
{
    public string PromptText;

    public override void OnStartAction()
    {
        SoldeNix.Singleton<StationController>.Instance.SetDefaultText(PromptText);
        ActionComplete();
    }
}
