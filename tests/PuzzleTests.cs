/*
 * Cuts a 2-row by 3-column puzzle from a picture whose pixel colours encode their own coordinates.
 * Because of that encoding, a piece's texture pixels can be traced back to exact places in the
 * picture. Each test starts from the same seeded cut, then checks the tabs and sockets, snapping
 * and scoring, two-finger dragging, and the solved event firing once.
 */
using System.Linq;
using Puzzle;
using UnityEngine;
using Xunit;

public class PuzzleTests
{
    const int W = 180, H = 150, Tab = H / 3;   // a cell; a tab is a third of its shorter side

    // Each pixel's colour tells its place in the picture.
    static Color Place(int x, int y) => new Color(x / 1000f, y / 1000f, 0, 1);

    // GigPoster after the rocket has reached Venus and laid the scene's own first puzzle; then ours, 2 rows x 3 columns.
    static JigsawPuzzleEngine Board()
    {
        World.Load("GigPoster");
        Player.Run(2.5f);
        // 540 by 300 pixels.
        var picture = new Texture2D(3 * W, 2 * H);
        for (int x = 0; x < picture.width; x++)
            for (int y = 0; y < picture.height; y++)
                picture.SetPixel(x, y, Place(x, y));
        var engine = World.Find<JigsawPuzzleEngine>();
        Random.InitState(0);   // piece (0, 0) draws a male East tab
        engine.StartCoroutine(engine.CreatePuzzleCoroutine(picture, 2, 3, 0));
        // The tests read pieceGrid right after this single frame.
        Player.Frame();
        return engine;
    }

    /// <summary>
    /// The centre of cell (c, r) from the board's origin; for example, cell (2, 1) is the board
    /// plus (450, 225).
    /// </summary>
    static Vector2 Slot(JigsawPuzzleEngine engine, int c, int r) => (Vector2)engine.board.position + new Vector2((c + 0.5f) * W, (r + 0.5f) * H);

    // Scattered pieces may overlap: bring this one to the top, then drag it with the mouse.
    static void DragTo(JigsawPuzzlePiece piece, Vector2 to)
    {
        piece.transform.SetAsLastSibling();
        Program.Drag(piece.transform.position, to);
    }

    static string Score => World.Named("Score").GetComponent<UnityEngine.UI.Text>().text;

    [Fact]
    public void PictureIsCutIntoSixPiecesWithTabsAndSockets()
    {
        var engine = Board();
        // Counts distinct pieces that are not null, so a piece that fills several grid cells is
        // counted once.
        Assert.Equal(6, engine.pieceGrid.Cast<JigsawPuzzlePiece>().Where(p => p != null).Distinct().Count());

        var male = engine.pieceGrid[0, 0];
        Assert.Equal(Gender.Male, male.connections[1].gender);
        var tex = male.img.sprite.texture;
        // 180 + 50 = 230 pixels: the cell plus its East tab.
        Assert.Equal(W + Tab, tex.width);
        // Columns 180 to 229 on row 75 hold the picture's own pixels from the neighbouring cell.
        for (int x = W; x < W + Tab; x++)
            Assert.Equal(Place(x, H / 2), tex.GetPixel(x, H / 2));   // the east neighbour's pixels

        var socket = engine.pieceGrid[1, 0].img.sprite.texture;   // its West side is female
        Assert.Equal(0, socket.GetPixel(Tab / 2, H / 2).a);
        // Texture pixel (90, 75) is picture pixel (270, 75), so this texture starts at its cell's
        // left edge.
        Assert.Equal(Place(W + W / 2, H / 2), socket.GetPixel(W / 2, H / 2));
    }

    [Fact]
    public void PieceDroppedOnItsSlotSnapsAndScoresOneDroppedFarStaysLoose()
    {
        var engine = Board();
        var piece = engine.pieceGrid[2, 1];

        // 300 pixels above its slot is too far to snap.
        DragTo(piece, Slot(engine, 2, 1) + new Vector2(0, 300));
        Player.Run(1);
        Assert.Equal(JigsawPuzzlePiece.State.Loose, piece.state);
        Assert.Equal("0/6", engine.piecesPlacedCounter.text);
        Assert.Equal("0", Score);

        DragTo(piece, Slot(engine, 2, 1));
        Player.Run(1);
        Assert.Equal(JigsawPuzzlePiece.State.Placed, piece.state);
        Assert.Equal(Slot(engine, 2, 1), (Vector2)piece.transform.position);
        Assert.Equal("1/6", engine.piecesPlacedCounter.text);
        Assert.Equal("1", Score);
    }

    [Fact]
    public void TwoFingersDragTwoPiecesOntoTheirSlotsInOneMove()
    {
        var engine = Board();
        var first = engine.pieceGrid[0, 0];
        var second = engine.pieceGrid[2, 1];
        // Moving both pieces apart and onto the top makes each finger start on its own piece.
        first.transform.position = new Vector2(200, 900);
        second.transform.position = new Vector2(1700, 900);
        first.transform.SetAsLastSibling();
        second.transform.SetAsLastSibling();

        Program.Touch(new[] { new Vector2(200, 900), new Vector2(1700, 900) }, new[] { Slot(engine, 0, 0), Slot(engine, 2, 1) });
        Player.Run(1);
        Assert.Equal(JigsawPuzzlePiece.State.Placed, first.state);
        Assert.Equal(JigsawPuzzlePiece.State.Placed, second.state);
        Assert.Equal("2/6", engine.piecesPlacedCounter.text);
    }

    [Fact]
    public void AllSixPlacedSolveThePuzzleOnce()
    {
        var engine = Board();
        int solved = 0;
        // Counts each time the solved event is raised.
        engine.OnPuzzleSolved += () => solved++;
        for (int c = 0; c < 3; c++)
            for (int r = 0; r < 2; r++)
                DragTo(engine.pieceGrid[c, r], Slot(engine, c, r));
        Player.Run(1);
        Assert.Equal("6/6", engine.piecesPlacedCounter.text);
        Assert.Equal(1, solved);
    }
}
