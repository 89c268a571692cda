/*
 * Asset that builds an avatar page address from its subdomain; passing false adds a clearCache
 * flag to the query.
 */
using UnityEngine;

public class PartnerSO : ScriptableObject
{
    public string Subdomain;

    public string GetUrl(bool keepSessionAlive = true)
    {
        string cleanCache = keepSessionAlive ? "" : "&clearCache";
        return $"https://{GetSubdomain()}.readyplayer.me/avatar?frameApi{cleanCache}";
    }

    public string GetSubdomain()
    {
        if (string.IsNullOrEmpty(Subdomain))
        {
            // Stored back into the field, so later reads return the fallback directly.
            Subdomain = "demo";
        }
        return Subdomain;
    }
}
