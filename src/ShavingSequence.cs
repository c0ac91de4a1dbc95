/*
 * Runs a shaving step in which every child of this object is a hair that must be swiped away with
 * the required cursor. Starting counts the children and gives each one a trigger circle; while the
 * mouse is held, its enter event passes the hair to OnTouchPointTriggered. A matching cursor
 * starts a one-second spin-and-fade, after which the hair is destroyed and counted off. The last
 * hair completes the action.
 */
using System.Collections;
using System.Collections.Generic;
using SoldeNix;
using UnityEngine;

public class ShavingSequence : SequenceableAction
{
    public StationCursor.StationButtonType RequiredCursor = StationCursor.StationButtonType.Razor;
    public float ColliderSize = 0.4f;
    public Sprite[] HairSprites;
    public float MinFlyDistance;
    public float MaxFlyDistance;

    private int m_hairCount;

    public override void OnStartAction()
    {
        // Hairs that AddHair adds after this point get no collider and are not counted, so they
        // must be added before the action starts. With no children, nothing ever completes the
        // action.
        m_hairCount = transform.childCount;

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

    public void AddHair()
    {
        GameObject go = new GameObject();
        go.transform.SetParent(transform, false);
        go.transform.rotation = Quaternion.Euler(0.0f, 0.0f, Random.Range(0, 360));
        SpriteRenderer spriteRender = go.AddComponent<SpriteRenderer>();
        spriteRender.sprite = HairSprites[Random.Range(0, HairSprites.Length)];
    }

    private void OnTouchPointTriggered(Transform hairTransform)
    {
        if (SoldeNix.Singleton<StationController>.Instance.StationCursor.CurrentCursorType == RequiredCursor)
        {
            // Disabling the collider first stops the same hair from starting a second fade and
            // being counted twice.
            hairTransform.GetComponent<Collider2D>().enabled = false;
            StartCoroutine(SpinAndFade(hairTransform, 1.0f));
        }
    }

    private IEnumerator SpinAndFade(Transform hair, float time)
    {
        Quaternion startRotation = hair.rotation;
        Quaternion endRotation = hair.rotation * Quaternion.Euler(0.0f, 0.0f, Random.Range(-90.0f, 90.0f));
        Vector3 startPosition = hair.position;
        // The end point lies in a random whole-degree direction, between MinFlyDistance and
        // MaxFlyDistance away. Alpha is set from 1 down to 0 regardless of the sprite's starting
        // alpha.
        Vector3 endPosition = (Quaternion.Euler(0.0f, 0.0f, Random.Range(0, 360)) * Vector3.up) * Random.Range(MinFlyDistance, MaxFlyDistance) + hair.position;
        SpriteRenderer renderer = hair.GetComponent<SpriteRenderer>();

        Color colour = renderer.color;

        float timer = 0.0f;
        while (timer < time)
        {
            timer = Mathf.Clamp(timer + Time.deltaTime, 0.0f, time);
            hair.position = Vector3.Lerp(startPosition, endPosition, timer / time);
            hair.rotation = Quaternion.Lerp(startRotation, endRotation, timer / time);
            colour.a = 1.0f - timer / time;
            renderer.color = colour;

            yield return null;
        }

        Destroy(hair.gameObject);
        HairComplete();
    }

    private void HairComplete()
    {
        m_hairCount--;
        if (m_hairCount <= 0)
        {
            ActionComplete();
        }
    }
}
