using System.Collections.Generic;

// A* over the tile map's nodes: steps to the 4 neighbours, never across a wall, never onto a blocked node
// (the goal may be one). PreprocessMap notes which steps the walls leave open.
public static class AStar
{
    static readonly int[] DX = { 0, 1, 0, -1 };
    static readonly int[] DY = { -1, 0, 1, 0 };

    static TileMap s_map;
    static int s_width;
    static int s_height;
    // per cell: bit d is set when the step toward (DX[d], DY[d]) (the TileWallVO.m_type edge d) is open
    static byte[,] s_steps;

    public static void PreprocessMap(int width, int height, TileMap map)
    {
        s_map = map;
        s_width = width;
        s_height = height;
        s_steps = new byte[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                MapNode node = map.GetNode(x, y);
                if (node == null)
                    continue;
                for (int d = 0; d < 4; d++)
                {
                    MapNode next = map.GetNode(x + DX[d], y + DY[d]);
                    if (next != null && !node.HasWall(d) && !next.HasWall((d + 2) % 4))
                        s_steps[x, y] |= (byte)(1 << d);
                }
            }
        }
    }

    // the cells from (sx, sy) to (ex, ey), both included; empty when there is no way
    public static PathInfo GetPath(TileMap map, int sx, int sy, int ex, int ey)
    {
        if (map != s_map)
            PreprocessMap(map.m_mapNodes.GetLength(0), map.m_mapNodes.GetLength(1), map);

        PathInfo path = new PathInfo();
        if (map.GetNode(sx, sy) == null || map.GetNode(ex, ey) == null)
            return path;

        int[,] cost = new int[s_width, s_height];
        int[,] from = new int[s_width, s_height];
        for (int x = 0; x < s_width; x++)
            for (int y = 0; y < s_height; y++)
                cost[x, y] = int.MaxValue;

        PriorityQueue<int, int> open = new PriorityQueue<int, int>();
        cost[sx, sy] = 0;
        open.Enqueue(sx + sy * s_width, distance(sx, sy, ex, ey));
        int cell, score;
        while (open.TryDequeue(out cell, out score))
        {
            int x = cell % s_width;
            int y = cell / s_width;
            if (x == ex && y == ey)
                break;
            if (score - distance(x, y, ex, ey) > cost[x, y])
                continue;
            for (int d = 0; d < 4; d++)
            {
                if ((s_steps[x, y] & (1 << d)) == 0)
                    continue;
                int nx = x + DX[d];
                int ny = y + DY[d];
                if (map.GetNode(nx, ny).m_block && (nx != ex || ny != ey))
                    continue;
                int c = cost[x, y] + 1;
                if (c < cost[nx, ny])
                {
                    cost[nx, ny] = c;
                    from[nx, ny] = cell;
                    open.Enqueue(nx + ny * s_width, c + distance(nx, ny, ex, ey));
                }
            }
        }

        if (cost[ex, ey] == int.MaxValue)
            return path;
        int at = ex + ey * s_width;
        while (true)
        {
            Vector2i v = new Vector2i();
            v.Set(at % s_width, at / s_width);
            path.Add(v);
            if (v._x == sx && v._y == sy)
                break;
            at = from[v._x, v._y];
        }
        path.Reverse();
        return path;
    }

    static int distance(int x0, int y0, int x1, int y1)
    {
        return System.Math.Abs(x1 - x0) + System.Math.Abs(y1 - y0);
    }
}
