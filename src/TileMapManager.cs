/*
 * Loads the tile grid for the current map id from an XML resource and caches one parsed grid per
 * id. It works on a fresh copy, so occupied marks never reach the cache. randomXY claims a free
 * cell (0) by setting it to 1 and returns its world position; removeXY frees the cell under a
 * world position. readTileMap must run before the others, which read width, tilewidth and
 * tiledata.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// This class is for map data parse.
/// </summary>
public class TileMapManager : Singleton<TileMapManager>
{

    int width = 0;
    int height = 0;

    int tilewidth = 0;
    int tileheight = 0;
    int id;
    int[,] tiledata;
    Dictionary<int, int[,]> tileDic = new Dictionary<int, int[,]>();
    public void readTileMap()
    {
        id = Singleton<MapRandomer>.Instance.getCurrentMapId();
        if (tileDic.ContainsKey(id))
        {
            copyto();
            return;
        }
        XmlDocument doc = new XmlDocument();
        // Stops the parser from fetching external entities or DTDs.
        doc.XmlResolver = null;
        TextAsset ta = (TextAsset)Resources.Load("map/map" + id);

        doc.LoadXml(ta.text);

        XmlNode node = doc.SelectSingleNode("map");


        XmlAttributeCollection attr = node.Attributes;

        width = int.Parse(attr["width"].Value);

        height = int.Parse(attr["height"].Value);

        tilewidth = int.Parse(attr["tilewidth"].Value);

        tileheight = int.Parse(attr["tileheight"].Value);

        tiledata = new int[width, height];
        string da = doc.SelectSingleNode("map/layer/data").InnerText;

        // Rows are split on newlines, skipping the first and last pieces, and the last comma field
        // of each row is also skipped. The data must therefore start and end with a newline, and
        // each row must end in a comma.
        string[] tiles = da.Split('\n');
        for (int i = 1; i < tiles.Length - 1; i++)
        {

            string[] v = tiles[i].Split(',');
            for (int j = 0; j < v.Length - 1; j++)
            {

                tiledata[i - 1, j] = int.Parse(v[j]);

            }

        }

        tileDic.Add(id, tiledata);
        copyto();


    }
    private void copyto()
    {
        // Clone gives a separate array, so cells marked by randomXY are reset on the next
        // readTileMap.
        tiledata = (int[,])tileDic[id].Clone();
    }
    /// <summary>
    /// get the XZ for winner body position.
    /// </summary>
    /// <returns>The x.</returns>
    /// <param name="name">Name.</param>
    public Vector2 randomXY(ref Vector2 name)

    {
        name = new Vector2();
        var vector = new Vector2();

        int x = Random.Range(0, width);

        int y = Random.Range(0, width);

        // Draws again until it finds a cell holding 0; at least one must exist for the loop to
        // finish.
        while (tiledata[x, y] != 0)
        {

            x = Random.Range(0, width);

            y = Random.Range(0, width);

        }

        name.x = x;
        name.y = y;
        tiledata[x, y] = 1;

        // With tilewidth 32 and x 21: (21 - 20) * 32 + 16 = 48, which becomes 0.48 after the
        // division below.
        vector.x = (x - 20) * tilewidth + tilewidth / 2;

        vector.y = (20 - y) * tilewidth - tilewidth / 2;

        vector.x = vector.x / 100f;

        vector.y = vector.y / 100f;

        return vector;
    }

    public void removeXY(float x, float y)
    {
        var vector = getXYByPosition(x, y);
        int indexX = (int)vector.x;
        int indexY = (int)vector.y;
        if (indexX < 0 || indexX >= width || indexY < 0 || indexY >= width)
        {
            return;
        }
        tiledata[indexX, indexY] = 0;
    }

    public Vector2 getXYByPosition(float x, float y)
    {
        // The inverse of randomXY, which divides the pixel offset by 100. tilewidth / 2 is integer
        // division. With tilewidth 32 and x = 0.48: (48 - 16) / 32 + 20 = 21.
        x *= 100;
        x = (x - tilewidth / 2) / tilewidth + 20;
        y *= 100;
        y = 20 - (y + tilewidth / 2) / tilewidth;
        return new Vector2(x, y);
    }
    void Update()
    {

    }
}
