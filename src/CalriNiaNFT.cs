using System;

/// <summary>
/// One NFT of the wallet, as the OpenSea v2 account/nfts response lists it (read by JsonUtility
/// into CalriNiaNFTCollection.nfts, so the field names are the JSON keys).
/// </summary>
[Serializable]
public class CalriNiaNFT
{
    public string name;
    public string image_url;
    public string opensea_url;

    /// <summary>
    /// The OpenSea page of this NFT, where it can be bought.
    /// </summary>
    public string OpenSeaNFTBuyUrl => opensea_url;
}
