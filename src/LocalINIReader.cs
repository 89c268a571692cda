/*
 * Keeps static settings: a map-centre string set by other code, and a building prefab list read
 * from config.txt in streaming assets. BuildingPrefabList reads the raw value lazily, and
 * BuildingPrefabsAndTileId parses it into CustomSingleBuilding entries. Clone deep-copies an
 * object by round-tripping it through binary serialization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class LocalINIReader
{
    public static string CustomLatLng
    {
        get
        {
            return _customLatLng;
        }
        set
        {
            _customLatLng = value;
        }
    }

    private static string _customLatLng = string.Empty;

    // 类变量，用于存储只读属性的值
    private static string _buildingPrefabList = string.Empty;

    // 只读属性
    public static string BuildingPrefabList
    {
        get
        {
            // 检查该属性是否已赋值
            if (_buildingPrefabList == string.Empty)
            {
                // Any exception while opening or reading is swallowed, and the property returns an
                // empty string.
                try
                {
                    INIParser ini = new INIParser();
                    ini.Open(Application.streamingAssetsPath + "/config.txt");//打开INI文件  
                    LocalINIReader._buildingPrefabList = ini.ReadValue("Prefabs", "BuildingPrefabList", "");
                }
                catch
                { }

            }
            return _buildingPrefabList;

        }
    }

    private static List<CustomSingleBuilding> _buildingPrefabAndLocations = null;
    public static List<CustomSingleBuilding> BuildingPrefabsAndTileId
    {
        get
        {
            // The list is rebuilt whenever it is null or empty, so an empty configuration is
            // reparsed on every access.
            if (_buildingPrefabAndLocations == null || _buildingPrefabAndLocations.Count == 0)
            {
                _buildingPrefabAndLocations = new List<CustomSingleBuilding>();
                if (!string.IsNullOrEmpty(LocalINIReader.BuildingPrefabList))
                {
                    // Entries are separated by ':', and each entry is "prefabPath@latlng". For
                    // example, "A@1,2:B@3,4" yields (A, "1,2") and (B, "3,4"); entries without '@'
                    // are skipped, and segments after a second '@' are ignored.
                    string[] buildingOnTiles = LocalINIReader.BuildingPrefabList.Split(':');
                    if (buildingOnTiles != null && buildingOnTiles.Length > 0)
                    {
                        for (int i = 0; i < buildingOnTiles.Length; i++)
                        {
                            string[] prefabLocation = buildingOnTiles[i].Split('@');
                            if (prefabLocation != null && prefabLocation.Length > 1)
                            {
                                CustomSingleBuilding csb = new CustomSingleBuilding();
                                csb.StrLatLng = prefabLocation[1];
                                csb.PrefabPath = prefabLocation[0];
                                _buildingPrefabAndLocations.Add(csb);
                            }
                        }
                    }
                }
            }
            return _buildingPrefabAndLocations;
        }
    }

    /// <summary>
    /// Every object in the graph must be marked serializable, or Serialize throws.
    /// </summary>
    public static object Clone(object obj)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            //创建一个BinaryFormatter对象：
            BinaryFormatter bf = new BinaryFormatter();
            //调用Serialize方法序列化对象：
            bf.Serialize(ms, obj);
            // The stream is rewound so Deserialize reads from the first byte just written.
            ms.Seek(0, SeekOrigin.Begin);
            // 调用Deserialize方法反序列化对象：
            return bf.Deserialize(ms);
        }
    }
}
