/*
 * Formats an amount as TextMeshPro rich text after a 75%-size "x"; floats are truncated, so 2.9
 * gives 2.
 */
using UnityEngine;

public class StringUtils
{

    public static string GetAmountString(int amount)
    {
        return "<size=75%>x<size=100%>" + amount;
    }

    public static string GetAmountString(float amount)
    {
        return GetAmountString((int)amount);
    }

}
