/*
 * Runs a washing step in which each child of this object is a dirt mark, cleared by passing the
 * required cursor over it with the mouse held. Starting counts the children and adds a trigger
 * circle and a SubscribableTrigger2D to each one. A matching cursor disables that mark's collider
 * and fades it out over one second. The mark is then destroyed and counted off until none remain.
 */
using System.Collections;
using System.Collections.Generic;
using SoldeNix;
using UnityEngine;

public class WashingSequence : SequenceableAction
{
    public StationCursor.StationButtonType RequiredCursor = StationCursor.StationButtonType.Sponge;
    public float ColliderSize = 0.4f;
    public Sprite[] DirtSprites;

    private int m_dirtCount;

    public override void OnStartAction()
    {
        // Marks that AddDirt adds after this point get no collider and are not counted; with no
        // children, the action never completes.
        m_dirtCount = transform.childCount;

        foreach (Transform child in transform)
        {
            CircleCollider2D circle = child.gameObject.AddComponent<CircleCollider2D>();
            circle.radius = ColliderSize;
            circle.isTrigger = true;
            SubscribableTrigger2D trigger = child.gameObject.AddComponent<SubscribableTrigger2D>();
            trigger.TriggerEnterEvent += (childCollider, otherCollider) =>
            {
                if (ManagerLocator.Overlay.Cursor.IsMouseDown)
                {
                    OnTouchPointTriggered(childCollider.transform);
                }
            };
        }
    }

    public void AddDirt()
    {
        GameObject go = new GameObject();
        go.transform.SetParent(transform, false);
        go.transform.rotation = Quaternion.Euler(0.0f, 0.0f, Random.Range(0, 360));
        SpriteRenderer spriteRender = go.AddComponent<SpriteRenderer>();
        spriteRender.sprite = DirtSprites[Random.Range(0, DirtSprites.Length)];
    }

    private void OnTouchPointTriggered(Transform dirtTransform)
    {
        if (SoldeNix.Singleton<StationController>.Instance.StationCursor.CurrentCursorType == RequiredCursor)
        {
            // Disabling the collider first keeps one mark from being faded and counted twice.
            dirtTransform.GetComponent<Collider2D>().enabled = false;
            StartCoroutine(FadeOutToTarget(dirtTransform, 1.0f));
        }
    }

    private IEnumerator FadeOutToTarget(Transform dirt, float time)
    {
        float timer = 0.0f;
        // GetComponentInChildren checks the object itself first, so the mark's own SpriteRenderer
        // is used when it has one.
        SpriteRenderer renderer = dirt.GetComponentInChildren<SpriteRenderer>();

        Color colour = renderer.color;

        while (timer < time)
        {
            timer = Mathf.Clamp(timer + Time.deltaTime, 0.0f, time);
            colour.a = 1.0f - timer / time;
            renderer.color = colour;

            yield return null;
        }

        Destroy(dirt.gameObject);
        DirtComplete();
    }

    private void DirtComplete()
    {
        m_dirtCount--;
        if (m_dirtCount <= 0)
        {
            ActionComplete();
        }
    }
}
