public enum TukangBaksoState
{
    Inactive, Idle, WalkAmbilGerobak, BawaGerobakWalkBack, WalkToIdle, AmbilGerobakPulang, JalanKeTempatGerobakRumah, JalanKePintuMasukRumah, JalanKeTempatTidur, Tidur, JalanKeluarRumah, AmbilGerobakDariRumah, JalanKerja, TakutAdaPocong, KaburAdaPocong
}
