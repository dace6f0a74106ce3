/*
 * Abstract base for one entry in a menu list. It holds the entry's id, text, purchase and
 * selection flags and layout, and leaves drawing to subclasses through DisplayButton. Each entry
 * keeps a Buttons list of its siblings, and the helpers work across that list, clearing flags on
 * every entry or looking entries up by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class MenuListButton
{
    [Serializable]
    public class ButtonInfo
    {
        public Rect backgroundRect;
        public Rect nameRect;
    }

    /// <summary>
    /// The shared sibling list that UncheckAll, UnselectAll and the lookups all walk.
    /// </summary>
    public List<MenuListButton> Buttons { get; set; }

    public string Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool IsBought { get; set; }
    public bool IsSelected { get; set; }
    public bool IsChecked { get; set; }

    public ButtonInfo Info { get; set; }
    public ButtonInfo CheckedInfo { get; set; }
    public Texture2D ButtonBackground { get; set; }
    public GUISkin MenuSkin { get; set; }
    public Font ButtonNameFont { get; set; }

    public abstract void DisplayButton(float padding, bool handleTap);

    public void UncheckAll()
    {
        foreach (MenuListButton button in Buttons)
        {
            button.IsChecked = false;
        }
    }

    public void UnselectAll()
    {
        foreach (MenuListButton button in Buttons)
        {
            button.IsSelected = false;
        }
    }

    /// <summary>
    /// Checks only the given button. To leave exactly one button checked, call UncheckAll first.
    /// </summary>
    public void SetChecked(MenuListButton button)
    {
        button.IsChecked = true;
    }

    public List<MenuListButton> GetButtonsById(List<string> ids)
    {
        // Results follow the order of ids. Unknown ids are skipped, and a repeated id yields the
        // same button twice. When several buttons share an id, the first one in Buttons is used.
        return ids.Select(id => Buttons.FirstOrDefault(button => button.Id == id)).Where(button => button != null).ToList();
    }

    public List<MenuListButton> GetNonBoughtButtonsById(List<string> ids)
    {
        return GetButtonsById(ids).Where(button => !button.IsBought).ToList();
    }
}
