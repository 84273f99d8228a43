/*
 * Pairs a user state with a bonus value and text, and formats it for display as the state's
 * common-text label, a colon and the value.
 */
using System;
using UnityEngine;
using ENUM_GROUP;
[Serializable]
public struct ItemAddValue
{
    public string text;
    public USERSTATE UserState;
    public string addValue;

    public override string ToString()
    {
        return string.Format(get_Type() + " : " + addValue, new object[0]);
    }

    private string get_Type()
    {
        switch (UserState)
        {
            case USERSTATE.Charm:
                return AManager.instance.get_CommonText(0x13);

            case USERSTATE.Intelligence:
                return AManager.instance.get_CommonText(0x15);

            case USERSTATE.Loveliness:
                return AManager.instance.get_CommonText(0x16);

            case USERSTATE.Stately:
                return AManager.instance.get_CommonText(20);
        }
        // States other than the four listed get an empty label, giving " : " plus the value.
        return string.Empty;
    }
}
