using System;
using System.Linq;
using MetaMask.Unity;
using MS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The device's MetaMask wallet (the setting PROGRAM_METAMASK_ADDRESS, set before the start as a person sets it): the
// scenes' NFT list asks OpenSea (the game-server stand-in's seed) for that address's NFTs; on the map in edit mode (the
// editor locks the NFT tab) the object library's NFT entry finds the wallet connected, its tab lists the two NFTs with
// their pictures, and one dragged onto the ground is placed in the world (a space deployed before: the drop puts it first
// under the PicturesRoot, as a picture); another tab ends the session.
public class WalletTests : IDisposable
{
    const string Address = "0x5fe3c2a1b9d84e07a6c1f2e3d4b5a69788c7e1d2";
    readonly string setting = Environment.GetEnvironmentVariable("PROGRAM_METAMASK_ADDRESS");
    readonly GameSession session;

    public WalletTests()
    {
        Environment.SetEnvironmentVariable("PROGRAM_METAMASK_ADDRESS", Address);
        session = new GameSession();
        try { session.EnterMap(); }
        catch { Dispose(); throw; }
    }

    public void Dispose()
    {
        session.Dispose();
        Environment.SetEnvironmentVariable("PROGRAM_METAMASK_ADDRESS", setting);
    }

    static T Panel<T>() where T : UIBase
    {
        Assert.True(Frames.TickUntil(() => UIMgr.Ins.GetUI<T>() is T ui && ui.IsOpen), typeof(T).Name + " did not open");
        return UIMgr.Ins.GetUI<T>();
    }

    static void Click(Component c)
    {
        c.GetComponent<Button>().onClick.Invoke();
        Frames.TickUntil(() => false, 20);
    }

    // Pressed on the item, the mouse onto the ground before the player for half a second, let go there.
    static void Drag<T>(T item) where T : IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        var e = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        item.OnBeginDrag(e);
        for (int i = 0; i < 30; i++)
        {
            Input.SetMouse(new Vector3(Screen.width / 2f, Screen.height / 20f, 0));
            item.OnDrag(e);
            Frames.TickUntil(() => false, 15);
        }
        item.OnEndDrag(e);
    }

    [Fact]
    public void TheWalletsNFTsAreListedInTheLibraryAndOneIsPlaced()
    {
        var main = Panel<UIMain>();
        Click(main.SwitchPlayModeBtn);
        Click(main.btnSpaces);   // the player's undeployed space dropped onto the ground
        var mine = Panel<UIMySpaces>().myUndeployedContent;
        Assert.True(Frames.TickUntil(() => mine.createdSpaceItemsDict.Count > 0));
        Drag(mine.createdSpaceItemsDict.Values.First().GetComponent<CreatedSpaceItem>());
        Assert.True(Frames.TickUntil(() => LocalData.picturesRoot != null, 20000), "the space was not deployed");
        Click(Panel<UIMySpaces>().btnClose);
        Click(main.AddGlobalObjectBtn);
        var library = Panel<UIObjectModule>();
        library.transform.Find("Toggles/toggleNFTPictures").GetComponent<Toggle>().isOn = true;   // its tab
        Frames.TickUntil(() => false, 50);   // its items have started
        var tab = library.objectContentObjs.Select(o => o.GetComponent<ObjectContent>()).Single(c => c.objectType == ObjectType.ObjNFTPict);

        ObjectItem[] Nfts() => tab.GetComponentsInChildren<ObjectItem>().Where(i => i.objectType == ObjectType.ObjNFTPict).ToArray();
        // The tab lists the NFTs the scene's list has already fetched before a person reaches its entry.
        Frames.TickUntil(() => Nfts().Length == NetData.calriNiaNFTCollection.nfts.Count);
        Click(tab.transform.GetChild(0).GetComponent<ObjectItem>().imgObjectIcon);   // the NFT entry
        Assert.Equal((true, Address), (MetaMaskUnity.Instance.Wallet.IsConnected, MetaMaskUnity.Instance.Wallet.SelectedAddress));
        Assert.True(Frames.TickUntil(() => Nfts().Length == 2));
        Assert.Equal(new[] { "Harbour Lights #101", "River Stage Pass #7" }, Nfts().Select(i => i.txtFileName.text).OrderBy(n => n));
        var nft = Nfts().Single(i => i.txtFileName.text == "River Stage Pass #7");
        Assert.Equal((96, 64), (nft.imgObjectIcon.sprite.texture.width, nft.imgObjectIcon.sprite.texture.height));   // its picture

        Drag(nft);

        var placed = PlayerCoordinates.Ins.georeference.GetComponentsInChildren<ObjectCtrl>().Single(o => o.objectType == ObjectType.ObjNFTPict);
        Assert.Equal("https://i.seadn.io/s/raw/files/river-stage-pass-7.png", placed.imgURL);

        library.objectTypeToggles[0].isOn = true;   // another tab: the NFT page goes off and ends the wallet session
        Assert.False(MetaMaskUnity.Instance.Wallet.IsConnected);
    }

    // In the editor (a new gallery), a click on the art board, its NFT tab: the wallet's NFTs; one clicked stands on the
    // board (ArtPrefab, the board behind it) with its picture on the screen.
    [Fact]
    public void AnNFTClickedOnTheArtBoardStandsOnItWithItsPicture()
    {
        var board = EditorShopMedia.EditorShopMediaDataTests.Editor().Find("ArtBoards/ArtBoard");
        EditorShopMedia.EditorShopMediaDataTests.ClickInScene(board.gameObject);
        var info = Panel<UISetSpaceInfo>();
        info.transform.Find("ArtInfo/Toggles/toggleNFTPictures").GetComponent<Toggle>().isOn = true;   // its tab
        ArtItem nft = null;
        Assert.True(Frames.TickUntil(() => (nft = info.GetComponentsInChildren<ArtItem>().FirstOrDefault(i => i.txtFileName.text == "River Stage Pass #7")) != null));
        Frames.TickUntil(() => false, 50);   // the row's picture comes a moment after the row

        Click(nft.imgArtIcon);

        var art = board.Find("ArtRoot/ArtPrefab");
        Frames.TickUntil(() => art.Find("DrawBoardPrefab1") != null);   // the frame's asset loads a moment later
        Assert.Equal(("River Stage Pass #7", true), (art.GetComponent<ObjectCtrl>().spaceObjName, art.Find("DrawBoardPrefab1") != null));
        Assert.Same(nft.imgArtIcon.sprite.texture, art.GetChild(0).GetComponent<MeshRenderer>().material?.mainTexture);
    }
}
