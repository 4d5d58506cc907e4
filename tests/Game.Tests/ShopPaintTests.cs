// Paint racks, a paintable wall and the cart's paint, saved and restored; getting rid of items.
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopPaintTests : GameTest
{
    /// <summary>
    /// Paint is read back from the renderer's MaterialPropertyBlock for one material slot, not from
    /// the material, so the checks see the per-renderer overrides.
    /// </summary>
    static MaterialPropertyBlock Block(Renderer mesh, int index)
    {
        var block = new MaterialPropertyBlock();
        mesh.GetPropertyBlock(block, index);
        return block;
    }

    /// <summary>
    /// _BaseColor and _BaseMap are the colour and main-texture property names of URP's Lit shader.
    /// </summary>
    static Color Colour(Renderer mesh, int index = 0) => Block(mesh, index).GetColor("_BaseColor");

    static Texture Tex(Renderer mesh, int index = 0) => Block(mesh, index).GetTexture("_BaseMap");

    /// <summary>
    /// Assert.Single fails unless exactly one paint can lies under PickableItems, and returns that
    /// can.
    /// </summary>
    static PaintCanScript Can() => Assert.Single(GameScene.PickableItems.GetComponentsInChildren<PaintCanScript>());

    /// <summary>
    /// GameObject.Find returns only an active object with that name, here the cart's body mesh.
    /// </summary>
    static Renderer CartBody => GameObject.Find("Body").GetComponent<MeshRenderer>();

    [Theory]
    [InlineData("PaintRackGreen", "cat-hijau", 2250f)]
    [InlineData("PaintRackBrick", "cat-bata", 3750f)]
    public void BoughtCanPaintsTheWallAndBothSurviveRestart(string rack, string paintID, float price)
    {
        StartGame();
        Game.Money = 10000f;
        ShopTests.Face(rack);
        Press(KeyCode.F);
        Run(1f);
        // The price comes off the balance once; for example, the green rack gives 10000 - 2250 =
        // 7750.
        Assert.Equal(10000f - price, (float)Game.Money);
        Assert.Equal(paintID, Can().PaintID);

        // The can lying in the shop keeps its paint through a restart.
        Restart();
        // After a restart, the paint data is fetched again rather than reusing objects from before
        // it.
        var paint = GameScene.Data.GetPaintData(paintID);
        var can = Can();
        Assert.Equal(paintID, can.PaintID);
        // Colour paints compare by value; texture paints compare by reference with Assert.Same.
        if (paint.type == PaintType.Color) Assert.Equal(paint.color, Colour(can.paintCanMesh, can.materialIdxTexture));
        else Assert.Same(paint.tex, Tex(can.paintCanMesh, can.materialIdxTexture));

        ShopTests.Face(can.gameObject);
        Press(KeyCode.E);
        Run(0.5f);
        // E picks the can up: it is reparented under the player's held-item parent.
        Assert.Equal(GameScene.Player.heldItemParent, can.transform.parent);
        ShopTests.Face("ShopWall");
        Press(KeyCode.F);
        Run(0.2f);
        // Painting the wall uses the can up, so the can is destroyed and compares equal to null
        // under Unity's rules.
        Assert.True(can == null);
        var wall = GameScene.ShopWall;
        if (paint.type == PaintType.Color) Assert.Equal(paint.color, Colour(wall.wallMesh));
        else Assert.Same(paint.tex, Tex(wall.wallMesh));

        Restart();
        paint = GameScene.Data.GetPaintData(paintID);
        wall = GameScene.ShopWall;
        if (paint.type == PaintType.Color) Assert.Equal(paint.color, Colour(wall.wallMesh));
        else Assert.Same(paint.tex, Tex(wall.wallMesh));
        // The used can stays gone after a restart; only the wall keeps the paint.
        Assert.Empty(GameScene.PickableItems.GetComponentsInChildren<PaintCanScript>());
        Assert.Empty(Exceptions);
    }

    [Theory]
    [InlineData("CartPaintYellow", "cat-gerobak-kuning", 4500f)]
    [InlineData("CartPaintStripes", "cat-gerobak-belang", 5250f)]
    public void CartPaintRepaintsTheCartOnceAndSurvivesRestart(string rack, string paintID, float price)
    {
        StartGame();
        Game.Money = 10000f;
        ShopTests.Face(rack);
        Press(KeyCode.F);
        // The cart paint waits longer than the wall paint, 3 s against 1 s, before the checks.
        Run(3f);
        Assert.Equal(10000f - price, (float)Game.Money);
        var paint = GameScene.Data.GetPaintData(paintID);
        if (paint.type == PaintType.Color) Assert.Equal(paint.color, Colour(CartBody));
        else Assert.Same(paint.tex, Tex(CartBody));
        // Buying cart paint moves the player to exactly PaintTeleportPos's position.
        Assert.Equal(GameObject.Find("PaintTeleportPos").transform.position, GameScene.PlayerBody.transform.position);
        // The rack loses its PaintRack tag, as the other rack still carries, so it is no longer
        // offered.
        Assert.True(GameObject.Find(rack).CompareTag("Untagged"));

        // The bought can is no longer for sale.
        ShopTests.Face(rack);
        Press(KeyCode.F);
        Run(0.5f);
        // The second F charges nothing: the balance is still 10000 minus one price.
        Assert.Equal(10000f - price, (float)Game.Money);

        Restart();
        paint = GameScene.Data.GetPaintData(paintID);
        if (paint.type == PaintType.Color) Assert.Equal(paint.color, Colour(CartBody));
        else Assert.Same(paint.tex, Tex(CartBody));
        Assert.True(GameObject.Find(rack).CompareTag("Untagged"));
        // Only the bought rack is untagged; the other cart paint is still for sale after the
        // restart.
        Assert.True(GameObject.Find(rack == "CartPaintYellow" ? "CartPaintStripes" : "CartPaintYellow").CompareTag("PaintRack"));
    }

    [Theory]
    [InlineData("PaintRackGreen")]
    [InlineData("CartPaintYellow")]
    public void PaintWithoutEnoughMoneyShowsThePopup(string rack)
    {
        StartGame();
        // 2000 is below every price in the theories, the cheapest being 2250.
        Game.Money = 2000f;
        ShopTests.Face(rack);
        Press(KeyCode.F);
        Run(0.5f);
        Assert.Equal(2000f, (float)Game.Money);
        Assert.Equal("CLERK:\"OOPS, YOUR MONEY ISN'T ENOUGH\"", ShopTests.Popups());
        Assert.Empty(GameScene.PickableItems.GetComponentsInChildren<PaintCanScript>());
        // The cart body stays white because no cart paint was applied.
        Assert.Equal(Color.white, Colour(CartBody));
    }

    // An item left in an area: the recycler pays half its shop price (Lp1.000 for one without a shop entry), the trash and
    // the instant area only destroy it.
    [Theory]
    [InlineData("RecycleArea", "kardus", 3f, 750f, "I'll buy this for Lp750")]
    [InlineData("RecycleArea", "lampu-hias", 3f, 1000f, "This doesn't seem to have any value, but I'll give you Lp1.000!")]
    [InlineData("TrashArea", "kardus", 2f, 0f, "")]
    [InlineData("InstantDestroyArea", "kardus", 0.1f, 0f, "")]
    public void ItemLeftInAnAreaGoesAndThePayFollowsTheArea(string area, string itemID, float seconds, float paid, string popup)
    {
        StartGame();
        Game.Money = 5000f;
        var item = Object.Instantiate(GameScene.Data.GetBuildItemPrefab(itemID).Prefab, GameScene.PickableItems);
        item.transform.position = GameObject.Find(area).transform.position;
        // For timed areas, the item must still exist 0.3 s before its time is up; for example, for
        // the recycler's 3 s it is still there at 2.7 s and gone by 3.3 s.
        if (seconds > 1f)
        {
            Run(seconds - 0.3f);
            Assert.True(item != null);
        }
        // The instant area skips the check above; it only has to be gone within 0.6 s.
        Run(0.6f);
        Assert.True(item == null);
        // For example, a kardus pays 750, half of the Box's 1.500 price in the tablet shop, while
        // lampu-hias pays the flat 1000.
        Assert.Equal(5000f + paid, (float)Game.Money);
        Assert.Equal(popup, ShopTests.Popups());
        Assert.Empty(Exceptions);
    }

    [Fact]
    public void ItemTakenOutOfTheRecycleAreaStaysAndItsTimeStartsAgain()
    {
        StartGame();
        Game.Money = 0f;
        var item = Object.Instantiate(GameScene.Data.GetBuildItemPrefab("kardus").Prefab, GameScene.PickableItems);
        var area = GameObject.Find("RecycleArea").transform.position;
        item.transform.position = area;
        // Two seconds is less than the recycler's three, so the box is still there when the player
        // reaches for it.
        Run(2f);
        // The player 1.5 m in front looks down at the box: the aim passes through the area to it; E takes it out.
        var body = GameScene.PlayerBody.transform;
        // The body stands half a metre lower and 1.5 m toward -z from the area, so the view looks
        // down onto the box.
        body.position = area + new Vector3(0f, -0.5f, -1.5f);
        GameScene.Player.transform.LookAt(item.transform.position);
        Run(0.1f);
        // The name text shows the aim has found the box, so E will pick it up.
        Assert.Equal("Box", GameScene.Player.itemNameText.text);
        Press(KeyCode.E);
        body.position += new Vector3(0f, 0f, -1f);   // a step back with it
        // The view is aimed at a point inside the area, so the next E drops the box back into it.
        GameScene.Player.transform.LookAt(area + new Vector3(0f, -0.5f, -0.5f));
        Run(2f);
        // After two seconds carried, the box is still held, not sold.
        Assert.Same(GameScene.Player.heldItemParent, item.transform.parent);
        Press(KeyCode.E);                             // and puts it down in the area again
        Run(2f);
        // Two seconds after being put back, the box is still there and unpaid: the earlier two
        // seconds in the area did not count.
        Assert.True(item != null);
        Assert.Equal(0f, (float)Game.Money);
        Run(1.5f);
        Assert.True(item == null);
        // At 3.5 s after being put back, the recycler has sold the box for 750.
        Assert.Equal(750f, (float)Game.Money);
    }
}
