public enum EquipmentEffectObjectType
{
    TempatBumbu, TempatSendok, Koran, Tissue
}
