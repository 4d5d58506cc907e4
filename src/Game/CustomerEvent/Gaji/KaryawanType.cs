public enum KaryawanType
{
    Satpam, Musisi, RobotDrink
}
