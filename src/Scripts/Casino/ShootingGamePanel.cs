public enum ShootingGamePanel
{
    Menu, Gameplay, Gameover
}
