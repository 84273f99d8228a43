/*
 * Tests AManager's shared services the way game code calls them. They cover saving a cinema level
 * as JSON and reading it back through the documents-folder path, and loading a shop catalogue from
 * a JObject into the type and style maps. They also cover the server-failure message path back to
 * the title and the timed lock on the system UI camera. Each test starts from World.Fresh or
 * World.Boot, so the static maps and singletons it checks are filled only by that test's own
 * calls.
 */
using System.Collections.Generic;
using System.IO;
using ENUM_GROUP;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>AManager, the central manager, through the callers that use it.</summary>
public class AManagerTests
{
    [Fact]
    public void ACinemaLevelSavedToTheDocumentsFolderReadsBackTheSame()
    {
        World.Fresh();
        UserInfomation_CinemaLevel level = new UserInfomation_CinemaLevel();
        level.create_Cinmea();
        level.swap_Cinema(TargetsName.Phil);
        // The save and the load take the same path constant, and the file check resolves it
        // through getPathForDocumentsFile_2. That shows the constant is a name relative to the
        // documents folder, not a full path.
        AManager.JsonSerialize(level, AManager.CINEMALEVEL_PATH);
        Assert.True(File.Exists(AManager.getPathForDocumentsFile_2(AManager.CINEMALEVEL_PATH)));
        UserInfomation_CinemaLevel back = AManager.JsonDeserializeObject<UserInfomation_CinemaLevel>(AManager.CINEMALEVEL_PATH);
        // After swap_Cinema(Phil), Phil's level must come back with fourteen cleared chapters and
        // Jang's with exactly one, so the round trip has to keep both targets apart.
        Assert.Equal(14, back.Level[TargetsName.Phil].clearChap.Count);
        Assert.Single(back.Level[TargetsName.Jang].clearChap);
    }

    [Fact]
    public void OwnedPartsAreSortedByTheTypeAndStyleTheCatalogueGives()
    {
        World.Fresh();
        // The JSON uses single quotes, which JObject.Parse accepts. Item 3 has no style or price
        // type; it is expected to be ETC and to be read through get_NormalItem instead of the
        // parts maps.
        AManager.instance.LoadShopData(JObject.Parse(
            "{'305':{'name':'blue top','pricetype':'money','price':'100','style':'casual'}," +
            " '812':{'name':'fan','style':'sexy'}, '3':{'name':'pen','price':'10'}}"));
        UserInfomation_PartsItem parts = new UserInfomation_PartsItem();
        parts.Add_PartItems(305);
        parts.Add_PartItems(812);
        // The test expects the catalogue index alone to pick the type: 305 is TOPS, 812 is
        // RIGHT_HAND and 3 is ETC.
        Assert.Equal(ITEMTYPE.TOPS, AManager.instance.GetItemType(305));
        Assert.Equal(ITEMTYPE.ETC, AManager.instance.GetItemType(3));
        Assert.Equal("fan", AManager.instance.Get_Parts(812).Name);
        // Add_PartItems must file each owned part under mapInvenPartsSort[type][style], with the
        // catalogue's style string turned into a PARTS_STYLE value.
        Assert.Contains(AManager.mapInvenPartsSort[ITEMTYPE.TOPS][PARTS_STYLE.casual], p => p.Idx == 305);
        Assert.Contains(AManager.mapInvenPartsSort[ITEMTYPE.RIGHT_HAND][PARTS_STYLE.sexy], p => p.Idx == 812);
        // The shop map is keyed by type and then by index, and the "money" price type string must
        // become PRICETYPE.MONEY.
        Assert.Equal(PRICETYPE.MONEY, AManager.mapShopParts[ITEMTYPE.TOPS][305].priceType);
        Assert.Equal("pen", AManager.instance.get_NormalItem(3).Name);
    }

    [Fact]
    public void AServerErrorOnAScreenTakesThePlayerBackToTheTitle()
    {
        // The test waits until Title is attached and then settles, so the stack holds the title
        // entry before a second scene is pushed on top.
        GameManager gm = World.Boot(name => World.TitleScene());
        Assert.True(World.Run(() => gm.GetComponent<Title>() != null));
        World.Settle();
        gm.SceneStack.Push(new SavePoint(SCENE_NAME.CATSLE));
        Infomation_Message screen = gm.noticeMessage;
        // The failure is sent with an empty payload; only the message type decides the path taken.
        screen.Event(MSG_TYPE.SERVER_MSG_FAIL, new MSG_paser(""));
        PopupManager.instance.popup.transform.FindChild("UI/Yes Button").GetComponent<UIButton>().OnClick();
        // Success means the TITLE level is loaded and the two-entry stack is cut back to a single
        // TITLE save point.
        Assert.True(World.Run(() => Application.loadedLevelName == "TITLE" && gm.SceneStack.Count == 1
            && gm.SceneStack.Peek().scenename == SCENE_NAME.TITLE));
    }

    [Fact]
    public void TheCameraLockReleasesInputAfterItsTime()
    {
        GameManager gm = World.Boot();
        // With a 0.5 second lock, the camera must still be off after ten engine frames and back on
        // after twenty. The release therefore lands between those two frame counts as EngineLoop
        // steps time.
        AManager.instance.cameraColliderDelay(0.5f);
        Assert.False(gm.systemUICamera.enabled);
        EngineLoop.RunFrames(10);
        Assert.False(gm.systemUICamera.enabled);
        EngineLoop.RunFrames(10);
        Assert.True(gm.systemUICamera.enabled);
    }
}
