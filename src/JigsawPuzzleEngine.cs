/*
 * Builds and runs one jigsaw puzzle at a time. CreatePuzzleCoroutine destroys the previous puzzle
 * and cuts the texture into a grid of equal cells. It makes a slot and a piece per cell, gives
 * neighbouring pieces opposite-gender tabs, then reveals the pieces one by one. Each frame Update
 * assigns touches to loose pieces and drives their Draggable2D. When a held piece is let go, Drop
 * docks it into a matching empty slot if its PieceController reports it reached its target.
 * PieceAtTarget, subscribed on every controller, counts placed pieces, adds a point and raises
 * OnPuzzleSolved when the count reaches pieceGrid.Length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Puzzle;

/// <summary>
/// Cuts a picture into pieces and their slots on the board, moves the touched pieces, and docks a
/// piece dropped near its empty slot.
/// </summary>
public class JigsawPuzzleEngine : MonoBehaviour
{
    /// <summary>
    /// Copies are cloned once per cell and must carry JigsawPuzzlePiece, PieceController and
    /// Draggable2D.
    /// </summary>
    public GameObject piecePrefab;
    public RectTransform board;
    /// <summary>
    /// Handed to every piece's Draggable2D as the bounds it may be dragged within.
    /// </summary>
    public BoxCollider2D dragArea;
    /// <summary>
    /// Shows "placed/total", for example "3/6".
    /// </summary>
    public Text piecesPlacedCounter;

    /// <summary>
    /// Indexed [column, row], row 0 at the bottom as texture pixels go.
    /// </summary>
    public JigsawPuzzlePiece[,] pieceGrid;

    /// <summary>
    /// Raised when the placed count equals the piece count.
    /// </summary>
    public event PuzzleSolved OnPuzzleSolved;

    private List<JigsawPuzzleSlot> slots = new List<JigsawPuzzleSlot>();
    /// <summary>
    /// Reset to zero for each new puzzle.
    /// </summary>
    private int piecesPlaced;

    public IEnumerator CreatePuzzleCoroutine(Texture2D texture, int rows, int columns, float pause)
    {
        // pieceGrid is null only before the first puzzle.
        if (pieceGrid != null)
        {
            foreach (JigsawPuzzlePiece piece in pieceGrid)
                Destroy(piece.gameObject);
        }
        foreach (JigsawPuzzleSlot slot in slots)
            Destroy(slot.gameObject);
        slots.Clear();
        piecesPlaced = 0;

        // Integer division drops leftover pixels: a 601-pixel-wide texture in 3 columns gives
        // 200-pixel cells, and its last pixel column is never used.
        int width = texture.width / columns;
        int height = texture.height / rows;
        pieceGrid = new JigsawPuzzlePiece[columns, rows];

        // Slots are made first so the pieces draw above them.
        for (int c = 0; c < columns; c++)
        {
            for (int r = 0; r < rows; r++)
            {
                GameObject slot = new GameObject("Slot", typeof(RectTransform), typeof(JigsawPuzzleSlot));
                slot.transform.SetParent(board, false);
                // The slot sits at the cell's centre; with 200-pixel cells, column 1 is at x 300.
                slot.transform.localPosition = new Vector3((c + 0.5f) * width, (r + 0.5f) * height, 0);
                slot.GetComponent<JigsawPuzzleSlot>().position = new Int2(c, r);
                slots.Add(slot.GetComponent<JigsawPuzzleSlot>());
            }
        }

        foreach (JigsawPuzzleSlot slot in slots)
        {
            Texture2D cell = new Texture2D(width, height);
            // Copies the cell's block of pixels, counted from the texture's bottom-left, into the
            // piece's own texture.
            cell.SetPixels(texture.GetPixels(slot.position.x * width, slot.position.y * height, width, height));
            cell.Apply();

            // Hidden until it is cut and scattered.
            JigsawPuzzlePiece piece = Instantiate(piecePrefab).GetComponent<JigsawPuzzlePiece>();
            piece.transform.SetParent(board, false);
            piece.gameObject.SetActive(false);
            piece.originalTex = cell;
            piece.SetPieceImage(cell);

            pieceGrid[slot.position.x, slot.position.y] = piece;
            slot.matchingPiece = piece;
        }

        // Each neighbouring pair is joined once, from the west or south piece. A 3 x 2 grid gets 4
        // east-west and 3 north-south joins.
        for (int c = 0; c < columns; c++)
        {
            for (int r = 0; r < rows; r++)
            {
                if (c + 1 < columns)
                    Connect(pieceGrid[c, r], pieceGrid[c + 1, r], Cardinal.East, Cardinal.West);
                if (r + 1 < rows)
                    Connect(pieceGrid[c, r], pieceGrid[c, r + 1], Cardinal.North, Cardinal.South);
            }
        }

        // pieceGrid.Length is columns times rows.
        piecesPlacedCounter.text = "0/" + pieceGrid.Length;

        foreach (JigsawPuzzleSlot slot in slots)
        {
            JigsawPuzzlePiece piece = slot.matchingPiece;
            // Runs only after every Connect call, so each piece knows all its tabs before it draws
            // them.
            piece.DrawConnections();

            // The pivot is the cell's centre, so the slot's place is where the piece lines up.
            PieceController controller = piece.GetComponent<PieceController>();
            // The target is the slot's local position on the board.
            controller.targetPos = slot.transform.localPosition;
            controller.resetPeice();
            // Each new piece's controller gets its own subscription, so every docked piece counts
            // once through PieceAtTarget.
            controller.OnPieceAtTarget += PieceAtTarget;
            piece.transform.localPosition = controller.sourcePos - board.position;

            Draggable2D drag = piece.GetComponent<Draggable2D>();
            drag.draggableBounds = dragArea;
            drag.draggable = true;

            piece.gameObject.SetActive(true);

            // With pause at 0 there is no yield, and all pieces appear in the frame the coroutine
            // starts.
            if (pause > 0)
                yield return new WaitForSeconds(pause);
        }
    }

    /// <summary>
    /// One connection each way, of opposite genders.
    /// </summary>
    void Connect(JigsawPuzzlePiece piece, JigsawPuzzlePiece other, Cardinal side, Cardinal otherSide)
    {
        // Random.Range(0, 2) on ints gives 0 or 1, so Program's seed also fixes the tab layout.
        Gender gender = (Gender)Random.Range(0, 2);
        Gender otherGender = (gender == Gender.Male) ? Gender.Female : Gender.Male;

        piece.connections[piece.CardinalToInt(side)] = new JigsawPuzzlePiece.ConnectionToCreate(side, other, gender);
        other.connections[other.CardinalToInt(otherSide)] = new JigsawPuzzlePiece.ConnectionToCreate(otherSide, piece, otherGender);
    }

    void Update()
    {
        List<Vector2> touches = TouchInputManager.instance.GetTouchInputs();

        // Only active children of the board that are still Loose take part; placed pieces are
        // ignored.
        List<JigsawPuzzlePiece> loose = new List<JigsawPuzzlePiece>();
        foreach (Transform child in board)
        {
            JigsawPuzzlePiece piece = child.GetComponent<JigsawPuzzlePiece>();
            if (piece != null && piece.gameObject.activeSelf && piece.state == JigsawPuzzlePiece.State.Loose)
                loose.Add(piece);
        }

        // A finger keeps the piece it holds while it stays on it; a free finger takes the topmost loose
        // piece under it (later siblings draw on top) that no other finger holds.
        JigsawPuzzlePiece[] held = new JigsawPuzzlePiece[touches.Count];
        foreach (JigsawPuzzlePiece piece in loose)
        {
            int finger = piece.GetComponent<PieceController>().touchID;
            // touchID is the finger's index in last frame's touch list, so a piece keeps its
            // finger while that index still lands on it.
            if (finger >= 0 && finger < touches.Count && piece.GetComponent<Draggable2D>().CheckTouchInput(touches[finger]))
                held[finger] = piece;
        }
        for (int t = 0; t < touches.Count; t++)
        {
            // Scans from the last child backwards, so the piece drawn on top wins; a piece already
            // held by another finger is skipped.
            for (int i = loose.Count - 1; i >= 0 && held[t] == null; i--)
            {
                if (System.Array.IndexOf(held, loose[i]) < 0 && loose[i].GetComponent<Draggable2D>().CheckTouchInput(touches[t]))
                    held[t] = loose[i];
            }
        }

        foreach (JigsawPuzzlePiece piece in loose)
        {
            Draggable2D drag = piece.GetComponent<Draggable2D>();
            int finger = System.Array.IndexOf(held, piece);
            // Pieces that no finger holds get -1.
            piece.GetComponent<PieceController>().touchID = finger;
            if (finger >= 0)
            {
                drag.ProcessTouchInput(touches[finger]);
                continue;
            }

            // Read before ProcessLackOfTouchInput runs, so Drop follows only a piece that was
            // being dragged.
            bool wasHeld = drag.dragState == Draggable2D.DragState.Start || drag.dragState == Draggable2D.DragState.Dragging;
            drag.ProcessLackOfTouchInput();
            if (wasHeld)
                Drop(piece);
        }
    }

    void Drop(JigsawPuzzlePiece piece)
    {
        PieceController controller = piece.GetComponent<PieceController>();
        // A piece not yet within reach of its target stays loose where it was dropped.
        if (!controller.CheckReachedTarget())
            return;

        foreach (JigsawPuzzleSlot slot in slots)
        {
            if (slot.IsEmpty && slot.Matches(piece))
            {
                slot.dockedPiece = piece;
                piece.state = JigsawPuzzlePiece.State.Placed;
                StartCoroutine(controller.SnapInToTarget());
            }
        }
    }

    void PieceAtTarget()
    {
        piecesPlaced++;
        piecesPlacedCounter.text = piecesPlaced + "/" + pieceGrid.Length;

        ScoreManager scoreManager = FindObjectOfType<ScoreManager>();
        if (scoreManager != null)
            scoreManager.incrementScore(1);

        // Raised only when the count equals the total, so it fires once per puzzle.
        if (piecesPlaced == pieceGrid.Length && OnPuzzleSolved != null)
            OnPuzzleSolved();
    }
}
