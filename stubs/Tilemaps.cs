// Stand-in for Unity's tile maps (UnityEngine.Tilemaps): only the members the game calls, on cells
// of one unit from the tile map's position.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }

    public class Tile : TileBase
    {
        public Sprite sprite { get; set; }
    }

    public class Tilemap : Behaviour
    {
        /// <summary>
        /// The bounds are recomputed from the stored tiles, so they shrink as soon as tiles are
        /// removed; Unity's cellBounds shrinks only after CompressBounds.
        /// </summary>
        private readonly Dictionary<Vector3Int, TileBase> _Tiles = new Dictionary<Vector3Int, TileBase>();

        /// <summary>The cells in use; the max bounds are exclusive.</summary>
        public BoundsInt cellBounds => _Tiles.Count == 0 ? new BoundsInt() : new BoundsInt
        {
            xMin = _Tiles.Keys.Min(c => c.x), xMax = _Tiles.Keys.Max(c => c.x) + 1,
            yMin = _Tiles.Keys.Min(c => c.y), yMax = _Tiles.Keys.Max(c => c.y) + 1, zMin = _Tiles.Keys.Min(c => c.z),
        };

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) _Tiles.Remove(position);
            else _Tiles[position] = tile;
        }

        public TileBase GetTile(Vector3Int position) => _Tiles.TryGetValue(position, out var tile) ? tile : null;
        public bool HasTile(Vector3Int position) => _Tiles.ContainsKey(position);

        public void SwapTile(TileBase changeTile, TileBase newTile)
        {
            foreach (var cell in _Tiles.Where(pair => pair.Value == changeTile).Select(pair => pair.Key).ToList()) _Tiles[cell] = newTile;
        }

        public Vector3 CellToWorld(Vector3Int cellPosition) => transform.position + new Vector3(cellPosition.x, cellPosition.y, 0);

        public Vector3Int WorldToCell(Vector3 worldPosition)
        {
            var local = worldPosition - transform.position;
            return new Vector3Int((int)Math.Floor(local.x), (int)Math.Floor(local.y), 0);
        }
    }
}
