/*
 * Caches A* paths between WaittingArea points in three ways. Areas registered as sources keep a
 * path to every destination asked for, and areas registered as destinations keep one per source.
 * Sick-room destinations keep only the latest path together with the source it came from. Areas
 * must be registered through the Track methods before GetCache can store their paths. Unregistered
 * pairs are computed each time and logged as errors.
 */
using UnityEngine;
using System.Collections.Generic;
public class PathCache
{
    static PathCache m_inst;
    public static PathCache Inst
    {
        get
        {
            if (m_inst == null)
            {
                m_inst = new PathCache();
            }
            return m_inst;
        }
    }
    public Dictionary<WaittingArea, Dictionary<WaittingArea, PathInfo>> pathSrcCache = new Dictionary<WaittingArea, Dictionary<WaittingArea, PathInfo>>();
    public Dictionary<WaittingArea, Dictionary<WaittingArea, PathInfo>> pathDstCache = new Dictionary<WaittingArea, Dictionary<WaittingArea, PathInfo>>();
    public List<WaittingArea> SickRoomWA = new List<WaittingArea>();
    public Dictionary<WaittingArea, PathInfo> pathDstSickRoom = new Dictionary<WaittingArea, PathInfo>();
    private Dictionary<WaittingArea, WaittingArea> pathDstSickRoomSrc = new Dictionary<WaittingArea, WaittingArea>();
    public List<PathCache> clearPathList = new List<PathCache>();

    /// <summary>
    /// track Src path,unsure what dst will be. Panel bed will be src.
    /// </summary>
    /// <param name="wa"></param>
    public void TrackSrcPathPoint(WaittingArea wa)
    {
        // Registering twice is ignored, so existing paths are kept.
        if (pathSrcCache.ContainsKey(wa))
            return;
        var paths = new Dictionary<WaittingArea, PathInfo>();
        pathSrcCache.Add(wa, paths);
    }
    /// <summary>
    ///  track Dst path,src already sure.lease bed always dst.
    /// </summary>
    /// <param name="wa"></param>
    public void TrackDstPathPoint(WaittingArea wa)
    {
        if (pathDstCache.ContainsKey(wa))
            return;
        var paths = new Dictionary<WaittingArea, PathInfo>();
        pathDstCache.Add(wa, paths);
    }
    /// <summary>
    /// like random name,recovery is bug point.need a fixPath
    /// </summary>
    /// <param name="wa"></param>
    public void TrackDstSickRoom(WaittingArea wa)
    {
        if (SickRoomWA.Contains(wa))
            return;
        SickRoomWA.Add(wa);
    }

    /// <summary>
    /// The destination cache is checked before the source cache. When both ends are tracked, the
    /// path is stored under the destination only. Missing entries are computed with AStar.GetPath
    /// and stored, so later calls return the same PathInfo object.
    /// </summary>
    public PathInfo GetCache(TileMap map, WaittingArea src, WaittingArea dst)
    {
        if(pathDstCache.ContainsKey(dst))
        {
            var paths = pathDstCache[dst];
            PathInfo info;
            if(paths.TryGetValue(src,out info))
            {
                return info;
            }
            info = AStar.GetPath(map, src._x, src._y, dst._x, dst._y);
            paths.Add(src, info);
            return info;
        }
        Dictionary<WaittingArea, PathInfo> pathm;
        if (pathSrcCache.TryGetValue(src,out pathm))
        {
            PathInfo info;
            if (pathm.TryGetValue(dst, out info))
            {
                return info;
            }
            info = AStar.GetPath(map, src._x, src._y, dst._x, dst._y);
            pathm.Add(dst, info);
            return info;
        }
        if(SickRoomWA.Contains(dst))
        {
            WaittingArea cachedSrc;
            // Only one path is kept per sick-room destination. A request from a different source
            // replaces it, so alternating sources recompute every time.
            if(pathDstSickRoom.ContainsKey(dst) && pathDstSickRoomSrc.TryGetValue(dst, out cachedSrc) && cachedSrc == src)
            {
                return pathDstSickRoom[dst];
            }
            PathInfo info = AStar.GetPath(map, src._x, src._y, dst._x, dst._y);
            pathDstSickRoom[dst] = info;
            pathDstSickRoomSrc[dst] = src;
            return info;
        }
        Debug.LogError("out cache");
        return AStar.GetPath(map, src._x, src._y, dst._x, dst._y);
    }
    /// <summary>
    /// Counts the cached paths and the total of their Count values. Then it logs size * 8 / 1024
    /// with integer division, so 300 nodes gives "2kb".
    /// </summary>
    public void CaculateMem()
    {
        int size = 0;
        int num = 0;
        foreach(var paths in pathSrcCache.Values)
        {
           num+= paths.Count;
            foreach (var path in paths.Values)
            {
                size += path.Count;
            }
        }
        foreach (var paths in pathDstCache.Values)
        {
            num += paths.Count;
            foreach (var path in paths.Values)
            {
                size += path.Count;
            }
        }
        num += pathDstSickRoom.Count;
        foreach (var path in pathDstSickRoom.Values)
        {
            size += path.Count;
        }
        Debug.Log("path " + num + "  size" + (size * 8 / 1024) + "kb");
    }


}
