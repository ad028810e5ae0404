/*
 * Builds an endless course along the x axis by creating track pieces and background blocks ahead
 * of the player and destroying them behind it. Each new track is chained to the previous piece's
 * end point, with random gaps and height steps whose odds come from the Possibility list. A
 * coroutine raises those odds over time. Other scripts read the static instance for those odds and
 * for the capsule prefab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LocationGenerator : MonoBehaviour
{

    public static LocationGenerator instance;

    public TrackBehaviour[] trackObjects;
    /// <summary>
    /// Index into trackObjects for the opening piece, which is spawned with zero obstacle odds.
    /// </summary>
    public int firstTrack;
    public GameObject[] backgroundObjects;
    public GameObject[] obstacles;
    public GameObject wallRunObstacle;
    public GameObject capsule;

    /// <summary>
    /// Where the next track's start is placed; both spawn methods move it to the new piece's end.
    /// </summary>
    public Vector3 lastTrackPoint;
    public Vector3 lastBackgroundPoint;

    public int maxHeightDifference = 5;
    public int maxGap = 3;

    public float backgroundObjectLength = 100f;
    public float trackSpawnDistance = 10f;
    public float backgroundSpawnDistance = 400f;

    public Player player;

    /// <summary>
    /// Kept oldest first: pieces are appended at the end and removed only from the front.
    /// </summary>
    private List<TrackBehaviour> spawnedTracks;
    private List<GameObject> spawnedBackgrounds;

    private int lastTrack;
    
    /// <summary>
    /// Awake adds an entry for any PossibilityType not already present, so the Find calls elsewhere
    /// always get a result.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    public List<Possibility> possibilities;

    public void Awake()
    {
        instance = this;
        spawnedTracks = new List<TrackBehaviour>();
        spawnedBackgrounds = new List<GameObject>();

        if (possibilities == null)
        {
            possibilities = new List<Possibility>();
        }

        PossibilityType[] allPoss = Enum.GetValues(typeof(PossibilityType)) as PossibilityType[];

        foreach (var poss in allPoss)
        {
            if (possibilities.Exists(o => o.type == poss) == false)
            {
                Possibility newPossibility = new Possibility();
                newPossibility.type = poss;
                possibilities.Add(newPossibility);
            }
        }
    }

    public void Start()
    {
        InitializeTracks();

        UnityEngine.Random.seed = (int)System.DateTime.Now.Ticks;

        player = Player.Instance;

        SpawnFirstTrack();

        SpawnBackground();

        StartCoroutine(DifficultyCheck());
    }

    void InitializeTracks()
    {
        for (int i = 0; i < trackObjects.Length; i++)
        {
            // GetComponentsInChildren also returns the ObstaclePoints transform itself, along with
            // the points under it.
            trackObjects[i].obstacleTransforms = trackObjects[i].transform.Find("ObstaclePoints").GetComponentsInChildren<Transform>();
        }
    }

    /// <summary>
    /// Each odds value below 0.9 grows by 0.1, once at once and then every 30 seconds; a value of 0
    /// reaches 0.5 at 120 seconds.
    /// </summary>
    public IEnumerator DifficultyCheck()
    {
        while (true)
        {
            foreach (var item in possibilities)
            {
                if(item.value < 0.9f)
                {
                    item.value += 0.1f;
                }
            }
            yield return new WaitForSeconds(30);
        }
    }

    void Update()
    {
        CheckPlayerPos();

        CheckObjectsToDestroy();
    }

    TrackBehaviour SpawnTrack()
    {
        // Retries up to five times to avoid repeating the previous piece; with a single prefab the
        // repeat is allowed.
        int index = UnityEngine.Random.Range(0, trackObjects.Length);
        if (trackObjects.Length > 1 && index == lastTrack)
        {
            for (int i = 0; i < 5 && index == lastTrack; i++)
            {
                index =UnityEngine.Random.Range(0, trackObjects.Length);
            }
        }
        // Subtracting the prefab's start offset from the last end point lines its start up with
        // the previous end; z then comes from the selected character's position.
        Vector3 pos = lastTrackPoint - trackObjects[index].startPos.localPosition;
        Vector3 trackOffsetZ = ShopController.instance.players[ShopController.selectedPlayer].transform.position;
        pos.z = trackOffsetZ.z;
        Quaternion rot = Quaternion.identity;

        bool isGap = UnityEngine.Random.value < possibilities.Find(o => o.type == PossibilityType.Gap).value;
        if (isGap)
        {
            // The int overload excludes the maximum, so with maxGap 3 the gap is 1 or 2 units.
            float gap = UnityEngine.Random.Range(1, maxGap);
            pos.x += gap;            
        }

        bool isHeigthDiff = UnityEngine.Random.value < possibilities.Find(o => o.type == PossibilityType.Height).value;
        if (isHeigthDiff)
        {
            float value = UnityEngine.Random.value;
            // A rise needs this coin flip and no gap; any other case drops the piece. The step is
            // 1 to 4 units with maxHeightDifference 5, and a rise also places a wall-run obstacle
            // at the previous end, told the step height.
            if (value >= 0.5f && !isGap)
            {
                float heightDiff = UnityEngine.Random.Range(1, maxHeightDifference);
                pos.y += heightDiff;
                
                UniqJumpTrigger trigger = Instantiate(wallRunObstacle, lastTrackPoint, Quaternion.identity).GetComponentInChildren<UniqJumpTrigger>();
                trigger.height = (int)heightDiff;
            }
            else
            {
                float heightDiff = UnityEngine.Random.Range(1, maxHeightDifference);
                pos.y -= heightDiff;
            }
        }

        TrackBehaviour track = Instantiate(trackObjects[index], pos, rot);  
        spawnedTracks.Add(track);
        lastTrackPoint = track.endPos.position;
        lastTrack = index;

        return track;
    }

    TrackBehaviour SpawnFirstTrack()
    {

        Vector3 pos = lastTrackPoint - trackObjects[firstTrack].startPos.localPosition;
        Quaternion rot = Quaternion.identity;

        TrackBehaviour track = Instantiate(trackObjects[firstTrack], pos, rot);
        track.obstaclePossibility = 0;

        spawnedTracks.Add(track);
        lastTrackPoint = track.endPos.position;
        lastTrack = firstTrack;

        return track;
    }

    void SpawnBackground()
    {
        int index = UnityEngine.Random.Range(0, backgroundObjects.Length);
        // Each block sits backgroundObjectLength past the last one; with the default 100 and a
        // start at x 0, blocks land at 100, 200 and so on.
        Vector3 pos = lastBackgroundPoint + backgroundObjectLength * Vector3.right;
        Quaternion rot = Quaternion.identity;
        GameObject back = Instantiate(backgroundObjects[index].gameObject, pos, rot);
        spawnedBackgrounds.Add(back);
        
        lastBackgroundPoint = pos;
    }

    /// <summary>
    /// Spawns at most one track and one background per frame, so a large jump by the player is
    /// caught up over several frames.
    /// </summary>
    private void CheckPlayerPos()
    {
        if (spawnedTracks.Count > 0)
        {
            Vector3 lastTrackPos = spawnedTracks[spawnedTracks.Count - 1].endPos.position;
            float distance = lastTrackPos.x - player.transform.position.x;
            // With the default trackSpawnDistance of 10, a piece is added once the last piece's
            // end is 10 units or less ahead of the player.
            if (distance <= trackSpawnDistance || distance < 0)
            {
                SpawnTrack();
            }
        }
        else
        {
            SpawnTrack();
        }
        
        float lastBackPos = lastBackgroundPoint.x - player.transform.position.x;
        if (lastBackPos <= backgroundSpawnDistance)
        {
            SpawnBackground();
        }
    }
    

    /// <summary>
    /// Removes at most one of each per frame. A track goes once the player is more than
    /// trackSpawnDistance past its end; a background goes once the player is more than twice
    /// backgroundSpawnDistance past its origin, which is 800 units by default.
    /// </summary>
    private void CheckObjectsToDestroy()
    {
        if (spawnedTracks.Count > 0)
        {
            float firstTrackPos = player.transform.position.x - spawnedTracks[0].endPos.position.x;
            if (firstTrackPos > trackSpawnDistance)
            {
                TrackBehaviour first = spawnedTracks[0];

                spawnedTracks.RemoveAt(0);

                Destroy(first.gameObject);
            }
        }

        if (spawnedBackgrounds.Count > 0)
        {
            float firstBackPos = player.transform.position.x - spawnedBackgrounds[0].transform.position.x;
            if (firstBackPos > backgroundSpawnDistance * 2)
            {
                GameObject first = spawnedBackgrounds[0];

                spawnedBackgrounds.RemoveAt(0);

                Destroy(first);
            }
        }
    }

    /// <summary>
    /// Each call destroys only the oldest track and the oldest background, where they exist.
    /// </summary>
    public void Flush()
    {
        if (spawnedTracks.Count > 0)
        {
            TrackBehaviour first = spawnedTracks[0];

            spawnedTracks.RemoveAt(0);

            Destroy(first.gameObject);
        }

        if (spawnedBackgrounds.Count > 0)
        {
            
            GameObject first = spawnedBackgrounds[0];

            spawnedBackgrounds.RemoveAt(0);

            Destroy(first);
        }
    }
}
