/*
 * Paints a mesh's vertex colors with a sky palette chosen by hour from a table of keyframes. Each
 * keyframe holds an hour, a gradient flag and eleven colors. SetColor finds the pair of keyframes
 * around the hour and either takes the earlier palette as is or blends the two palettes. It then
 * writes one palette color per vertex into a cached colors32 array and assigns the array back to
 * the mesh. Awake caches the filter and array and then paints the hour 12.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkyTimeBackground : MonoBehaviour
{
    #region PUBLIC
    #endregion

    #region PRIVATE
    /// <summary>
    /// Vertex colors read once in Awake and refilled on every SetColor call. The mesh must already
    /// carry vertex colors, or the array is empty and nothing gets painted.
    /// </summary>
    private Color32[] _cacheVertex;
    private MeshFilter _filter;
    #endregion

    #region TEMP
    /// <summary>
    /// Keyframes must stay in ascending HourTime order, because SetColor stops at the first entry
    /// later than the hour. The hours are 0, 5, 6, 8, 10, 15, 17, 20 and 21. A flagged entry blends
    /// toward the next one, and an unflagged one holds its palette until the next key.
    /// </summary>
    private readonly List<SkyColor> _colors = new List<SkyColor>()
    {
        new SkyColor(0, false, new[]
        {
            new Color(20f / 255f, 15f / 255f, 37f / 255f),
            new Color(21f / 255f, 23f / 255f, 44f / 255f),
            new Color(23f/ 255f, 36f / 255f, 52f / 255f),
            new Color(29f / 255f, 46f / 255f, 64f / 255f),
            new Color(36f / 255f, 58f / 255f, 69f / 255f),
            new Color(38f / 255f, 62f / 255f, 66f / 255f),
            new Color(38f / 255f, 60f / 255f, 58f / 255f),
            new Color(38f / 255f, 59f / 255f, 54f / 255f),
            new Color(40f / 255f, 61f / 255f, 52f / 255f),
            new Color(65f / 255f, 71f / 255f, 57f / 255f),
            new Color(84f / 255f, 83f / 255f, 64f / 255f),
        }),
        new SkyColor(5, true, new[]
        {
            new Color(20f / 255f, 15f / 255f, 37f / 255f),
            new Color(21f / 255f, 23f / 255f, 44f / 255f),
            new Color(23f/ 255f, 36f / 255f, 52f / 255f),
            new Color(29f / 255f, 46f / 255f, 64f / 255f),
            new Color(36f / 255f, 58f / 255f, 69f / 255f),
            new Color(38f / 255f, 62f / 255f, 66f / 255f),
            new Color(38f / 255f, 60f / 255f, 58f / 255f),
            new Color(38f / 255f, 59f / 255f, 54f / 255f),
            new Color(40f / 255f, 61f / 255f, 52f / 255f),
            new Color(65f / 255f, 71f / 255f, 57f / 255f),
            new Color(84f / 255f, 83f / 255f, 64f / 255f)
        }),
        new SkyColor(6, false, new[]
        {
            new Color(89f / 255f, 185f / 255f, 197f / 255f),
            new Color(95f / 255f, 189f / 255f, 199f / 255f),
            new Color(100f/ 255f, 193f / 255f, 201f / 255f),
            new Color(109f / 255f, 198f / 255f, 204f / 255f),
            new Color(122f / 255f, 206f / 255f, 208f / 255f),
            new Color(141f / 255f, 211f / 255f, 209f / 255f),
            new Color(166f / 255f, 218f / 255f, 206f / 255f),
            new Color(192f / 255f, 220f / 255f, 197f / 255f),
            new Color(216f / 255f, 216f / 255f, 182f / 255f),
            new Color(233f / 255f, 200f / 255f, 157f / 255f),
            new Color(226f / 255f, 164f / 255f, 123f / 255f),
        }),
        new SkyColor(8, true, new[]
        {
            new Color(89f / 255f, 185f / 255f, 197f / 255f),
            new Color(95f / 255f, 189f / 255f, 199f / 255f),
            new Color(100f/ 255f, 193f / 255f, 201f / 255f),
            new Color(109f / 255f, 198f / 255f, 204f / 255f),
            new Color(122f / 255f, 206f / 255f, 208f / 255f),
            new Color(141f / 255f, 211f / 255f, 209f / 255f),
            new Color(166f / 255f, 218f / 255f, 206f / 255f),
            new Color(192f / 255f, 220f / 255f, 197f / 255f),
            new Color(216f / 255f, 216f / 255f, 182f / 255f),
            new Color(233f / 255f, 200f / 255f, 157f / 255f),
            new Color(226f / 255f, 164f / 255f, 123f / 255f),
        }),
        new SkyColor(10, false, new[]
        {
            new Color(231f / 255f, 231f / 255f, 239f / 255f),
            new Color(211f / 255f, 219f / 255f, 232f / 255f),
            new Color(184f / 255f, 200f / 255f, 225f / 255f),
            new Color(160f / 255f, 185f / 255f, 215f / 255f),
            new Color(136f / 255f, 170f / 255f, 208f / 255f),
            new Color(122f / 255f, 161f / 255f, 204f / 255f),
            new Color(122f / 255f, 161f / 255f, 202f / 255f),
            new Color(130f / 255f, 168f / 255f, 207f / 255f),
            new Color(145f / 255f, 179f / 255f, 214f / 255f),
            new Color(180f / 255f, 205f / 255f, 227f / 255f),
            new Color(221f / 255f, 231f / 255f, 233f / 255f),
        }),
        new SkyColor(15, true, new[]
        {
            new Color(231f / 255f, 231f / 255f, 239f / 255f),
            new Color(211f / 255f, 219f / 255f, 232f / 255f),
            new Color(184f / 255f, 200f / 255f, 225f / 255f),
            new Color(160f / 255f, 185f / 255f, 215f / 255f),
            new Color(136f / 255f, 170f / 255f, 208f / 255f),
            new Color(122f / 255f, 161f / 255f, 204f / 255f),
            new Color(122f / 255f, 161f / 255f, 202f / 255f),
            new Color(130f / 255f, 168f / 255f, 207f / 255f),
            new Color(145f / 255f, 179f / 255f, 214f / 255f),
            new Color(180f / 255f, 205f / 255f, 227f / 255f),
            new Color(221f / 255f, 231f / 255f, 233f / 255f),
        }),
        new SkyColor(17, false, new[]
        {
            new Color(109f / 255f, 145f / 255f, 171f / 255f),
            new Color(140f / 255f, 166f / 255f, 181f / 255f),
            new Color(179f / 255f, 189f / 255f, 190f / 255f),
            new Color(208f / 255f, 202f / 255f, 190f / 255f),
            new Color(206f / 255f, 188f / 255f, 168f / 255f),
            new Color(206f / 255f, 171f / 255f, 143f / 255f),
            new Color(217f / 255f, 157f / 255f, 120f / 255f),
            new Color(225f / 255f, 144f / 255f, 97f / 255f),
            new Color(214f / 255f, 119f / 255f, 75f / 255f),
            new Color(157f / 255f, 81f / 255f, 67f / 255f),
            new Color(75f / 255f, 45f / 255f, 53f / 255f),
        }),
        new SkyColor(20, true, new[]
        {
            new Color(109f / 255f, 145f / 255f, 171f / 255f),
            new Color(140f / 255f, 166f / 255f, 181f / 255f),
            new Color(179f / 255f, 189f / 255f, 190f / 255f),
            new Color(208f / 255f, 202f / 255f, 190f / 255f),
            new Color(206f / 255f, 188f / 255f, 168f / 255f),
            new Color(206f / 255f, 171f / 255f, 143f / 255f),
            new Color(217f / 255f, 157f / 255f, 120f / 255f),
            new Color(225f / 255f, 144f / 255f, 97f / 255f),
            new Color(214f / 255f, 119f / 255f, 75f / 255f),
            new Color(157f / 255f, 81f / 255f, 67f / 255f),
            new Color(75f / 255f, 45f / 255f, 53f / 255f),
        }),
        new SkyColor(21, false, new[]
        {
            new Color(20f / 255f, 15f / 255f, 37f / 255f),
            new Color(21f / 255f, 23f / 255f, 44f / 255f),
            new Color(23f/ 255f, 36f / 255f, 52f / 255f),
            new Color(29f / 255f, 46f / 255f, 64f / 255f),
            new Color(36f / 255f, 58f / 255f, 69f / 255f),
            new Color(38f / 255f, 62f / 255f, 66f / 255f),
            new Color(38f / 255f, 60f / 255f, 58f / 255f),
            new Color(38f / 255f, 59f / 255f, 54f / 255f),
            new Color(40f / 255f, 61f / 255f, 52f / 255f),
            new Color(65f / 255f, 71f / 255f, 57f / 255f),
            new Color(84f / 255f, 83f / 255f, 64f / 255f)
        })
    };
    #endregion

    private void Awake()
    {
        _filter = GetComponent<MeshFilter>();
        _cacheVertex = _filter.mesh.colors32;
        SetColor(12);
    }

    private void SetColor(float hour)
    {
        // These defaults cover hours at or past the last key (21). They pair the last entry with
        // the first, so hour 22 uses the hour-21 palette unblended.
        SkyColor c1 = _colors[_colors.Count - 1];
        SkyColor c2 = _colors[0];
        for (int i = 1; i < _colors.Count; i++)
        {
            // Strictly greater means an hour equal to a key selects that key as c1. Hour 15 gives
            // c1 = 15 and c2 = 17, with blend 0.
            if (_colors[i].HourTime > hour)
            {
                c2 = _colors[i];
                c1 = _colors[i - 1];
                break;
            }
        }

        Color c = Color.black;
        for (int i = 0; i < _cacheVertex.Length; i++)
        {
            // Vertex i takes palette index round(i/4), rounding halves upward: i = 0 or 1 maps to
            // 0, i = 2 to 5 map to 1 and i = 6 maps to 2. With 11 colors per palette, this holds
            // only for meshes of at most 42 vertices. Hour 9 gives c1 = 8 (flagged) and c2 = 10,
            // so t = (9 - 8) / 2 = 0.5, an even mix.
            c = c1.Gradient
                ? Color.Lerp(
                    c1.Colors[(int)Math.Round(i / 4f, MidpointRounding.AwayFromZero)],
                    c2.Colors[(int)Math.Round(i / 4f, MidpointRounding.AwayFromZero)],
                    (hour - c1.HourTime) / Mathf.Abs(c2.HourTime - c1.HourTime))
                : c1.Colors[(int)Math.Round(i / 4f, MidpointRounding.AwayFromZero)];

            // Filled back to front, so the last vertex gets palette index 0.
            _cacheVertex[_cacheVertex.Length - i - 1] = c;
        }

        // The colors32 getter hands out a copy, so the mesh changes only when the array is
        // assigned back.
        _filter.mesh.colors32 = _cacheVertex;
    }

    /// <summary>
    /// Immutable keyframe. Colors is indexed by vertex band, HourTime positions the key on the hour
    /// scale, and Gradient decides whether SetColor blends toward the following key.
    /// </summary>
    private class SkyColor
    {
        public SkyColor(float time, bool gradient, Color[] colors)
        {
            HourTime = time;
            Gradient = gradient;
            Colors = colors;
        }

        public Color[] Colors { get; private set; }
        public float HourTime { get; private set; }
        public bool Gradient { get; private set; }
    }
}
