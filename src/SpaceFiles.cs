/*
 * Plain data classes for file and product records. SpaceFiles wraps a status, message and numeric
 * timestamp around a list of FileData entries. SpaceProduct and GameProductVO carry product and
 * payment fields. Both of those classes format their fields into a single log-style string:
 * SpaceProduct includes all of its fields and GameProductVO includes a subset.
 */
using System.Collections.Generic;

public class SpaceFiles
{
    public int status;
    public string message;
    public double timestamp;
    public List<FileData> data = new List<FileData>();
}
public class SpaceProduct
{
    public int id, creatorId, type, materialId;
    public string unitPrice, createTime, updateTime, desc, url, seo, uuid, productName, discount;
    
    /// <summary>
    /// Builds one line of space-separated name:value pairs, and null string fields concatenate as
    /// empty text.
    /// </summary>
    public string ToString()
    {
        return "uuid:" + uuid + " id:" + id + " creatorId:" + creatorId + "  unitPrice:" + unitPrice + " type:" + type + " materialId:" + materialId + " createTime:" + createTime + "  updateTime:" + updateTime + "  desc:" + desc + "  url:" + url + "  seo:" + seo + " productName:" + productName + " discount:" + discount;
    }
}

public class FileData
{
    public string id;
    public ulong userId;
    public string name;
    public string fileName;
    public string fileType;
    public ulong fileSize;
    public ulong thumbnailSize;
    public string description;
    public string url;
    public string seo;
    public string unitPrice;
    public string temp;
}
public class GameProductVO
{
    public string userId, sessionId, name, fileType, description, url;
    public string amountDollar, materialId, productId;
    public string uuid, payGUID;
    public int paymentStatus;//支付状态 0 未支付 1 已支付
    /// <summary>
    /// Reports only the user, the payment status, uuid and payGUID, leaving out the product and
    /// amount fields.
    /// </summary>
    public string ToString()
    {
        return "userId:" + userId + " paymentStatus:" + paymentStatus + " uuid:" + uuid + " payGUID:" + payGUID;
    }
}
