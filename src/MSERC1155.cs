using UnityEngine;

using MetaMask.Unity;
using MetaMask.Unity.Contracts;
using MetaMask.SDK;
using MetaMask.Models;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;
using Nethereum.Contracts.Standards.ERC721.ContractDefinition;
using Nethereum.ABI.Util;

/// <summary>
/// Adds a tokenId string to the ERC1155 template and lists it in the asset create menu.
/// </summary>
[CreateAssetMenu(menuName = "MetaMask/Contract Templates/MSERC1155")]
public class MSERC1155 : ScriptableERC1155
{
    public string tokenId;
}
