/*
 * Data carriers for uploads. UploadFileInfo holds a chosen file's bytes, path, type, optional
 * texture, preview path and price, plus the file-dialog result. PictDescribeAndUrlData pairs an
 * uploaded item's description, link and SEO text with its payment fields. UploadFileData holds an
 * uploaded file's ids, SEO text and unit price. The model and asset bundle variants carry a source
 * path, names and thumbnail bytes. Prices and amounts are strings.
 */
using UnityEngine;

//上传文件的数据
public class UploadFileInfo
{
    public UploadFileType uploadFileType;
    public Texture2D texture2D;//选择图片的时候会用到这个
    public byte[] fileBytes;
    public string filePath;
    public FileType fileType;
    public string thumbnailPath;//产品预览图的图片路径
    public string productPrice;

    //选择文件产生的数据
    public OpenFileName openFileName = new OpenFileName();
}

public class PictDescribeAndUrlData
{
    public string spaceId;
    public bool isDeployed;
    public string describe;
    public string url;
    public string seo;
    public string productPrice;
    public string fileID;

    //支付
    public string productUUID;
    public string productName;
    public string productAmount;

    public override string ToString()
    {
        // Includes neither isDeployed nor describe.
        return $"spaceId: {spaceId}  url:{url}  seo:{seo}  productPrice:{productPrice}  fileID:{fileID}  productName:{productName}  productUUID:{productUUID}  productAmount:{productAmount}";
    }
}

public class UploadFileData
{
    public string id;
    public string materialId;
    public string seo;
    public string unitPrice;
}

//上传模型的数据
public class UploadFileInfo_Model
{
    public string modelSourceFilePath;
    public string modelName;
    public string thumbnailName;
    public string displayName;

    public FileType fileType;

    /// <summary>
    /// Raw thumbnail bytes, kept separately from the source file path.
    /// </summary>
    public byte[] thumbnailData;
}

//为了上传asset bundle的数据
public class UploadFileInfo_AssetBundle
{
    public string assetBundleSourceFilePath;
    public string assetBundleName;
    public string thumbnailName;
    public string displayName;

    public FileType fileType;

    public byte[] thumbnailData;
}
