using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using YooAsset;

/// <summary>
/// Serializable photo record. Every field is a string, so the numbers and vectors are stored in
/// text form, for example position as "(x ,y ,z)" as MovePhoto writes it.
/// </summary>
[Serializable]
public class MSImage
{
	/// <summary>
	/// 图片ID
	/// </summary>
	public string id;
	/// <summary>
	/// 用户Id
	/// </summary>
	public string userId;
	/// <summary>
	/// 图片sessionId
	/// </summary>
	public string sessionId;
	/// <summary>
	/// 图片名称
	/// </summary>
	public string image;
	/// <summary>
	/// 图片名称
	/// </summary>
	public string imageName;
	/// <summary>
	/// 经度
	/// </summary>
	public string lng;
	/// <summary>
	/// 维度
	/// </summary>
	public string lat;
	/// <summary>
	/// 本地坐标
	/// </summary>
	public string position;
	/// <summary>
	/// 角度
	/// </summary>
	public string rotation;
	/// <summary>
	/// 缩放值
	/// </summary>
	public string scale;
	/// <summary>
	/// 世界坐标
	/// </summary>
	public string worldCoordinates;
	/// <summary>
	/// 西北坐标
	/// </summary>
	public string westNorth;
	/// <summary>
	/// 东北坐标
	/// </summary>
	public string eastNorth;
	/// <summary>
	/// 西南坐标
	/// </summary>
	public string westSouth;
	/// <summary>
	/// 东南坐标
	/// </summary>
	public string eastSouth;
	/// <summary>
	/// 场景类型0：空中、1：地上
	/// </summary>
	public string outdoor;
	/// <summary>
	/// 图片Base64编码
	/// </summary>
	public string imageBase64;
	
}
