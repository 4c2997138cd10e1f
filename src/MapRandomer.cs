/*
 * Picks and loads the arena scene. randomMapId draws a map id by arena tier and rereads the tile
 * map, randomMap loads scene "Main" plus that id asynchronously, and initMap loads a given id at
 * once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapRandomer : Singleton<MapRandomer>
{
    private GameObject map;
    public float mapSize;
    private float minSize = 40f;

    private int obstacleNumber = 1;
    private int currentMapId = 1;

    public void onStart()
    {
    }

    public void createMap( )
    {
        // The previously created map is destroyed first; obstacle6 is then placed at the
        // container's x/z origin, keeping its prefab height.
        if (map) {
            Destroy(map);
        }
        GameObject newMap=Instantiate(Resources.Load("prefab/Obstacle/obstacle6")) as GameObject;
        newMap.transform.parent = Singleton<GameValues>.Instance.ObstacleObjects.transform;
        newMap.transform.localPosition = new Vector3(0f, newMap.transform.localPosition.y, 0f);
        map = newMap;
     
    }

    public void initMap(int mapId) {
        // Ids outside 1–9 are ignored.
        if (mapId >= 1 && mapId <= 9)
        {
            SceneManager.LoadScene("Main" + mapId);
        }
    }

    public void randomMapId() {
        if(Singleton<AgeManager>.Instance.arenaType==EArenaType.eLow){
           // Random.Range with ints excludes the max, so low arenas get 1 or 2 and others get 1 to
           // 9.
           currentMapId = UnityEngine.Random.Range(1, 3);
        }else{//中级场景

            currentMapId = UnityEngine.Random.Range(1, 10);
        }
        Singleton<TileMapManager>.Instance.readTileMap();
    }
    public void randomMap() {
      SceneManager.LoadSceneAsync("Main"+currentMapId);
    }

    public int getCurrentMapId() {
        return currentMapId;
    }

}
