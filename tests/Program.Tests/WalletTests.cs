using System;
using System.Linq;
using MetaMask.Unity;
using MS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The device's MetaMask wallet (the setting PROGRAM_METAMASK_ADDRESS, set before the start as a person sets it): the
// scenes' NFT list asks OpenSea (the game-server stand-in's seed) for that address's NFTs; in the editor the object
// library's NFT entry finds the wallet connected, its tab lists the two NFTs with their pictures, and one dragged onto
// the space is placed there; switching tabs keeps the session, closing the library ends it.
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

    [Fact]
    public void TheWalletsNFTsAreListedInTheLibraryAndOneIsPlaced()
    {
        var main = Panel<UIMain>();
        Click(main.SwitchPlayModeBtn);
        Click(main.btnCreateNewSpace);
        Click(Panel<UICreateNewSpace>().transform.Find("Templates/00003-Gallery/btnSelectTemplate"));
        Assert.True(Frames.TickUntil(() => SceneManager.GetActiveScene().name == "EditorSpace" && EditorSpaceMgr.Ins != null
            && EditorSpaceMgr.Ins.transform.childCount > 0 && LocalData.picturesRoot != null, 20000), "the editor did not load the space");
        Click(Panel<UIEditorSpace>().btnAddObject);
        var library = Panel<UIObjectModule>();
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

        var e = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        var floor = EditorSpaceMgr.Ins.transform.GetChild(0).Find("Foundation").GetComponent<Collider>();
        nft.OnBeginDrag(e);
        for (int i = 0; i < 30; i++)
        {
            Input.SetMouse(Camera.main.WorldToScreenPoint(floor.bounds.center));
            nft.OnDrag(e);
            Frames.TickUntil(() => false, 15);
        }
        nft.OnEndDrag(e);

        var placed = LocalData.picturesRoot.GetComponentsInChildren<ObjectCtrl>().Single(o => o.objectType == ObjectType.ObjNFTPict);
        Assert.Equal(("River Stage Pass #7", "https://i.seadn.io/s/raw/files/river-stage-pass-7.png"), (placed.spaceObjName, placed.imgURL));

        library.objectTypeToggles[0].isOn = true;   // another tab: the NFT tab stays enabled, the wallet connected
        Assert.True(MetaMaskUnity.Instance.Wallet.IsConnected);
        Click(library.btnClose);   // the library closed: its NFT tab ends the wallet session
        Assert.True(Frames.TickUntil(() => !library.gameObject.activeSelf));
        Assert.False(MetaMaskUnity.Instance.Wallet.IsConnected);
    }
}
