/*
 * ERC1155 contract template asset, created from the MetaMask menu, that carries one token ID
 * string.
 */
using UnityEngine;

using MetaMask.Unity;
using MetaMask.Unity.Contracts;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;

[CreateAssetMenu(menuName = "MetaMask/Contract Templates/MSERC1155")]
public class MSERC1155 : ScriptableERC1155
{
    public string tokenId;
}
