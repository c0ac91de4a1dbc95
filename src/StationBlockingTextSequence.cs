/*
 * Shows the station overlay and steps through TextPrompts one per click, hiding the overlay and
 * completing after the last one. Each prompt blocks clicks for one second via WaitForTextPrompt,
 * which clears m_canContinue and then sets it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StationBlockingTextSequence : SequenceableAction
{
    public List<string> TextPrompts = new List<string>();
    private int m_textIndex = 0;
    private bool m_canContinue;

    public override void OnStartAction()
    {
        SoldeNix.Singleton<StationController>.Instance.ShowOverlay();
        // TextPrompts needs at least one entry, since the first prompt is shown without checking.
        ShowNextPrompt();
    }

    void Update()
    {
        if (m_canContinue && Input.GetMouseButtonDown(0))
        {
            if (HasNextPrompt())
            {
                ShowNextPrompt();
            }
            else
            {
                SoldeNix.Singleton<StationController>.Instance.HideOverlay();
                ActionComplete();
            }
        }
    }

    private bool HasNextPrompt()
    {
        // m_textIndex already points past the prompt being shown, so with three prompts this is
        // false once the third is shown.
        return m_textIndex < TextPrompts.Count;
    }

    private void ShowNextPrompt()
    {
        SoldeNix.Singleton<StationController>.Instance.SetDefaultText(TextPrompts[m_textIndex++]);
        StartCoroutine(WaitForTextPrompt(1.0f));
    }

    private IEnumerator WaitForTextPrompt(float time)
    {
        m_canContinue = false;
        float timer = 0.0f;
        while (timer < time)
        {
            timer = Mathf.Clamp(timer + Time.deltaTime, 0.0f, time);
            yield return null;
        }
        m_canContinue = true;
    }
}
