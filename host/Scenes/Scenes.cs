// The scenes the scripts load, by name, and their builders.
using UnityEngine;

public static class Scenes
{
    public const string MainMenu = "MainMenu";      // the PC build's first scene
    public const string Login = "LoginScene";       // the mobile build's first scene (MainMenuScript.LogOut, Punisher)
    public const string Game = "GameScene";         // what the SceneChangers of the menu and the login load

    public const string First = MainMenu;

    // The project's layers that the scripts ask for by name (PaintGerobakManager sets paint racks to 6 by number).
    public const int PickablesLayer = 6, InteractableNPCLayer = 7, PlaceableGroundHomeLayer = 8, NonCollisionLayer = 9;

    public static void Register()
    {
        Engine.SetLayerName(PickablesLayer, "Pickables");
        Engine.SetLayerName(InteractableNPCLayer, "InteractableNPC");
        Engine.SetLayerName(PlaceableGroundHomeLayer, "PlaceableGroundHome");
        Engine.SetLayerName(NonCollisionLayer, "NonCollision");
        Engine.RegisterScene(MainMenu, MainMenuScene.Build);
        Engine.RegisterScene(Login, LoginScene.Build);
        Engine.RegisterScene(Game, GameScene.Build);
    }
}
