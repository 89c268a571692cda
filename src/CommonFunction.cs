/*
 * Static helpers: a random integer, a rough latitude/longitude proximity test, a downward raycast
 * that looks for objects whose name contains "Water", RSA encryption of a string with an XML
 * public key, and the first MAC address of a non-loopback network adapter as hex.
 */
using Mapbox.Unity.Utilities;
using Mapbox.Utils;
using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class CommonFunction : MonoBehaviour
{

    /// <summary>
    /// max is exclusive, so (1, 5) yields 1 to 4; when min equals max, min is returned.
    /// </summary>
    public static int GetRandomNumber(int min, int max)
    {
        return new System.Random().Next(min, max);
    }


    /// <summary>
    /// Each coordinate is compared by its absolute value, and the two points count as neighbouring
    /// only if both coordinates differ by at most 0.5. Example: 10.2/20.0 against 10.6/20.4 differ
    /// by 0.4 each and give true.
    /// </summary>
    public static bool IsLatLngNeighboring(string latlng1, string latlng2)
    {

        bool IsAdjacent = true;

        Vector2d v1 = latlng1.StringToLatLon();
        Vector2d v2 = latlng2.StringToLatLon();


        if (Mathf.Abs(Mathf.Abs((float)(v1.x)) - Mathf.Abs((float)(v2.x))) > 0.5F)
        {
            IsAdjacent = false;
        }


        if (Mathf.Abs(Mathf.Abs((float)(v1.y)) - Mathf.Abs((float)(v2.y))) > 0.5F)
        {
            IsAdjacent = false;
        }

        return IsAdjacent;

    }

    public static bool IsLatLngNeighboring(Vector2d vector1, Vector2d vector2)
    {

        bool IsAdjacent = true;

        if (Mathf.Abs(Mathf.Abs((float)(vector1.x)) - Mathf.Abs((float)(vector2.x))) > 0.5F)
        {
            IsAdjacent = false;
        }


        if (Mathf.Abs(Mathf.Abs((float)(vector1.y)) - Mathf.Abs((float)(vector2.y))) > 0.5F)
        {
            IsAdjacent = false;
        }

        return IsAdjacent;

    }

    /// <summary>
    /// Casts straight down from 100 units above the transform with no length limit. It checks the
    /// name of the first object hit, not its layer, and returns false when nothing is hit.
    /// </summary>
    public static bool IsOnWaterLayer(Transform trans)
    {
        bool isOnWaterLayer;

        RaycastHit hit;
        Physics.Raycast(trans.position + 100 * Vector3.up, Vector3.down, out hit);
        if (hit.collider != null)
        {
            Debugger.Log(hit.transform.gameObject.name);
        }
        if (hit.collider != null && hit.transform.gameObject.name.Contains("Water"))
        {
            isOnWaterLayer = true;
        }
        else
        {
            isOnWaterLayer = false;
        }

        return isOnWaterLayer;
    }



    //RSA公钥加密
    public static string RSAEncrypt(string publickey, string content)
    {
        RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider();
        rsaCryptoServiceProvider.FromXmlString(publickey);
        // false selects PKCS#1 v1.5 padding, and the ciphertext is returned as Base64.
        return Convert.ToBase64String(rsaCryptoServiceProvider.Encrypt(Encoding.UTF8.GetBytes(content), false));
    }
    //获取Mac地址
    public static string GetMacAddress()
    {
        string macAddressStr = "";

        NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();



        Debugger.Log("networkInterfaces:"+ networkInterfaces.Length);

        foreach (NetworkInterface adapter in networkInterfaces)
        {
            // Reset for each adapter so the result comes from a single interface; if every adapter
            // is skipped or has no address, an empty string is returned.
            macAddressStr = string.Empty;
            if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
            {
                continue;
            }

            var bytes = adapter.GetPhysicalAddress().GetAddressBytes();
            foreach (var bty in bytes)
            {
                // Two uppercase hex digits per byte with no separator, so bytes 0, 26, 43 become
                // "001A2B".
                macAddressStr += bty.ToString("X2");

            }

            Debugger.Log("MAC Address: " + macAddressStr);

            if (macAddressStr.Length > 0)
            {
                break;
            }

        }



        return macAddressStr;
    }
}
