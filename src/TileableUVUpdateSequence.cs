/*
 * Shows tile NewIndex of a Columns-by-Rows texture sheet and completes. For example, Columns 3,
 * Rows 2 and index 4 give the offset (1/3, -1/2).
 */
using UnityEngine;

public class TileableUVUpdateSequence : SequenceableAction
{
    public int Columns;
    public int Rows;
    public int NewIndex;
    public MeshRenderer MeshToModify;

    public override void OnStartAction()
    {
        MeshToModify.material.mainTextureOffset = new Vector2((float)(NewIndex % Columns) / Columns, (float)(-NewIndex / Columns) / Rows);
        ActionComplete();
    }
}
