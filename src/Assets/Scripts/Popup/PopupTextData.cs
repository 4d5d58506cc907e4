/*
 * Serializable popup message settings: two language strings, text colour, icon, background, hold
 * duration and sound name. Each longer constructor chains to a shorter overload and adds one
 * setting. All of them pass through the base constructor, which always stores exactly two text
 * entries.
 */
using System;
using UnityEngine;

[Serializable] 
public class PopupTextData
{
    public string[] textLanguage;
    /// <summary>
    /// Alpha is zero, so this default is fully transparent black when no colour is passed.
    /// </summary>
    public Color textColor = new Color(0, 0, 0, 0);
    public Sprite iconSprite;
    public Sprite backgroundSprite;

    public float durationHold = -1;

    public string sfxPopup;

    public PopupTextData(string[] text)
    {
        // Only the first two entries are kept. A one-entry or empty array gives two empty strings
        // instead, so a single string is dropped, and a null array throws here.
        if (text.Length >= 2)
        {
            this.textLanguage = new string[2] { text[0], text[1] };
        }
        else
        {
            this.textLanguage = new string[2] { "", "" };
        }
    }
    public PopupTextData(string[] text, Color textColor) : this(text)
    {
        this.textColor = textColor;
    }
    public PopupTextData(string[] text, Sprite icon) : this(text)
    {
        this.iconSprite = icon;
    }
    public PopupTextData(string[] text, Sprite icon, float durHold) : this(text, icon)
    {
        this.durationHold = durHold;
    }
    public PopupTextData(string[] text, Color textColor, Sprite icon) : this(text, icon)
    {
        this.textColor = textColor;
    }
    public PopupTextData(string[] text, Color textColor, Sprite icon, float durHold) : this(text, textColor, icon)
    {
        this.durationHold = durHold;
    }
    public PopupTextData(string[] text, Color textColor, Sprite icon, Sprite background, float durHold) : this(text, textColor, icon, durHold)
    {
        this.backgroundSprite = background;
    }
    public PopupTextData(string[] text, Color textColor, Sprite icon, Sprite background, float durHold, string sfxPopup) : this(text, textColor, icon, background, durHold)
    {
        this.sfxPopup = sfxPopup;
    }
}
