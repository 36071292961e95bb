/*
 * A grid cell holding its expected piece, its grid position and its docked piece; Matches is false
 * whenever no matching piece is set.
 */
using UnityEngine;

public class JigsawPuzzleSlot : MonoBehaviour {

    public JigsawPuzzlePiece matchingPiece;

    public Int2 position;
    public JigsawPuzzlePiece dockedPiece;

    public bool IsEmpty
    {
        get
        {
            return (dockedPiece == null);
        }
    }

    public bool Matches(JigsawPuzzlePiece piece)
    {
        return (matchingPiece != null && piece == matchingPiece);
    }
}
