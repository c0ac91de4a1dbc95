/*
 * Animates the embalming machine's liquid level over PumpTime seconds and then completes the
 * action. Each frame, the coroutine lerps the liquid rect's height from its height at the start to
 * NewHeight. It scrolls both tube textures by the same fraction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmbalmingFluidPumpSequence : SequenceableAction
{
    public float NewHeight;
    public float PumpTime = 2.0f;
    public MeshRenderer TubeRenderer;
    public MeshRenderer DrainingRenderer;

    public override void OnStartAction()
    {
        StartCoroutine(Pump());
    }

    private IEnumerator Pump()
    {
        float timer = 0.0f;
        float startHeight = (SoldeNix.Singleton<StationController>.Instance.GetStationButton(StationCursor.StationButtonType.EmbalmingMachine) as EmbalmingButton).Liquid.rect.height;
        while(timer < PumpTime)
        {
            // Clamping makes the last frame reach percent 1 exactly, so the height ends at
            // NewHeight. With PumpTime 0 the loop never runs and the height is left unchanged.
            timer = Mathf.Clamp(timer + Time.deltaTime, 0.0f, PumpTime);
            float percent = timer / PumpTime;

            (SoldeNix.Singleton<StationController>.Instance.GetStationButton(StationCursor.StationButtonType.EmbalmingMachine) as EmbalmingButton).Liquid.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(startHeight, NewHeight, percent));
            TubeRenderer.material.mainTextureOffset = new Vector2(0.0f, percent * 0.78f);
            DrainingRenderer.material.mainTextureOffset = new Vector2(0.0f, percent * 0.78f);

            yield return null;
        }
        ActionComplete();
    }
}
