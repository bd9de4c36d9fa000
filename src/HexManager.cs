/*
 * Computes the height of every cell of a square axial hex grid from four layers: a drawing
 * pattern, expanding waves, blocks of hexes set by shape, and fissures. Any change, or any frame
 * with live waves or fissures, sets a dirty flag. Update then rebuilds the whole height array in a
 * fixed order, so later layers win: blocks override the drawing and waves, and fissures override
 * everything. The heights live in a persistent NativeArray handed to other systems, and raised
 * blocks also register obstacles in the obstacles system. Pause stops the wave and fissure timers,
 * but pending changes are still rebuilt.
 */
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;
using VELTENOR.Entities;

/// <summary>Heights of the hex floor: the drawing plus the waves, the created hexes and the fissures.</summary>
public class HexManager : SceneSingletonBehaviour<HexManager>
{
    [Header("Arena")]
    [SerializeField]
    private float arenaRadius = 28f;
    [SerializeField]
    private float freeSpotClearance = 1.5f;

    [Header("Drawings")]
    [SerializeField]
    private float drawingHeight = 0.1f;
    [SerializeField]
    private float drawingSpacing = 3f;

    [Header("Fissures")]
    [SerializeField]
    private int fissureLength = 9;
    [SerializeField]
    private float fissureWarningDepth = -0.3f;
    [SerializeField]
    private float fissureWarningDuration = 1.5f;
    [SerializeField]
    private float fissureDepth = -20f;
    [SerializeField]
    private float fissureDuration = 4f;

    private class Wave
    {
        public Vector2 position;
        public HexWaveConfig config;
        public float time;
    }

    private class Fissure
    {
        public List<int> cells = new List<int>();
        public float time;
    }

    /// <summary>Hexes set to a height until removed; raised ones are obstacles, one per hex.</summary>
    private class Hexes
    {
        public int id;
        public float height;
        public List<int> cells = new List<int>();
        public int[] obstacleIds;
    }

    /// <summary>
    /// Persistent native memory, freed in OnDestroy. It is indexed q * GridSize + r, as are drawing
    /// and hexPositions.
    /// </summary>
    private NativeArray<float> heights;
    private float[] drawing;
    private Vector2[] hexPositions;
    private readonly List<Wave> waves = new List<Wave>();
    private readonly List<Fissure> fissures = new List<Fissure>();
    private readonly List<Hexes> hexes = new List<Hexes>();
    private int lastHexesId;
    private bool paused;
    private bool dirty;

    public float ArenaRadius => arenaRadius;

    public float FreeSpotClearance => freeSpotClearance;

    protected override void Init()
    {
        int size = HexTools.GridSize * HexTools.GridSize;
        heights = new NativeArray<float>(size, Allocator.Persistent);
        drawing = new float[size];
        hexPositions = new Vector2[size];
        for (int q = 0; q < HexTools.GridSize; q++)
        {
            for (int r = 0; r < HexTools.GridSize; r++)
            {
                // Cell centres are cached once, so the per-cell loops below never convert
                // coordinates.
                hexPositions[q * HexTools.GridSize + r] = HexTools.QRToPos(q, r);
            }
        }
    }

    protected override void OnDestroy()
    {
        if (heights.IsCreated)
        {
            heights.Dispose();
        }
        base.OnDestroy();
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        if (!paused && deltaTime > 0)
        {
            // Loops run backward so RemoveAt does not skip the next item. Dirty is set even on the
            // frame of removal, so an expired layer leaves the heights.
            for (int i = waves.Count - 1; i >= 0; i--)
            {
                waves[i].time += deltaTime;
                if (waves[i].time >= waves[i].config.Duration)
                {
                    waves.RemoveAt(i);
                }
                dirty = true;
            }
            for (int i = fissures.Count - 1; i >= 0; i--)
            {
                fissures[i].time += deltaTime;
                // A fissure lasts its warning plus its sinking time: 1.5 + 4 = 5.5 seconds with
                // the defaults.
                if (fissures[i].time >= fissureWarningDuration + fissureDuration)
                {
                    fissures.RemoveAt(i);
                }
                dirty = true;
            }
        }
        if (dirty)
        {
            RebuildHeights();
        }
    }

    public void GetHexesDataArraysUnsafe(out HexagonArrayData data)
    {
        // Hands out the same native memory, not a copy; readers see each rebuild.
        data.heights = heights;
    }

    /// <summary>Height of the hex under the ground position; 0 off the grid.</summary>
    public float GetHeight(Vector2 position)
    {
        Vector2 qr = HexTools.PosToQR(position);
        return qr.x >= 0 && qr.y >= 0 && qr.x < HexTools.GridSize && qr.y < HexTools.GridSize ? heights[(int)qr.x * HexTools.GridSize + (int)qr.y] : 0;
    }

    public void CreateWave(Vector2 position, ref HexWaveConfig config)
    {
        waves.Add(new Wave { position = position, config = config });
        dirty = true;
    }

    public void CreateDrawing(Vector2 position, HexDrawingType type)
    {
        for (int i = 0; i < drawing.Length; i++)
        {
            Vector2 offset = hexPositions[i] - position;
            // Each call replaces the previous drawing entirely. Rings raise odd bands of distance:
            // with spacing 3, a cell 4 away is in band 1 and raised, and one 7 away is in band 2
            // and flat. Stripes apply the same banding to x. Dots raise cells within a quarter
            // spacing of the nearest lattice point, since the squared distance is compared with
            // spacing squared over 16.
            bool raised = type == HexDrawingType.Rings ? Mathf.FloorToInt(offset.magnitude / drawingSpacing) % 2 == 1
                : type == HexDrawingType.Stripes ? Mathf.FloorToInt(offset.x / drawingSpacing) % 2 != 0
                : type == HexDrawingType.Dots && (offset - new Vector2(Mathf.Round(offset.x / drawingSpacing), Mathf.Round(offset.y / drawingSpacing)) * drawingSpacing).sqrMagnitude < drawingSpacing * drawingSpacing / 16f;
            drawing[i] = raised ? drawingHeight : 0;
        }
        dirty = true;
    }

    /// <summary>A line of hexes dips as a warning, then sinks for a while: whoever stands there falls.</summary>
    public void CreateFissure(Vector2 position, bool alongQ)
    {
        Vector2 center = HexTools.PosToQR(position);
        var fissure = new Fissure();
        // Integer division makes the default 9 span offsets -4 to 4, nine cells; an even length
        // adds one cell. Cells off the grid are dropped.
        for (int i = -fissureLength / 2; i <= fissureLength / 2; i++)
        {
            int q = (int)center.x + (alongQ ? i : 0);
            int r = (int)center.y + (alongQ ? 0 : i);
            if (q >= 0 && r >= 0 && q < HexTools.GridSize && r < HexTools.GridSize)
            {
                fissure.cells.Add(q * HexTools.GridSize + r);
            }
        }
        fissures.Add(fissure);
        dirty = true;
    }

    /// <summary>Sets the hexes of the shape to the height until RemoveHexes with the returned id.</summary>
    public int CreateHexes(HexShape shape, Vector2 position, Vector2 direction, float size, float height)
    {
        // Ids start at 1 and only grow, so a stale id never matches a later block.
        var created = new Hexes { id = ++lastHexesId, height = height };
        direction = direction.normalized;
        Vector2 across = new Vector2(-direction.y, direction.x);
        for (int i = 0; i < hexPositions.Length; i++)
        {
            Vector2 offset = hexPositions[i] - position;
            // Disc takes cells within size of the centre. Ring takes cells within one hex size of
            // the circle of radius size. Any other shape is a bar of length size lying across
            // direction, within one hex size on either side of its centre line.
            bool inside = shape == HexShape.Disc ? offset.magnitude <= size
                : shape == HexShape.Ring ? Mathf.Abs(offset.magnitude - size) <= HexTools.HexSize
                : Mathf.Abs(Vector2.Dot(offset, direction)) <= HexTools.HexSize && Mathf.Abs(Vector2.Dot(offset, across)) <= size / 2;
            if (inside)
            {
                created.cells.Add(i);
            }
        }
        // Only raised blocks become obstacles; lowered or flat ones leave movement alone.
        if (height > 0)
        {
            created.obstacleIds = new int[created.cells.Count];
            ObstaclesSystem system = SystemsManager.Instance.ObstaclesSystem;
            for (int i = 0; i < created.cells.Count; i++)
            {
                // Each lambda captures its own copy of i, so each callback writes its own slot
                // rather than the final loop value.
                int index = i;
                system.GetDataArraysUnsafe(out ObstacleArrayData obstacles);
                created.obstacleIds[i] = obstacles.count;
                // The next free slot is taken as the id, and the idChanged callback rewrites the
                // stored id when invoked, so RemoveHexes destroys the right entity.
                var data = new ObstacleEntityData { position = hexPositions[created.cells[i]], radius = HexTools.HexSize, idChanged = id => created.obstacleIds[index] = id };
                system.CreateEntity(new Entity(obstacles.count), ref data);
            }
        }
        hexes.Add(created);
        dirty = true;
        return created.id;
    }

    /// <summary>Puts the hexes of CreateHexes back; an unknown id (already reset) does nothing.</summary>
    public void RemoveHexes(int id)
    {
        Hexes removed = hexes.Find(value => value.id == id);
        if (removed == null)
        {
            return;
        }
        // Non-raised blocks have no obstacle array, hence the null check in the condition.
        for (int i = 0; removed.obstacleIds != null && i < removed.obstacleIds.Length; i++)
        {
            SystemsManager.Instance.ObstaclesSystem.DestroyEntity(new Entity(removed.obstacleIds[i]));
        }
        hexes.Remove(removed);
        dirty = true;
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public void Reset()
    {
        // Goes backward because RemoveHexes takes each block out of the list.
        for (int i = hexes.Count - 1; i >= 0; i--)
        {
            RemoveHexes(hexes[i].id);
        }
        waves.Clear();
        fissures.Clear();
        System.Array.Clear(drawing, 0, drawing.Length);
        dirty = true;
    }

    private void RebuildHeights()
    {
        // The flag is cleared first. The drawing is then copied in, waves are added, and blocks
        // and fissures overwrite in that order.
        dirty = false;
        for (int i = 0; i < drawing.Length; i++)
        {
            heights[i] = drawing[i];
        }
        foreach (Wave wave in waves)
        {
            // Each wave is a ring whose rim moves out at Speed and whose height fades linearly to
            // 0 at Duration; width is floored at 0.01 so the division stays finite.
            float rim = wave.config.Speed * wave.time;
            float fade = 1 - wave.time / wave.config.Duration;
            float width = Mathf.Max(wave.config.Width, 0.01f);
            for (int i = 0; i < drawing.Length; i++)
            {
                float x = Mathf.Abs((hexPositions[i] - wave.position).magnitude - rim) / width;
                if (x < 1)
                {
                    // A cosine bump gives full amplitude at the rim (x = 0), half at x = 0.5 and
                    // none at x = 1. For example, amplitude 1 at half the duration and x = 0.5
                    // gives 1 * 0.5 * 0.5 * (1 + 0) = 0.25.
                    heights[i] += wave.config.Amplitude * fade * 0.5f * (1 + Mathf.Cos(Mathf.PI * x));
                }
            }
        }
        foreach (Hexes created in hexes)
        {
            foreach (int cell in created.cells)
            {
                heights[cell] = created.height;
            }
        }
        foreach (Fissure fissure in fissures)
        {
            // A fissure holds the shallow warning depth for its first fissureWarningDuration
            // seconds, then the deep sink until it is removed.
            float depth = fissure.time < fissureWarningDuration ? fissureWarningDepth : fissureDepth;
            foreach (int cell in fissure.cells)
            {
                heights[cell] = depth;
            }
        }
    }
}
