/*
 * Plain data holder for one product record: eight private fields, each exposed through a get/set
 * property with no checks, so any value, null included, can be stored. Price, amount and creation
 * time are kept as strings.
 */
using UnityEngine;

public class ProductModel
{
    private string productName;

    private string productPrice;

    private string productAmount;

    private string createTime;

    private string productUUID;

    private string materialId;

    private string fileName;

    private bool isVirtualProd;


    public string ProductName { get => productName; set => productName = value; }
    public string ProductPrice { get => productPrice; set => productPrice = value; }
    public string ProductAmount { get => productAmount; set => productAmount = value; }
    public string CreateTime { get => createTime; set => createTime = value; }
    public string ProductUUID { get => productUUID; set => productUUID = value; }
    public string MaterialId { get => materialId; set => materialId = value; }
    public string FileName { get => fileName; set => fileName = value; }
    public bool IsVirtualProd { get => isVirtualProd; set => isVirtualProd = value; }
}
