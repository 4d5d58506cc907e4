// Queued popups slide in, hold and out; the small world pieces do what their Start, Update or handler says.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GameScene;

/// <summary>
/// Each test calls StartGame and then drives the engine with Run, Press, Click or Tap. Most then
/// assert on scene objects reached through the static members of GameScene.
/// </summary>
public class PresentationTests : GameTest
{
    static PopupTextManager Popups => PopupTextManager.Instance;
    /// <summary>
    /// Finds the popup by the name of its child under popupTextParent. With no child of that name,
    /// Transform.Find returns null and the GetComponent call then throws.
    /// </summary>
    static MovePopupTextPrefab Popup(string name) => Popups.popupTextParent.Find(name).GetComponent<MovePopupTextPrefab>();
    /// <summary>
    /// The cast throws for a component without a RectTransform. In these tests, 200 means the popup
    /// is parked off screen and 0 means it is fully in place.
    /// </summary>
    static float Y(Component c) => ((RectTransform)c.transform).anchoredPosition.y;

    /// <summary>
    /// Setting the body first means the camera's world position is final before LookAt aims it. The
    /// short Run lets the hover and interaction code see the new aim.
    /// </summary>
    static void Look(Vector3 from, Vector3 at)
    {
        PlayerBody.transform.position = from;
        PlayerBody.transform.rotation = Quaternion.identity;
        Player.transform.LookAt(at);
        Run(0.1f);
    }

    [Fact]
    public void QueuedPopupsShowInTurnSlidingInHoldingAndOut()
    {
        StartGame();
        var popup = Popup(PopupTextManager.LEFT_POP_UP);
        Assert.False(popup.gameObject.activeSelf);
        // The text array is indexed by language, English then Indonesian. The optional icon comes
        // next, and the last argument is the hold in seconds.
        Popups.AddTextToQueue(new PopupTextData(new[] { "Not enough money", "Uangnya kurang" }, null, 1f), PopupTextManager.LEFT_POP_UP);
        Popups.AddTextToQueue(new PopupTextData(new[] { "The stock is full", "Stoknya penuh" }), PopupTextManager.LEFT_POP_UP);

        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("Not enough money", popup.popupText.text);
        Assert.Equal(200f, Y(popup));
        // At 0.15 s the popup is partway through its slide in, and by 0.4 s it sits at 0.
        Run(0.15f);
        Assert.InRange(Y(popup), 1f, 199f);
        Run(0.25f);
        Assert.Equal(0f, Y(popup));
        // Slide in plus the 1 s hold given above ends at 1.4 s, so the first text is sliding out
        // but still shown.
        Run(1f);
        Assert.Equal("Not enough money", popup.popupText.text);
        Assert.InRange(Y(popup), 1f, 199f);
        // By 1.7 s the first popup has gone and the queue has moved on to the second text, which
        // slides in again from 200.
        Run(0.3f);
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("The stock is full", popup.popupText.text);
        Run(0.4f);
        Assert.Equal(0f, Y(popup));
        // The second entry gives no hold. The 2.5 s covers its hold and slide out, after which the
        // popup is hidden, reset to 200 and no longer animating.
        Run(2.5f);
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(200f, Y(popup));
        Assert.False(popup.IsPopupStillAnimating);
    }

    [Fact]
    public void ARepeatedTextHoldsOnAndTheTemplateLanguageAndNameChooseWhatShows()
    {
        StartGame();
        var top = Popup(PopupTextManager.TOP_POP_UP);
        var left = Popup(PopupTextManager.LEFT_POP_UP);
        // The language is set before queueing, so the Indonesian entry is the one shown first.
        OfflineDataManager.Instance.LanguageUsed = Language.Indonesia;
        var icon = Kit.Sprite("Tuyul");
        var text = new[] { "The tuyul took your money!", "Tuyul mengambil uangmu!" };
        // An empty popup name sends the text to the top popup, with the red background template.
        Popups.AddTextToQueue(new PopupTextData(text, icon, 1f), "", PopupTextManager.BackgroundTemplate.Red);
        // An unknown popup name does not activate the left popup, as the next asserts show.
        Popups.AddTextToQueue(new PopupTextData(text, icon, 1f), "No Such Popup");

        Assert.True(top.gameObject.activeSelf);
        Assert.False(left.gameObject.activeSelf);
        Assert.Equal("Tuyul mengambil uangmu!", top.popupText.text);
        Assert.True(top.iconParent.activeSelf);
        Assert.Equal("RedBackground", top.popupBackground.sprite.name);
        // No frame runs between switching the language and the assert, so the shown text follows
        // the language setting at once.
        OfflineDataManager.Instance.LanguageUsed = Language.English;
        Assert.Equal("The tuyul took your money!", top.popupText.text);

        // The same text next in the queue: no slide out, half the hold again.
        Run(1.6f);
        Assert.Equal(0f, Y(top));
        // The repeat entry was queued without a template, so no background sprite is shown while
        // it holds.
        Assert.Null(top.popupBackground.sprite);
        Run(0.5f);
        // 0.4 s in plus a 1 s hold ends at 1.4 s, and half a hold more ends at 1.9 s. By 2.1 s the
        // popup is on its way out.
        Assert.InRange(Y(top), 1f, 200f);

        // A plain entry with no icon hides the icon holder and puts the text colour back to the
        // default.
        Popups.AddTextToQueue(new PopupTextData(new[] { "Hi", "Halo" }), PopupTextManager.LEFT_POP_UP);
        Assert.False(left.iconParent.activeSelf);
        Assert.Equal(left.defaultTextColor, left.popupText.color);
    }

    [Fact]
    public void FTurnsTheTvOnAndOffAndItsWallpaperChangesWhileOn()
    {
        StartGame();
        // A fixed seed makes the wallpaper picks the same on every run.
        UnityEngine.Random.InitState(7);
        var block = new MaterialPropertyBlock();
        // Reads the texture in material slot 1 through a property block, since the screen image is
        // set there and not on the shared material.
        Texture Screen() { Tv.mesh.GetPropertyBlock(block, 1); return block.GetTexture("_BaseMap"); }
        var wallpapers = Tv.wallpapers.Select(w => (Texture)w.texture).ToList();
        Assert.Same(Tv.offSprite.texture, Screen());

        Look(Tv.transform.position + new Vector3(0f, -1.5f, -2f), Tv.transform.position);
        Assert.Equal("Turn the TV on / off", Player.interactionNameText.text);
        Press(KeyCode.F);
        Assert.True(Tv.isOn);
        Assert.Equal("tvOn", Tv.audioSource.clip.name);
        var seen = new System.Collections.Generic.HashSet<Texture> { Screen() };
        // Six 5 s waits check that each shown screen is one of the wallpapers and that more than
        // one of them appears.
        for (int i = 0; i < 6; i++)
        {
            Run(5f);
            Assert.Contains(Screen(), wallpapers);
            seen.Add(Screen());
        }
        Assert.True(seen.Count > 1);

        Press(KeyCode.F);
        Assert.False(Tv.isOn);
        Assert.Equal("tvOff", Tv.audioSource.clip.name);
        // Waiting 6 s, longer than one 5 s step, shows the change timer no longer touches the
        // screen once the TV is off.
        Run(6f);
        Assert.Same(Tv.offSprite.texture, Screen());
    }

    [Fact]
    public void HoveringThePasserByFadesItsNameBubbleInAndLookingAwayFadesItOutLater()
    {
        StartGame();
        var bubble = PasserBy.canvasAnim.gameObject;
        var group = bubble.GetComponent<CanvasGroup>();
        var npc = PasserBy.transform.position;
        // The player stands 2 m in front of the passer-by and aims 1 m up on its body.
        Look(npc + new Vector3(0f, 0f, -2f), npc + new Vector3(0f, 1f, 0f));
        Assert.True(bubble.activeSelf);
        Run(0.3f);
        Assert.Equal(1f, group.alpha);

        // Looking away for 0.5 s and back again leaves the bubble up, since the hide has not
        // happened yet.
        Look(npc + new Vector3(0f, 0f, -2f), npc + new Vector3(0f, 1f, -5f));
        Run(0.5f);
        Look(npc + new Vector3(0f, 0f, -2f), npc + new Vector3(0f, 1f, 0f));
        Run(1f);
        Assert.True(bubble.activeSelf);

        Look(npc + new Vector3(0f, 0f, -2f), npc + new Vector3(0f, 1f, -5f));
        // The bubble is still fully opaque 0.8 s after looking away. By 1.3 s it is hidden with
        // alpha 0.
        Run(0.8f);
        Assert.Equal(1f, group.alpha);
        Run(0.5f);
        Assert.False(bubble.activeSelf);
        Assert.Equal(0f, group.alpha);
    }

    [Fact]
    public void ThePasserByTakesItsLookFromItsRandomisersLists()
    {
        StartGame();
        var npc = PasserBy.transform;
        var body = npc.Find("Body").GetComponent<SkinnedMeshRenderer>();
        var block = new MaterialPropertyBlock();
        // One property block is shared by every call, so it keeps the slot read last.
        Color ColorOf(Renderer r, int i) { r.GetPropertyBlock(block, i); return block.GetColor("_BaseColor"); }

        Assert.Contains(ColorOf(body, 0), Game.npcRandomColorManager.skinColors);
        Assert.Contains(ColorOf(body, 1), new[] { Color.red, Color.green, Color.blue });
        // The block still holds slot 1 of the body from the ColorOf call above, so this is that
        // slot's texture.
        Assert.Contains(block.GetTexture("_BaseMap").name, new[] { "Batik", "Plaid" });
        var paket = body.GetComponent<MeshColorRandomizerPaketan>().paketColors.Select(p => p.colors).ToList();
        // Slots 2 and 3 must both come from the same paketColors entry, not from two different
        // ones.
        Assert.Contains(paket, p => p[0] == ColorOf(body, 2) && p[1] == ColorOf(body, 3));

        var hair = npc.Find("Hair").GetComponent<MeshRenderer>();
        Assert.Contains(ColorOf(hair, 0), Game.npcRandomColorManager.hairColors);
        Assert.Equal(ColorOf(hair, 0), ColorOf(npc.Find("Eyebrows").GetComponent<MeshRenderer>(), 0));

        var shoes = npc.Find("Shoes").GetComponent<MeshRenderer>().sharedMaterials;
        Assert.Contains(shoes[1].name, new[] { "Sneakers", "Sandals" });
        // Slot 0 is a per-renderer instance of the slot 1 material, which is why Unity names it
        // with " (Instance)".
        Assert.Equal(shoes[1].name + " (Instance)", shoes[0].name);
        Assert.Single(npc.Find("HairStyles").Cast<Transform>(), t => t.gameObject.activeSelf);
    }

    [Fact]
    public void TheVanDrivesRoundItsWaypointsAndStartsAgainWhenReEnabled()
    {
        StartGame();
        var van = WaypointProp.transform;
        var p = WaypointProp.waypoints.Select(w => w.target.position).ToArray();
        // Turning the van off and on again restarts it at the first waypoint.
        van.gameObject.SetActive(false);
        van.gameObject.SetActive(true);
        Assert.Equal(p[0], van.position);

        Run(1f);
        // Being halfway at 1 s and at the second waypoint near 2 s means a steady speed on the
        // first leg.
        Assert.True(Vector3.Distance(van.position, (p[0] + p[1]) / 2f) < 0.3f);
        Run(1.05f);
        Assert.True(Vector3.Distance(van.position, p[1]) < 0.05f);
        Assert.Equal(90f, van.eulerAngles.y, 0);
        Run(2f);
        Assert.True(Vector3.Distance(van.position, p[2]) < 0.05f);
        Assert.Equal(180f, van.eulerAngles.y, 0);
        Run(4f);
        Assert.True(Vector3.Distance(van.position, p[0]) < 0.05f);
        // The leg back to the first waypoint keeps the 180 degree heading on arrival. Two more
        // seconds bring the van to the second waypoint again, so the route loops.
        Assert.Equal(180f, van.eulerAngles.y, 0);
        Run(2f);
        Assert.True(Vector3.Distance(van.position, p[1]) < 0.05f);
    }

    [Fact]
    public void TheHeadBobsWhileWalkingMoreWhenSprintingNotCrouchingAndSettlesWhenStopped()
    {
        StartGame();
        var root = CameraBob.transform;
        var input = PlayerBody.GetComponent<StarterAssets.StarterAssetsInputs>();
        var fps = PlayerBody.GetComponent<StarterAssets.FirstPersonController>();
        // Walks 60 frames with the forward axis held and records the largest distance of the bob
        // root from its 1.6 m rest height. It then stands for 1 s and checks the root has settled
        // back within 1 mm.
        float Walk(bool sprint, bool crouch)
        {
            input.sprint = sprint;
            fps.IsCrouching = crouch;
            float most = 0f;
            for (int i = 0; i < 60; i++)
            {
                Engine.SetAxis("Vertical", 1f);
                Engine.Step(Frame);
                most = Math.Max(most, Math.Abs(root.localPosition.y - 1.6f));
            }
            Run(1f);
            Assert.InRange(root.localPosition.y, 1.599f, 1.601f);
            return most;
        }

        // Walking bobs by about 0.05 and sprinting by about 0.08. A crouched sprint falls back to
        // the walking amount.
        Assert.InRange(Walk(false, false), 0.045f, 0.0501f);
        Assert.InRange(Walk(true, false), 0.075f, 0.0801f);
        Assert.InRange(Walk(true, true), 0.045f, 0.0501f);
    }

    /// <summary>
    /// For 1024x768, a 16:9 image needs 1024 * 9 / 16 = 576 rows, and 576 / 768 = 0.75 of the
    /// height. That leaves bars of 0.125 above and below. The wider 2560x1080 screen gets the full
    /// rect, with no side bars.
    /// </summary>
    [Theory]
    [InlineData(1920, 1080, 0f, 1f)]
    [InlineData(1024, 768, 0.125f, 0.75f)]
    [InlineData(2560, 1080, 0f, 1f)]
    public void TheCameraIsLetterboxedToSixteenByNine(int width, int height, float y, float h)
    {
        (UnityEngine.Screen.width, UnityEngine.Screen.height) = (width, height);
        // Screen size is static state, so the finally block puts it back for the tests that
        // follow.
        try
        {
            StartGame();
            var rect = Player.GetComponent<Camera>().rect;
            Assert.Equal((0f, 1f), (rect.x, rect.width));
            Assert.Equal(y, rect.y, 4);
            Assert.Equal(h, rect.height, 4);
        }
        finally { (UnityEngine.Screen.width, UnityEngine.Screen.height) = (1920, 1080); }
    }

    [Fact]
    public void TheSmallPiecesDoWhatTheirStartOrHandlerSays()
    {
        // The stored sign-in method 2 is expected back in the debug text. With it set, the PC key
        // hints show and the mobile joystick hint does not.
        PlayerPrefs.SetInt("method", 2);
        StartGame();
        var canvas = GameScene.Canvas;
        Assert.False(canvas.Find("MobileJoystickHint").gameObject.activeSelf);
        Assert.True(canvas.Find("PCKeyHints").gameObject.activeSelf);

        var debug = DebugPanel.transform.Find("DebugInfo").GetComponent<TMPro.TextMeshProUGUI>().text;
        Assert.StartsWith("DEBUG\r\nAuto SignIn Method = 2\r\nEmail = ", debug);
        Assert.DoesNotContain("User ID", debug);

        // Unity's overloaded == is used, not Assert.NotNull, so a destroyed effect counts as null.
        // It survives 0.9 s and is gone by 1.1 s.
        var effect = UnityEngine.Object.Instantiate(Player.hitEffect, Vector3.zero, Quaternion.identity);
        Run(0.9f);
        Assert.True(effect != null);
        Run(0.2f);
        Assert.True(effect == null);

        var button = DebugPanel.transform.Find("CheckInternet");
        var press = button.GetComponent<AnimationClickDownAndUp>();
        var left = new PointerEventData { button = PointerEventData.InputButton.Left };
        press.OnPointerDown(left);
        Run(0.2f);
        Assert.Equal(Vector3.one * 0.75f, button.localScale);
        // A right-button release is ignored, so the button stays pressed down at 0.75 until the
        // left button is released.
        press.OnPointerUp(new PointerEventData { button = PointerEventData.InputButton.Right });
        Run(0.2f);
        Assert.Equal(Vector3.one * 0.75f, button.localScale);
        press.OnPointerUp(left);
        Run(0.2f);
        Assert.Equal(Vector3.one, button.localScale);

        // Animation helpers: a sprite fades without a RectTransform, a newer animation cancels one in its start delay,
        // a rotation from the current value starts there, an array's done event comes while paused.
        var sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        LTAnimationController.Animate(sprite.gameObject, new LTAnimationData { AnimationTypeEnum = AnimationType.Alpha, ValueToUsedEnum = ValueUsed.Custom, Duration = 0.1f });
        Run(0.3f);
        Assert.Equal(0f, sprite.color.a);

        var box = new GameObject("Box");
        // This animation has a 0.2 s start delay. The second Animate, passed true, comes at 0.1 s,
        // and the final scale of 2 shows the delayed one never ran.
        var late = Kit.Scale(Vector3.one, Vector3.zero, 0.1f);
        late.StartDelay = 0.2f;
        LTAnimationController.Animate(box, late, true);
        Run(0.1f);
        LTAnimationController.Animate(box, Kit.Scale(Vector3.one, Vector3.one * 2f, 0.1f), true);
        Run(0.5f);
        Assert.Equal(Vector3.one * 2f, box.transform.localScale);

        box.transform.localEulerAngles = new Vector3(0f, 30f, 0f);
        LTAnimationController.Animate(box, new LTAnimationData { AnimationTypeEnum = AnimationType.LocalRotate, ValueToUsedEnum = ValueUsed.Custom, ValueTo = new Vector3(0f, 90f, 0f), Duration = 0.2f });
        Run(0.05f);
        // Starting from 30 degrees rather than 0, the rotation is between the two ends at 0.05 s.
        Assert.InRange(box.transform.localEulerAngles.y, 31f, 89f);

        bool done = false;
        // With time paused, the array's done callback still fires.
        Time.timeScale = 0f;
        LTAnimationController.AnimateArrayWithEvents(box, new[] { Kit.Scale(Vector3.one, Vector3.one, 0.1f) }, null, null, () => done = true);
        Run(0.3f);
        Assert.True(done);
        Assert.Empty(Exceptions);
    }

    // A web server on this machine that the engine's UnityWebRequest is sent to: status 0 never answers.
    internal sealed class LocalWeb : IDisposable
    {
        /// <summary>
        /// Serves every request sent to the redirect address, whatever path it asks for.
        /// </summary>
        readonly HttpListener listener = new HttpListener();

        public LocalWeb(int status, byte[] body = null)
        {
            // Binding to port 0 lets the system pick a free port. It is read and released so the
            // HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Engine.WebRedirect sends the engine's web requests to this listener.
            Engine.WebRedirect = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Engine.WebRedirect);
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    // For status 0 the request is accepted but never answered, so the caller waits
                    // until its own timeout.
                    if (status == 0) continue;
                    context.Response.StatusCode = status;
                    if (body != null) context.Response.OutputStream.Write(body);
                    context.Response.Close();
                }
            });
        }

        public void Dispose()
        {
            // The redirect is cleared before closing, so later requests no longer go to the dead
            // port.
            Engine.WebRedirect = null;
            listener.Close();
        }
    }

    [Theory]
    [InlineData(200, "You Have Internet!")]
    [InlineData(404, "You Don't Have Internet!")]
    [InlineData(-1, "You Don't Have Internet!")]
    [InlineData(0, "You Don't Have Internet!")]
    public void TheInternetCheckButtonSaysWhetherTheRequestGotThroughInTime(int status, string shown)
    {
        // Status -1 starts no server, so the request cannot connect. A using declaration accepts
        // null.
        using var web = status >= 0 ? new LocalWeb(status) : null;
        StartGame();
        var text = DebugPanel.transform.Find("InternetStatus").GetComponent<TMPro.TextMeshProUGUI>();
        Assert.True(Click("CheckInternet"));
        // Waits up to 4.8 s for the status text to leave its checking message.
        Engine.RunUntil(() => text.text != "Checking Internet...", 4.8f, Frame);
        // The unanswered request is still checking at 4.8 s but shows no internet 0.5 s later, so
        // the timeout lies between those times. The 200 case waits 5 s more to show the success
        // text stays.
        Assert.Equal(status == 0 ? "Checking Internet..." : shown, text.text);
        Run(status == 200 ? 5f : 0.5f);
        Assert.Equal(shown, text.text);
    }
}

// The promo images of the mobile build's main menu (signed in through the login): the list the server holds, paged with
// next and previous; a picture that cannot be had leaves the one shown.
public class PromoTests : AccountsTest
{
    [Fact]
    public void TheMobileMainMenuPagesThroughThePromoImagesTheServerLists()
    {
        var png = new byte[33];
        new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 1, 0x40, 0, 0, 0, 0xB4 }.CopyTo(png, 0);
        // The local server answers both listed image addresses with the same 33 bytes, all zero
        // after the given prefix.
        using var web = new PresentationTests.LocalWeb(200, png);
        SetDb("Images", new { imageList = new[] { new { id = "1", url = "https://cdn.example.com/promo1.png" }, new { id = "2", url = "https://cdn.example.com/promo2.png" } } });
        OpenLogin();
        NewAccount();
        Run(1f);
        var promo = GameObject.Find("PromoImage").GetComponent<RawImage>();
        Tap("PromoNext");
        // Waits up to 5 s for the next image to arrive through the local server.
        Engine.RunUntil(() => promo.texture != null, 5f, Frame);   // the picture comes over the network
        var first = promo.texture;
        Assert.Equal((320, 180), (first.width, first.height));
        Tap("PromoPrevious");
        Engine.RunUntil(() => promo.texture != first, 5f, Frame);
        // Going back loads a new texture object, even though the server sends the same bytes for
        // both addresses.
        Assert.NotSame(first, promo.texture);

        // With the server gone, the next image cannot load, and the one shown must stay.
        web.Dispose();
        var shown = promo.texture;
        Tap("PromoNext");
        Run(0.5f);
        Assert.Same(shown, promo.texture);
        Assert.Empty(Exceptions);
    }
}
