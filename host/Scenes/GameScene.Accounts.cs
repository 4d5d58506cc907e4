// The game scene's part for accounts and menus — the anti-cheat Punisher with its ban popup, and the
// developer cheat panel (pause, guidebook, settings and the HUD toggle are in GameScene.cs).
using UnityEngine;

public static partial class GameScene
{
    public static Punisher Punisher { get; private set; }
    public static CheatController Cheats { get; private set; }

    static partial void BuildAccountsAndMenus()
    {
        Punisher = Kit.Make<Punisher>("Punisher", null, p =>
        {
            p.maxNormalMoney = 999999999f;
            p.maxNormalStockAmount = 5000f;   // above what play reaches: the tier-3 cart's 3000, plus the last restock
            p.intervalCheck = 10f;
            p.bannedPopUp = Kit.Ui("BannedPopUp", Canvas, false);
        });
        // The text is given in English first, then Indonesian, as the other En/Id pairs are.
        Kit.AddText("BannedText", Punisher.bannedPopUp.transform, "You've been banned!", "Kamu kena banned!");
        // Log out is on the ban popup itself, so it can still be reached while the popup is shown.
        Kit.AddButton("BannedLogOut", Punisher.bannedPopUp.transform, Punisher.LogOut);

        // All cheat buttons sit under one CheatButtons object on the controller.
        Cheats = Kit.Make<CheatController>("CheatController", Canvas, c => c.cheatButtons = Kit.Ui("CheatButtons", c.transform));
        var t = Cheats.cheatButtons.transform;
        Kit.AddButton("CheatNPCProgress", t, Cheats.AddNPCKaryawanProgress);
        Kit.AddButton("CheatClaimNPC", t, Cheats.ClaimmAllNPC);
        Kit.AddButton("CheatTime", t, Cheats.CheatTime);
        Kit.AddButton("CheatMoney", t, Cheats.CheatMoney);
        Kit.AddButton("CheatResetMoney", t, Cheats.ResetMoney);
        Kit.AddButton("CheatQuestProgress", t, Cheats.CheatAddQuestProgress);
        Kit.AddButton("CheatFinishQuest1", t, Cheats.FinishQuest1);
        // AddRating takes an amount, so it is wrapped: each press adds 1.
        Kit.AddButton("CheatRating", t, () => Cheats.AddRating(1));
    }
}
