/*
 * Builds the sprite for one jigsaw piece from its plain rectangle of picture (originalTex) and up
 * to four side connections. DrawConnections first works out how far each male tab pushes its side
 * outward. It then allocates a larger transparent texture and copies the rectangle into it at the
 * west/south offset. Each side then gets a female socket cut into the rectangle's edge or a male
 * tab painted into the margin from the neighbour's picture. Tab masks come from the masks array,
 * copied and scaled per call by GetConnectionToSize, and finally both images get the new sprite
 * with the pivot at the rectangle's centre.
 */
using UnityEngine;
using UnityEngine.UI;

public class JigsawPuzzlePiece : MonoBehaviour {

    public Image img;
    /// <summary>
    /// Second image carrying the same sprite; it stays hidden while the piece is loose and
    /// PieceController turns it on when the piece snaps in.
    /// </summary>
    public Image img_tint;
    public Shadow dropshadow;
    /// <summary>
    /// Tab masks indexed by male side: 0 north, 1 east, 2 south, 3 west. A female side reuses the
    /// mask of the opposite male side, so a socket has the shape of the neighbour's tab.
    /// </summary>
    public Texture2D[] masks;
    /// <summary>
    /// The piece's own rectangle of the picture without tabs; its shorter side sets the tab size (a
    /// third of it) and its size drives the whole layout in DrawConnections.
    /// </summary>
    public Texture2D originalTex;

    /// <summary>
    /// One entry per side in CardinalToInt order (0 north, 1 east, 2 south, 3 west); a null entry
    /// is a flat edge. The shift pass reads each entry's cardinal while the drawing pass reads by
    /// index, so an entry's cardinal should match its slot.
    /// </summary>
    public ConnectionToCreate[] connections = new ConnectionToCreate[4];

    public enum State
    {
        Loose,
        Placed
    };
    public State state;

    public Draggable2D drag2D;

    public Vector2 centerOffset = Vector2.zero;

    /// <summary>
    /// Shows a texture unchanged on both images at native size with a bottom-left pivot, hides the
    /// tint, and sizes the BoxCollider2D to the image's rect. The Rect read from the RectTransform
    /// is a struct copy, so only its width and height matter here.
    /// </summary>
    public void SetPieceImage(Texture2D texture)
    {
        img.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        img_tint.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);

        img.SetNativeSize();
        img_tint.SetNativeSize();
        img_tint.gameObject.SetActive(false);

        Rect rect = GetComponent<RectTransform>().rect;
        rect.width = img.rectTransform.rect.width;
        rect.height = img.rectTransform.rect.height;
        GetComponent<BoxCollider2D>().size = new Vector2(rect.width, rect.height);
    }

    /// <summary>
    /// Rebuilds both sprites with tabs and sockets from originalTex and connections. Every male
    /// connection needs other with an originalTex, since its tab pixels are sampled from that
    /// neighbour's picture.
    /// </summary>
    public void DrawConnections()
    {
        int width = originalTex.width;
        int height = originalTex.height;

        // shift all pieces by this much
        int[] shift = new int[4] { 0, 0, 0, 0 };

        // calculate the shift of every side
        for (int i = 0; i < connections.Length; i++)
        {
            ConnectionToCreate connection = connections[i];

            if (connection == null)
                continue;

            if (connection.gender == Gender.Female)
            {
                // A socket is cut inside the rectangle, so a female side adds no margin.
                shift[CardinalToInt(connection.cardinal)] = 0;
            }
            else if(connection.gender == Gender.Male)
            {
                // calculate the width of the connections of the original piece so we can shift it over
                if(connection.cardinal == Cardinal.East || connection.cardinal == Cardinal.West)
                    shift[CardinalToInt(connection.cardinal)] = GetWidthOfConnectionSprite(connection.gender, connection.cardinal);
                else
                    shift[CardinalToInt(connection.cardinal)] = GetHeightOfConnectionSprite(connection.gender, connection.cardinal);
            }
        }

        // how big the image will be
        int imageWidth = width + shift[1] + shift[3];
        // Example: a 300x240 original has tabs 80 wide (240 / 3); with male east and north only,
        // the image becomes 380 by 320.
        int imageHeight = height + shift[0] + shift[2];

        // Centre of the original rectangle inside the enlarged image; north and south tabs are
        // centred on centerX, east and west tabs on centerY.
        int centerX = (width / 2) + shift[3];
        int centerY = (height / 2) + shift[2];

        // ARGB32 with mipmaps; Clamp stops edge sampling from wrapping to the opposite side.
        // SetPixel writes only reach the GPU at the final Apply.
        Texture2D result = new Texture2D(imageWidth, imageHeight, TextureFormat.ARGB32, true);
        result.wrapMode = TextureWrapMode.Clamp;
        result.Apply();

        // fill the image first with transparent color
        for (int h = 0; h < imageHeight; h++)
        {
            for (int w = 0; w < imageWidth; w++)
            {
                result.SetPixel(w, h, Color.clear);
            }
        }

        // copy source to correct center - preserve alpha
        for (int h = 0; h < height; h++)
        {
            for (int w = 0; w < width; w++)
            {
                Color color = originalTex.GetPixel(w, h);
                // Offset by the west and south margins, because texture rows count upward from the
                // bottom.
                result.SetPixel(shift[3] + w, shift[2] + h, color);
            }
        }

        // North side, along the top edge of the rectangle.
        if (connections[0] != null)
        {
            ConnectionToCreate connection = connections[0];
            if (connection.gender == Gender.Female)
            {
                // The socket's box sits just inside the rectangle's top rows, centred
                // horizontally.
                int posX1 = centerX - (GetWidthOfConnectionSprite(connection.gender, connection.cardinal) / 2);
                int posY1 = (height + shift[2]) - GetHeightOfConnectionSprite(connection.gender, connection.cardinal);
                DrawFemaleConnectionToTexture(result, connection, posX1, posY1);
            }
            else
            {
                int posX1 = centerX - (GetWidthOfConnectionSprite(connection.gender, connection.cardinal) / 2);
                // A male tab begins on the first row above the rectangle, inside the north margin.
                int posY1 = (height + shift[2]);
                int posX2 = 0;
                int posY2 = (connection.other.originalTex.width / 2) - GetWidthOfConnectionSprite(connection.gender, connection.cardinal) / 2;
                // The argument order lands posY2 in otherX and posX2 in otherY, so the tab samples
                // the neighbour's bottom rows, centred across its width.
                DrawMaleConnectionToTexture(result, connection.other.originalTex, connection, posX1, posY1, posY2, posX2);
            }
        }

        if (connections[1] != null)
        {
            ConnectionToCreate connection = connections[1];
            if (connection.gender == Gender.Female)
            {
                // East socket box sits inside the rectangle's right edge, centred vertically.
                int posX1 = (width + shift[3]) - GetWidthOfConnectionSprite(connection.gender, connection.cardinal);
                int posY1 = centerY - GetHeightOfConnectionSprite(connection.gender, connection.cardinal) / 2;
                DrawFemaleConnectionToTexture(result, connection, posX1, posY1);
            }
            else
            {
                int posX1 = (width + shift[3]);
                int posY1 = centerY - (GetHeightOfConnectionSprite(connection.gender, connection.cardinal) / 2);
                int posX2 = (connection.other.originalTex.height / 2 - GetHeightOfConnectionSprite(connection.gender, connection.cardinal) / 2);
                int posY2 = 0;
                // Samples the neighbour's leftmost columns (otherX 0), centred vertically (otherY
                // from posX2).
                DrawMaleConnectionToTexture(result, connection.other.originalTex, connection, posX1, posY1, posY2, posX2);
            }
        }

        if (connections[2] != null)
        {
            ConnectionToCreate connection = connections[2];
            if (connection.gender == Gender.Female)
            {
                // With a female south shift[2] is 0, so row 0 is the rectangle's bottom edge.
                int posX1 = centerX - (GetWidthOfConnectionSprite(connection.gender, connection.cardinal) / 2);
                int posY1 = 0;
                DrawFemaleConnectionToTexture(result, connection, posX1, posY1);
            }
            else
            {
                int posX1 = centerX - (GetWidthOfConnectionSprite(connection.gender, connection.cardinal) / 2);
                // The tab fills the south margin from row 0; its source is the neighbour's top
                // rows (otherY is its height minus the tab height), centred across.
                int posY1 = 0;
                int posX2 = connection.other.originalTex.height - GetHeightOfConnectionSprite(connection.gender, connection.cardinal);
                int posY2 = (connection.other.originalTex.width / 2) - GetWidthOfConnectionSprite(connection.gender, connection.cardinal) / 2;
                DrawMaleConnectionToTexture(result, connection.other.originalTex, connection, posX1, posY1, posY2, posX2);
            }
        }

        if (connections[3] != null)
        {
            ConnectionToCreate connection = connections[3];
            if (connection.gender == Gender.Female)
            {
                // Column 0 is the rectangle's left edge, because a female west adds no shift.
                int posX1 = 0;
                int posY1 = centerY - GetHeightOfConnectionSprite(connection.gender, connection.cardinal) / 2;
                DrawFemaleConnectionToTexture(result, connection, posX1, posY1);
            }
            else
            {
                int posX1 = 0;
                int posY1 = centerY - GetHeightOfConnectionSprite(connection.gender, connection.cardinal) / 2;
                int posX2 = (connection.other.originalTex.height / 2 - GetHeightOfConnectionSprite(connection.gender, connection.cardinal) / 2);
                int posY2 = connection.other.originalTex.width - GetWidthOfConnectionSprite(connection.gender, connection.cardinal);
                // Samples the neighbour's rightmost columns (otherX is its width minus the tab
                // width), centred vertically.
                DrawMaleConnectionToTexture(result, connection.other.originalTex, connection, posX1, posY1, posY2, posX2);

            }
        }

        result.wrapMode = TextureWrapMode.Clamp;
        // Uploads every SetPixel write; the sprites below are built from this texture.
        result.Apply();

        // Sprite pivot is zero here; the RectTransform pivot is set separately below.
        img.sprite = Sprite.Create(result, new Rect(0, 0, result.width, result.height), Vector2.zero);
        img.SetNativeSize();

        img_tint.sprite = Sprite.Create(result, new Rect(0, 0, result.width, result.height), Vector2.zero);
        img_tint.SetNativeSize();

        // change the pivot value to be in the center of the image
        RectTransform rt = GetComponent<RectTransform>();

        // The pivot is the rectangle's centre as a fraction of the whole image. Example: 300 wide,
        // west tab 80, no east tab: (150 + 80) / 380 ≈ 0.605. The halving is integer division done
        // before the cast.
        float width_left = (float)(originalTex.width / 2) + (float)shift[3];
        float width_right = (float)shift[3] + (float)originalTex.width + (float)shift[1];

        float height_bot = (float)(originalTex.height / 2) + (float)shift[2];
        float height_top = (float)shift[2] + (float)originalTex.height + (float)shift[0];

        Vector2 pivot = new Vector2(width_left / width_right, height_bot / height_top);


        rt.pivot = pivot;
        // The tint gets the same pivot and sits on its parent's origin, so it overlays img
        // exactly.
        img_tint.GetComponent<RectTransform>().pivot = pivot;
        img_tint.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// Cuts a socket: inside the mask's box each pixel keeps its colour, but its alpha becomes one
    /// minus the mask's, replacing whatever alpha the picture had. Callers place the box within the
    /// copied rectangle.
    /// </summary>
    public void DrawFemaleConnectionToTexture(Texture2D texture, ConnectionToCreate connection, int posX, int posY)
    {
        Texture2D connectionTex = GetConnectionToSize(connection.gender, connection.cardinal);

        for (int h = 0; h < connectionTex.height; h++)
        {
            for (int w = 0; w < connectionTex.width; w++)
            {
                Color connectionColor = connectionTex.GetPixel(w, h);
                Color textureColor = texture.GetPixel(posX + w, posY + h);

                textureColor.a = 1.0f - connectionColor.a;

                texture.SetPixel(posX + w, posY + h, textureColor);
            }
        }
        Destroy(connectionTex);
    }

    /// <summary>
    /// Paints a tab: copies a mask-sized block of source starting at (otherX, otherY) into texture
    /// at (posX, posY), taking alpha from the mask so only the tab shape shows. The opaque part
    /// shows the neighbour's picture, so the image carries on across the seam.
    /// </summary>
    public void DrawMaleConnectionToTexture(Texture2D texture, Texture2D source, ConnectionToCreate connection, int posX, int posY, int otherX, int otherY)
    {
        Texture2D connectionTex = GetConnectionToSize(connection.gender, connection.cardinal);

        for (int h = 0; h < connectionTex.height; h++)
        {
            for (int w = 0; w < connectionTex.width; w++)
            {
                Color connectionColor = connectionTex.GetPixel(w, h);
                Color sourceColor = Color.clear;

                sourceColor = source.GetPixel(otherX + w, otherY + h);

                sourceColor.a = connectionColor.a;

                texture.SetPixel(posX + w, posY + h, sourceColor);
            }
        }
        Destroy(connectionTex);
    }

    /// <summary>
    /// Builds, measures and destroys a scaled mask just to read its width; GetConnectionToSize asks
    /// for a square of side min/3, so this equals the height helper's result.
    /// </summary>
    public int GetWidthOfConnectionSprite(Gender gender, Cardinal cardinal)
    {
        int width = 0;
        Texture2D tex = GetConnectionToSize(gender, cardinal);

        width = tex.width;
        Destroy(tex);

        return width;
    }

    public int GetHeightOfConnectionSprite(Gender gender, Cardinal cardinal)
    {
        int height = 0;
        Texture2D tex = GetConnectionToSize(gender, cardinal);

        height = tex.height;
        Destroy(tex);

        return height;
    }

    /// <summary>
    /// Returns the mask asset from the array itself rather than a copy, so it is never scaled or
    /// destroyed here. Any cardinal not listed falls through to the West entry.
    /// </summary>
    public Texture2D GetConnection(Gender gender, Cardinal cardinal)
    {
        Texture2D result = null;

        switch (cardinal)
        {
            case Cardinal.North:
                result = (gender == Gender.Female) ? masks[2] : masks[0];
                break;
            case Cardinal.East:
                result = (gender == Gender.Female) ? masks[3] : masks[1];
                break;
            case Cardinal.South:
                result = (gender == Gender.Female) ? masks[0] : masks[2];
                break;
            case Cardinal.West:
            default:
                result = (gender == Gender.Female) ? masks[1] : masks[3];
                break;
        }

        return result;
    }

    /// <summary>
    /// Copies the mask into a new texture, then resizes it with TextureScale.Bilinear to a square a
    /// third of the original's shorter side. Example: 300x240 gives min 240 and an 80x80 tab.
    /// </summary>
    public Texture2D GetConnectionToSize(Gender gender, Cardinal cardinal)
    {
        Texture2D result = GetConnection(gender, cardinal);
        // A new texture is made on every call, so the width and height helpers each build and
        // scale one; each caller destroys it when done.
        Texture2D temp = new Texture2D(result.width, result.height);
        temp.SetPixels(result.GetPixels());
        temp.Apply();

        int min = Mathf.Min(originalTex.width, originalTex.height);
        int newWidth = min / 3;
        int newHeight = min / 3;
        TextureScale.Bilinear(temp, newWidth, newHeight);

        return temp;
    }

    /// <summary>
    /// Maps a side to the index used by shift and connections; unlisted values map to 3, like West.
    /// </summary>
    public int CardinalToInt(Cardinal cardinal)
    {
        int val = 0;

        switch (cardinal)
        {
            case Cardinal.North:
                val = 0;
                break;
            case Cardinal.East:
                val = 1;
                break;
            case Cardinal.South:
                val = 2;
                break;
            case Cardinal.West:
            default:
                val = 3;
                break;
        }

        return val;
    }

    /// <summary>
    /// One side of a piece: the direction it faces, the neighbour whose picture a male tab samples,
    /// and whether it is a tab (Male) or a socket (Female).
    /// </summary>
    public class ConnectionToCreate
    {
        public Cardinal cardinal;
        public JigsawPuzzlePiece other;
        public Gender gender;

        public ConnectionToCreate(Cardinal cardinal, JigsawPuzzlePiece other, Gender gender)
        {
            this.cardinal = cardinal;
            this.other = other;
            this.gender = gender;
        }
    }
}
