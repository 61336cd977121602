/*
 * Holds UI prefabs, icon tables and a sprite as a ScriptableObject asset filled in through the
 * inspector. The prefabs and the sprite are exposed through getter-only properties. The three icon
 * lookups each scan their own array and return the first matching Icon, or null when nothing
 * matches.
 */
using System;
using UnityEngine;

public class UIElements : ScriptableObject
{
    [SerializeField]
    private UIDispatchItem dispatchItem;
    [SerializeField]
    private UILibraryZombieLine libraryZomLine;
    [SerializeField]
    private UILibraryMonsterLine libraryMonNormalLine;
    [SerializeField]
    private UILibraryMonsterLine libraryMonBossLine;
    [SerializeField]
    private UIReportDetailLine reportDetailLine;
    [SerializeField]
    private IconSetInvention[] iconInvention;
    [SerializeField]
    private IconSetCandyShop[] iconCandyShop;
    [SerializeField]
    private IconSetShowdown[] iconShowdown;
    [SerializeField]
    private UITutorial tutorial;
    [SerializeField]
    private UIAgreement agreement;
    [SerializeField]
    private Sprite extendLobbySprite;

    /* getter */
    public UIDispatchItem DispatchItem
    {
        get { return this.dispatchItem; }
    }
    public UILibraryZombieLine LibraryZomLine
    {
        get { return this.libraryZomLine; }
    }
    public UILibraryMonsterLine LibraryMonNormalLine
    {
        get { return this.libraryMonNormalLine; }
    }
    public UILibraryMonsterLine LibraryMonBossLine
    {
        get { return this.libraryMonBossLine; }
    }
    public UIReportDetailLine ReportDetailLine
    {
        get { return this.reportDetailLine; }
    }
    public IconSetInvention[] IconInvention
    {
        get { return this.iconInvention; }
    }
    public IconSetCandyShop[] IconCandyShop
    {
        get { return this.iconCandyShop; }
    }
    public IconSetShowdown[] IconShowdown
    {
        get { return this.iconShowdown; }
    }
    public UITutorial Tutorial
    {
        get { return this.tutorial; }
    }
    public UIAgreement Agreement
    {
        get { return this.agreement; }
    }
    public Sprite ExtendLobbySprite
    {
        get { return this.extendLobbySprite; }
    }


    /* method */
    public Sprite GetIconInvention(eInvention _type)
    {
        // Compares each entry's enum Type with _type and returns the first match. If two entries
        // share a type, the later one is never reached.
        foreach (IconSetInvention _info in this.iconInvention)
        {
            if (_info.Type == _type)
            {
                return _info.Icon;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses string == here, which compares the text ordinally and case-sensitively, so "Gem" and
    /// "gem" count as different product IDs.
    /// </summary>
    public Sprite GetIconCandyShop(string _id)
    {
        foreach (IconSetCandyShop _info in this.iconCandyShop)
        {
            if (_info.ProductID == _id)
            {
                return _info.Icon;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on the integer StageID, like a stage lookup, but reads only iconShowdown.
    /// </summary>
    public Sprite GetIconShowdown(int _id)
    {
        foreach (IconSetShowdown _info in this.iconShowdown)
        {
            if (_info.StageID == _id)
            {
                return _info.Icon;
            }
        }
        return null;
    }

    /* element class */
    [Serializable]
    public class IconSetInvention
    {
        public eInvention Type;
        public Sprite Icon;
    }

    [Serializable]
    public class IconSetCandyShop
    {
        /// <summary>
        /// Compared against the _id passed to GetIconCandyShop, so it must be spelled and cased
        /// exactly as callers pass it.
        /// </summary>
        public string ProductID;
        public Sprite Icon;
    }

    [Serializable]
    public class IconSetShowdown
    {
        public int StageID;
        public Sprite Icon;
    }
}
