/// <summary>
/// Inactive and Idle share 0; the rest count up from 1.
/// </summary>
public enum TukangBaksoState
{
    Inactive, Idle = Inactive, WalkAmbilGerobak, BawaGerobakWalkBack, WalkToIdle, AmbilGerobakPulang, JalanKeTempatGerobakRumah, JalanKePintuMasukRumah, JalanKeTempatTidur, Tidur, JalanKeluarRumah, AmbilGerobakDariRumah, JalanKerja, TakutAdaPocong, KaburAdaPocong
}
