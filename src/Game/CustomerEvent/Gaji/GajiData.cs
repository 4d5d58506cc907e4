/*
 * Asset holding one worker type's NPC display data, currency type and pay amount, created from the
 * editor asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Gaji Data", menuName = "Example Games/Gaji Data")]
public class GajiData : ScriptableObject
{
    public KaryawanType npcType;

    [Header("NPC")]
    public Sprite imageNPC;
    public string nameNPC;
    /// <summary>
    /// Holds more than one string, so it is an array rather than a single info line.
    /// </summary>
    public string[] infoNPC;

    [Header("Currency")]
    public MoneyType moneyType;

    [Header("Bayar setiap 5 menit")]
    public int moneyValue;
}
